// Stand-in for the engine's HTTP layer under WWW and UnityWebRequest: real HTTP. The GAME_SERVER_URL
// setting sends every address the code names to the local game-server stand-in; with no setting, only
// addresses on this machine are asked, so no request leaves it.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
	public static class Http
	{
		static readonly HttpClient client = new HttpClient(new HttpClientHandler { AutomaticDecompression = System.Net.DecompressionMethods.All }) { Timeout = TimeSpan.FromSeconds(30) };
		public static string serverUrl = Environment.GetEnvironmentVariable("GAME_SERVER_URL");

		internal class Reply
		{
			public long code;
			public byte[] data = new byte[0];
			public Dictionary<string, string> headers = new Dictionary<string, string>();
			public string error;
		}

		internal static Uri Route(string url)
		{
			var uri = new Uri(url.StartsWith("//") ? "https:" + url : url);
			if (uri.IsLoopback || string.IsNullOrEmpty(serverUrl)) return uri;
			var server = new Uri(serverUrl);
			return new UriBuilder(uri) { Scheme = server.Scheme, Host = server.Host, Port = server.Port }.Uri;
		}

		static readonly List<Task> inFlight = new List<Task>();

		// A request made in a frame has its answer by the next frame: the loop waits for the
		// requests in flight before it runs a frame.
		internal static void WaitForRequests()
		{
			Task[] pending;
			lock (inFlight) pending = inFlight.ToArray();
			if (pending.Length > 0) Task.WaitAll(pending, TimeSpan.FromSeconds(40));
			lock (inFlight) inFlight.RemoveAll(t => t.IsCompleted);
		}

		internal static Task<Reply> Send(string method, string url, byte[] body, string contentType, IDictionary<string, string> headers, Action<Reply> done)
		{
			// done runs on a thread-pool thread when the reply arrives, not on the main thread as
			// Unity's completion does, so isDone can change while a frame's scripts are running.
			var task = Request(method, url, body, contentType, headers).ContinueWith(t => { done(t.Result); return t.Result; });
			lock (inFlight) inFlight.Add(task);
			return task;
		}

		static async Task<Reply> Request(string method, string url, byte[] body, string contentType, IDictionary<string, string> headers)
		{
			var reply = new Reply();
			try
			{
				var uri = Route(url);
				// An address that still points off this machine after routing fails here without
				// being sent, with an error text and response code 0, where Unity would try the
				// network.
				if (!uri.IsLoopback) { reply.error = "Cannot resolve destination host"; return reply; }
				var request = new HttpRequestMessage(new HttpMethod(method), uri);
				if (body != null)
				{
					request.Content = new ByteArrayContent(body);
					if (contentType != null) request.Content.Headers.TryAddWithoutValidation("Content-Type", contentType);
				}
				if (headers != null)
					foreach (var h in headers)
						if (!request.Headers.TryAddWithoutValidation(h.Key, h.Value)) request.Content?.Headers.TryAddWithoutValidation(h.Key, h.Value);
				using (var response = await client.SendAsync(request).ConfigureAwait(false))
				{
					reply.code = (long)response.StatusCode;
					reply.data = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
					foreach (var h in response.Headers.Concat(response.Content.Headers)) reply.headers[h.Key.ToUpperInvariant()] = string.Join(", ", h.Value);
					if (!response.IsSuccessStatusCode) reply.error = (int)response.StatusCode + " " + response.ReasonPhrase;
				}
			}
			catch (Exception e) when (e is HttpRequestException || e is TaskCanceledException || e is UriFormatException)
			{
				reply.error = e is TaskCanceledException ? "Request timeout" : "Cannot connect to destination host";
			}
			return reply;
		}
	}

	public class DownloadHandler : IDisposable
	{
		internal byte[] bytes = new byte[0];
		public byte[] data { get { return bytes; } }
		public string text { get { return System.Text.Encoding.UTF8.GetString(bytes); } }
		public bool isDone { get; internal set; }
		public void Dispose() { }
	}
	public class DownloadHandlerBuffer : DownloadHandler { }

	public class UploadHandler : IDisposable
	{
		internal byte[] bytes;
		public byte[] data { get { return bytes; } }
		public string contentType { get; set; }
		public void Dispose() { }
	}
	public class UploadHandlerRaw : UploadHandler { public UploadHandlerRaw(byte[] data) { bytes = data; } }

	public class UnityWebRequestAsyncOperation : AsyncOperation
	{
		public UnityWebRequest webRequest { get; internal set; }
	}

	public class UnityWebRequest : IDisposable
	{
		public const string kHttpVerbGET = "GET", kHttpVerbPOST = "POST", kHttpVerbPUT = "PUT";
		readonly Dictionary<string, string> headers = new Dictionary<string, string>();
		Http.Reply reply;
		public string url { get; set; }
		public string method { get; set; } = kHttpVerbGET;
		/// <summary>
		/// Only stored: no request is cut off after this many seconds as Unity does, and the shared
		/// client's 30-second limit applies instead.
		/// </summary>
		public int timeout { get; set; }
		public DownloadHandler downloadHandler { get; set; }
		public UploadHandler uploadHandler { get; set; }
		public bool isDone { get; private set; }
		public long responseCode { get { return reply?.code ?? 0; } }
		public string error { get { return reply?.error; } }
		public bool isNetworkError { get { return isDone && reply.code == 0 && reply.error != null; } }
		public bool isHttpError { get { return isDone && reply.code >= 400; } }
		/// <summary>
		/// Only 0 or 1 here, where Unity raises it as data arrives.
		/// </summary>
		public float downloadProgress { get { return isDone ? 1f : 0f; } }

		public UnityWebRequest() { }
		public UnityWebRequest(string url) { this.url = url; }
		public UnityWebRequest(string url, string method) { this.url = url; this.method = method; }
		public UnityWebRequest(string url, string method, DownloadHandler downloadHandler, UploadHandler uploadHandler)
		{
			this.url = url; this.method = method; this.downloadHandler = downloadHandler; this.uploadHandler = uploadHandler;
		}

		public static UnityWebRequest Get(string uri) { return new UnityWebRequest(uri, kHttpVerbGET, new DownloadHandlerBuffer(), null); }
		public static UnityWebRequest Put(string uri, byte[] bodyData) { return new UnityWebRequest(uri, kHttpVerbPUT, new DownloadHandlerBuffer(), new UploadHandlerRaw(bodyData)); }
		public static UnityWebRequest Put(string uri, string bodyData) { return Put(uri, System.Text.Encoding.UTF8.GetBytes(bodyData)); }
		public static UnityWebRequest Post(string uri, WWWForm form)
		{
			var r = new UnityWebRequest(uri, kHttpVerbPOST, new DownloadHandlerBuffer(), new UploadHandlerRaw(form.data));
			r.uploadHandler.contentType = form.contentType;
			return r;
		}
		public void SetRequestHeader(string name, string value) { headers[name] = value; }
		public string GetResponseHeader(string name) { return reply != null && reply.headers.TryGetValue(name.ToUpperInvariant(), out var v) ? v : null; }

		public UnityWebRequestAsyncOperation SendWebRequest()
		{
			var op = new UnityWebRequestAsyncOperation { webRequest = this };
			Http.Send(method, url, uploadHandler?.data, uploadHandler?.contentType, headers, r =>
			{
				reply = r;
				if (downloadHandler != null) { downloadHandler.bytes = reply.data; downloadHandler.isDone = true; }
				isDone = true;
				op.isDone = true;
			});
			return op;
		}
		public AsyncOperation Send() { return SendWebRequest(); }
		/// <summary>
		/// Does nothing here, so the request still runs to its end, while Unity stops it and leaves
		/// an error.
		/// </summary>
		public void Abort() { }
		public void Dispose() { }
	}
}
