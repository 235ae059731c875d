namespace Unity3dAzure.MobileServices
{
	/// <summary>
	/// A table row that tells its id.
	/// </summary>
	public interface IAzureDataModel
	{
		string GetId();
	}
}
