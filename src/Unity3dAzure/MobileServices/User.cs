/*
 * Holds a single user id string, which stays null until assigned.
 */
using UnityEngine;
using RestSharp;
using RestSharp.Deserializers;
using Newtonsoft.Json;

namespace Unity3dAzure.MobileServices
{
		public class User
		{
	    	public User() {}
	 		public string userId { get; set; }
	 	}
 	}
