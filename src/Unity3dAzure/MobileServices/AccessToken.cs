/*
 * Holds one access token string, set either through the constructor or through the property.
 */
using System;
using UnityEngine;
using RestSharp;
using RestSharp.Deserializers;
using Newtonsoft.Json;

namespace Unity3dAzure.MobileServices
{
	public class AccessToken
	{
		public AccessToken(String accessTokenValue)
		{
			access_token = accessTokenValue;
		}
		
		public AccessToken() {}
		
		public String access_token { get; set; }
	}
}
