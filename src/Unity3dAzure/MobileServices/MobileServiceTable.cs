using System;
using System.Collections.Generic;
using RestSharp;
using Newtonsoft.Json;

namespace Unity3dAzure.MobileServices
{
	/// <summary>
	/// One table of the service, at tables/{name}. Each call waits for the answer and hands it to the
	/// callback.
	/// </summary>
	public class MobileServiceTable<T>
	{
		private static readonly JsonSerializerSettings settings = new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore };
		private readonly string name;
		private readonly RestClient client;

		public MobileServiceTable(string tableName, RestClient client)
		{
			name = tableName;
			this.client = client;
		}

		/// <summary>
		/// The service gives the row its id and answers 201 Created with it.
		/// </summary>
		public void Insert(T item, Action<IRestResponse<T>> callback)
		{
			var request = new RestRequest("tables/" + name, Method.POST);
			request.AddParameter("application/json", JsonConvert.SerializeObject(item, settings), ParameterType.RequestBody);
			callback(client.Execute<T>(request));
		}

		public void Query(CustomQuery query, Action<IRestResponse<List<T>>> callback)
		{
			var request = new RestRequest("tables/" + name, Method.GET);
			query.AddTo(request);
			callback(client.Execute<List<T>>(request));
		}
	}
}
