using RestSharp;

namespace Unity3dAzure.MobileServices
{
	/// <summary>
	/// The $filter, $orderby and $top options of a table query; an empty one is left out.
	/// </summary>
	public class CustomQuery
	{
		private readonly string[,] options;

		public CustomQuery(string filter, string orderBy, string top)
		{
			options = new[,] { { "$filter", filter }, { "$orderby", orderBy }, { "$top", top } };
		}

		internal void AddTo(IRestRequest request)
		{
			for (int i = 0; i < options.GetLength(0); i++)
			{
				if (!string.IsNullOrEmpty(options[i, 1]))
					request.AddQueryParameter(options[i, 0], options[i, 1]);
			}
		}
	}
}
