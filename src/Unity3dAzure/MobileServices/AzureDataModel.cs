/*
 * Data model base whose only state is a string id, which GetId returns.
 */
using UnityEngine;
using Newtonsoft.Json;

namespace Unity3dAzure.MobileServices
{
	public class AzureDataModel : IAzureDataModel
	{
		public AzureDataModel() {}

		public string id { get; set; }

		public string GetId()
		{
			return id;
		}
	}
}
