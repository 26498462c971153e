// Stand-in for the Facebook SDK (Facebook.Unity): nobody is signed in, and a Graph request or an app request
// answers with an error (no user token).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Facebook.Unity
{
	public delegate void FacebookDelegate<T>(T result) where T : IResult;

	public enum HttpMethod { GET, POST, DELETE }

	public interface IResult
	{
		string Error { get; }
		IDictionary<string, object> ResultDictionary { get; }
		string RawResult { get; }
		bool Cancelled { get; }
	}
	public interface IGraphResult : IResult
	{
		IList<object> ResultList { get; }
		Texture2D Texture { get; }
	}

	public interface IAppRequestResult : IResult
	{
		string RequestID { get; }
		IEnumerable<string> To { get; }
	}

	class Result : IGraphResult, IAppRequestResult
	{
		public string Error { get; set; }
		public IDictionary<string, object> ResultDictionary { get; set; } = new Dictionary<string, object>();
		public string RawResult { get; set; }
		public bool Cancelled { get; set; }
		public IList<object> ResultList { get { return new List<object>(); } }
		public Texture2D Texture { get { return null; } }
		public string RequestID { get { return null; } }
		public IEnumerable<string> To { get { return new List<string>(); } }
	}

	public class AccessToken
	{
		// Null: no one is signed in.
		public static AccessToken CurrentAccessToken { get { return null; } }
		public string TokenString { get; }
		public string UserId { get; }
	}

	public static class FB
	{
		/// <summary>
		/// Always false, where the SDK's turns true after FB.Init.
		/// </summary>
		public static bool IsInitialized { get { return false; } }
		public static bool IsLoggedIn { get { return AccessToken.CurrentAccessToken != null; } }

		/// <summary>
		/// Sends nothing and answers the no-token error at once, where the SDK queries the Graph
		/// API.
		/// </summary>
		public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback = null, IDictionary<string, string> formData = null)
		{
			callback?.Invoke(NoToken());
		}

		public static void AppRequest(string message, IEnumerable<string> to = null, IEnumerable<object> filters = null, IEnumerable<string> excludeIds = null, int? maxRecipients = null, string data = "", string title = "", FacebookDelegate<IAppRequestResult> callback = null)
		{
			callback?.Invoke(NoToken());
		}

		static Result NoToken()
		{
			var error = "An active access token must be used to query information about the current user.";
			var result = new Result { Error = error, RawResult = "{\"error\":{\"message\":\"" + error + "\",\"type\":\"OAuthException\",\"code\":2500}}" };
			result.ResultDictionary["error"] = new Dictionary<string, object> { { "message", error }, { "type", "OAuthException" }, { "code", 2500L } };
			return result;
		}
	}
}
