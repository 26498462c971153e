// Stand-in for the engine's WWW and WWWForm: a real HTTP request (through UnityEngine.Networking.Http)
// that a coroutine yields to resume when it has finished.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine.Networking;

namespace UnityEngine
{
	public enum ThreadPriority { Low = 0, BelowNormal = 1, Normal = 2, High = 4 }

	public class WWWForm
	{
		readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
		public Dictionary<string, string> headers { get { return new Dictionary<string, string> { { "Content-Type", contentType } }; } }
		public string contentType { get { return "application/x-www-form-urlencoded"; } }
		public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value ?? "")); }
		public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }
		public byte[] data
		{
			get { return Encoding.UTF8.GetBytes(string.Join("&", fields.Select(f => Uri.EscapeDataString(f.Key) + "=" + Uri.EscapeDataString(f.Value)))); }
		}
	}

	public class WWW : CustomYieldInstruction, IDisposable
	{
		volatile bool done;
		Http.Reply reply;
		public string url { get; private set; }
		public ThreadPriority threadPriority { get; set; }

		public WWW(string url) : this(url, null, null) { }
		public WWW(string url, WWWForm form) : this(url, form.data, form.headers) { }
		public WWW(string url, byte[] postData) : this(url, postData, null) { }
		public WWW(string url, byte[] postData, Dictionary<string, string> headers)
		{
			this.url = url;
			string contentType = null;
			if (headers != null && headers.TryGetValue("Content-Type", out contentType)) headers = headers.Where(h => h.Key != "Content-Type").ToDictionary(h => h.Key, h => h.Value);
			if (postData != null && contentType == null) contentType = "application/x-www-form-urlencoded";
			Http.Send(postData == null ? "GET" : "POST", url, postData, contentType, headers, r => { reply = r; done = true; });
		}

		public override bool keepWaiting { get { return !done; } }
		public bool isDone { get { return done; } }
		/// <summary>
		/// Progress jumps straight from 0 to 1 in this stub; Unity's WWW reports the fraction
		/// downloaded as it goes.
		/// </summary>
		public float progress { get { return done ? 1f : 0f; } }
		public string error { get { return done ? reply.error : null; } }
		public byte[] bytes { get { return done ? reply.data : new byte[0]; } }
		public string text { get { return done ? Encoding.UTF8.GetString(reply.data) : ""; } }
		public Dictionary<string, string> responseHeaders { get { return done ? reply.headers : new Dictionary<string, string>(); } }
		public Texture2D texture { get { var t = new Texture2D(2, 2); LoadImageIntoTexture(t); return t; } }
		public void LoadImageIntoTexture(Texture2D tex) { if (done) tex.LoadImage(reply.data); }
		/// <summary>
		/// Dispose does nothing here, unlike Unity, where it aborts the download and frees the
		/// request.
		/// </summary>
		public void Dispose() { }
		public static string EscapeURL(string s) { return Uri.EscapeDataString(s); }
		public static string UnEscapeURL(string s) { return Uri.UnescapeDataString(s); }
	}
}
