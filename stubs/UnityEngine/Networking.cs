// Stand-in for the Unity engine (web requests): plain, headless.
// Real HTTP through HttpClient.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
	// Sent form-urlencoded.
	public class WWWForm
	{
		internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
		public void AddField(string fieldName, string value) => fields.Add(new KeyValuePair<string, string>(fieldName, value ?? ""));
		public void AddField(string fieldName, int i) => AddField(fieldName, i.ToString(CultureInfo.InvariantCulture));
	}
}

namespace UnityEngine.Networking
{
	public class DownloadHandler
	{
		public string text { get; internal set; } = "";
	}

	public class UnityWebRequestAsyncOperation : AsyncOperation
	{
		internal UnityWebRequest request;
		public override bool isDone => request.isDone;
		internal override void Wait() => request.Wait();
	}

	// A coroutine that yields the send resumes once the request has finished: the frame waits for it.
	public class UnityWebRequest : IDisposable
	{
		/// <summary>
		/// Every request here gives up after 30 seconds; in Unity a request has no timeout unless
		/// its timeout property is set.
		/// </summary>
		static readonly HttpClient http = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
		readonly string url, method;
		HttpContent body;
		Task<(string, string)> task;

		public DownloadHandler downloadHandler = new DownloadHandler();
		public string error { get; private set; }
		bool done;
		public bool isDone { get { if (!done && task != null && task.IsCompleted) Wait(); return done; } }

		public UnityWebRequest(string url, string method) { this.url = url; this.method = method; }

		public static UnityWebRequest Post(string url, WWWForm form) => new UnityWebRequest(url, "POST") { body = new FormUrlEncodedContent(form.fields) };

		public UnityWebRequestAsyncOperation SendWebRequest()
		{
			task = task ?? Send();
			return new UnityWebRequestAsyncOperation { request = this };
		}

		// Gives the body and the error (null on success).
		async Task<(string, string)> Send()
		{
			try
			{
				using (var msg = new HttpRequestMessage(new HttpMethod(method), url) { Content = body })
				using (var resp = await http.SendAsync(msg).ConfigureAwait(false))
				{
					var text = await resp.Content.ReadAsStringAsync().ConfigureAwait(false);
					return (text, resp.IsSuccessStatusCode ? null : "HTTP/1.1 " + (int)resp.StatusCode + " " + resp.ReasonPhrase);
				}
			}
			catch (Exception e) { return ("", e is HttpRequestException ? "Cannot connect to destination host" : e.Message); }
		}

		internal void Wait()
		{
			if (task == null || done) return;
			(downloadHandler.text, error) = task.Result;
			done = true;
		}

		public void Dispose() => body?.Dispose();
	}
}
