using RestSharp;

namespace Unity3dAzure.MobileServices
{
	/// <summary>
	/// Speaks to an Azure Mobile Apps service at the given address.
	/// </summary>
	public class MobileServiceClient
	{
		private readonly RestClient client;

		public MobileServiceClient(string appUrl)
		{
			client = new RestClient(appUrl);
		}

		public MobileServiceTable<T> GetTable<T>(string tableName)
		{
			return new MobileServiceTable<T>(tableName, client);
		}
	}
}
