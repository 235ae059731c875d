/*
 * Holds a numeric code and an error message string, both settable.
 */
using RestSharp.Deserializers;
using Newtonsoft.Json;

namespace Unity3dAzure.MobileServices
{
	public class ResponseError
	{	
		public ResponseError() {}
		
		public int code { get; set; }
		
		public string error { get; set; }
	}
}
