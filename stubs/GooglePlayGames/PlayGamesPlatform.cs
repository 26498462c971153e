// Stand-in for Google Play Games (GooglePlayGames, GooglePlayGames.BasicApi): no one is signed in and
// Authenticate answers false.
using System;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;
using GooglePlayGames.BasicApi;

namespace GooglePlayGames
{
	public class PlayGamesPlatform : ISocialPlatform
	{
		static PlayGamesPlatform instance;
		public static bool DebugLogEnabled { get; set; }
		public static PlayGamesPlatform Instance { get { return instance ?? (instance = new PlayGamesPlatform()); } }

		readonly PlayGamesLocalUser user = new PlayGamesLocalUser();

		public static void InitializeInstance(PlayGamesClientConfiguration configuration) { instance = new PlayGamesPlatform(); }
		// Makes Play Games the platform behind UnityEngine.Social.
		public static PlayGamesPlatform Activate()
		{
			UnityEngine.Social.Active = Instance;
			return Instance;
		}

		public ILocalUser localUser { get { return user; } }
		// No one is signed in, so there is no code for the server.
		public string GetServerAuthCode() { return null; }
	}

	public class PlayGamesLocalUser : ILocalUser
	{
		public string id { get { return string.Empty; } }
		public string userName { get { return string.Empty; } }
		public bool authenticated { get { return false; } }
		public void Authenticate(Action<bool, string> callback) { callback?.Invoke(false, "Authentication failed"); }
	}
}

namespace GooglePlayGames.BasicApi
{
	public struct PlayGamesClientConfiguration
	{
		readonly string[] scopes;
		PlayGamesClientConfiguration(string[] scopes) { this.scopes = scopes; }

		public class Builder
		{
			readonly List<string> scopes = new List<string>();
			public Builder AddOauthScope(string scope) { scopes.Add(scope); return this; }
			public PlayGamesClientConfiguration Build() { return new PlayGamesClientConfiguration(scopes.ToArray()); }
		}
	}
}
