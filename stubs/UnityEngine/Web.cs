// Stand-in for Unity's WWW (a real HTTP GET, or POST with a body, that a coroutine can wait for) and
// JsonUtility (handed on to Newtonsoft.Json, public fields).
using System;
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace UnityEngine
{
	public class WWW : IDisposable
	{
		private static readonly HttpClient client = new HttpClient();
		private readonly Task request;

		public WWW(string url) : this(url, null)
		{
		}

		public WWW(string url, byte[] postData)
		{
			request = Fetch(url, postData);
		}

		public bool isDone => request.IsCompleted;
		public string error { get; private set; }
		public string text { get; private set; }

		/// <summary>
		/// Nothing native is held here; the answer was read in full when it came.
		/// </summary>
		public void Dispose()
		{
		}

		private async Task Fetch(string url, byte[] postData)
		{
			try
			{
				HttpResponseMessage response = postData == null
					? await client.GetAsync(url)
					: await client.PostAsync(url, new ByteArrayContent(postData));
				text = await response.Content.ReadAsStringAsync();
				if (!response.IsSuccessStatusCode)
					error = (int)response.StatusCode + " " + response.ReasonPhrase;
			}
			catch (Exception e)
			{
				error = e.Message;
			}
		}
	}

	public static class JsonUtility
	{
		public static T FromJson<T>(string json) => JsonConvert.DeserializeObject<T>(json);
	}
}
