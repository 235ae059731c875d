/*
 * Pairs an authentication token string with a User object, and both stay null until assigned.
 */
using UnityEngine;
using RestSharp;
using RestSharp.Deserializers;
using Newtonsoft.Json;

namespace Unity3dAzure.MobileServices
{
	public class MobileServiceUser
	{		
		public MobileServiceUser() {}
		
		public string authenticationToken { get; set; }
		
		public User user { get; set; }
	}
}
