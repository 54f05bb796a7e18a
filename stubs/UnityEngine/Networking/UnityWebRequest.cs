// Stand-in for the Unity engine (not the engine itself): UnityWebRequest, a real HTTP POST of a form through System.Net.Http.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
	public class UnityWebRequest : IDisposable
	{
		static readonly HttpClient client = new HttpClient();

		readonly byte[] body;
		readonly Dictionary<string, string> headers = new Dictionary<string, string>();
		long responseCode;
		volatile bool done;

		public string url { get; private set; }

		public DownloadHandler downloadHandler { get; private set; }

		// Why the request failed, or null
		public string error { get; private set; }

		// The server could not be reached or the exchange broke off
		public bool isNetworkError { get; private set; }

		// The server answered with a status of 400 or more
		public bool isHttpError { get { return responseCode >= 400; } }

		internal bool isDone { get { return done; } }

		UnityWebRequest(string url, byte[] body, string contentType)
		{
			this.url = url;
			this.body = body;
			headers["Content-Type"] = contentType;
			downloadHandler = new DownloadHandler();
		}

		// The form's body with the form's content type, as Unity sends it
		public static UnityWebRequest Post(string uri, WWWForm formData)
		{
			return new UnityWebRequest(uri, formData.data, formData.headers["Content-Type"]);
		}

		// Replaces a header, the content type included
		public void SetRequestHeader(string name, string value)
		{
			foreach (string key in new List<string>(headers.Keys))
				if (string.Equals(key, name, StringComparison.OrdinalIgnoreCase))
					headers.Remove(key);
			headers[name] = value;
		}

		// Sends in the background; a coroutine that yields the operation resumes once the answer is in.
		public UnityWebRequestAsyncOperation SendWebRequest()
		{
			Task.Run(Send);
			return new UnityWebRequestAsyncOperation(this);
		}

		async Task Send()
		{
			try
			{
				using (HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Post, url))
				{
					request.Content = new ByteArrayContent(body);
					foreach (KeyValuePair<string, string> h in headers)
						if (!request.Headers.TryAddWithoutValidation(h.Key, h.Value))
							request.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
					using (HttpResponseMessage response = await client.SendAsync(request))
					{
						responseCode = (long)response.StatusCode;
						downloadHandler.data = await response.Content.ReadAsByteArrayAsync();
						if (responseCode >= 400)
							error = "HTTP/1.1 " + responseCode + " " + response.ReasonPhrase;
					}
				}
			}
			catch (Exception e)
			{
				isNetworkError = true;
				error = e.InnerException != null ? e.InnerException.Message : e.Message;
			}
			done = true;
		}

		public void Dispose()
		{
		}
	}

	// What SendWebRequest answers: done once the request has its answer or has failed.
	public class UnityWebRequestAsyncOperation : AsyncOperation
	{
		readonly UnityWebRequest request;

		internal UnityWebRequestAsyncOperation(UnityWebRequest request) { this.request = request; }

		public override bool isDone { get { return request.isDone; } }
	}

	// The body of the answer
	public class DownloadHandler
	{
		public byte[] data { get; internal set; }

		public string text { get { return data == null ? null : Encoding.UTF8.GetString(data); } }
	}
}
