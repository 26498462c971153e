using System;
using System.Collections.Generic;
using Facebook.Unity;

namespace cyberio
{
	/// <summary>
	/// The game's access to the Facebook SDK: sign-in, Graph look-ups of the signed-in user and app
	/// events. Without a signed-in user every request answers unsuccessfully, so the game keeps to
	/// its guest path.
	/// </summary>
	public class FacebookManager
	{
		private static FacebookManager instance;

		public static FacebookManager Instance
		{
			get
			{
				if (instance == null)
				{
					instance = new FacebookManager();
				}
				return instance;
			}
		}

		public static bool Initialised
		{
			get
			{
				return FB.IsInitialized;
			}
		}

		public static bool IsLoggedIn()
		{
			return FB.IsInitialized && FB.IsLoggedIn;
		}

		/// <summary>
		/// Answers at once: successful only when a user is already signed in. The result is a
		/// message, never null, because callers log it.
		/// </summary>
		public static void FacebookLogin(FacebookCallback callback)
		{
			if (!FB.IsInitialized)
			{
				Game.LogConsole("FacebookManager.FacebookLogin() - SDK not initialised");
				callback(false, "Facebook is not initialised");
				return;
			}

			if (FB.IsLoggedIn)
			{
				callback(true, "Logged in");
			}
			else
			{
				callback(false, "Not logged in");
			}
		}

		/// <summary>
		/// Graph look-up of the signed-in user's name and email; the callback gets the IGraphResult.
		/// </summary>
		public static void GetGameroomInitialData(FacebookCallback callback)
		{
			FB.API("/me?fields=name,email", HttpMethod.GET, delegate (IGraphResult result)
			{
				callback(string.IsNullOrEmpty(result.Error), result);
			});
		}

		/// <summary>
		/// Graph look-up of the signed-in user's email; the callback gets the IGraphResult.
		/// </summary>
		public static void GetEmailAddress(FacebookCallback callback)
		{
			FB.API("/me?fields=email", HttpMethod.GET, delegate (IGraphResult result)
			{
				callback(string.IsNullOrEmpty(result.Error), result);
			});
		}

		public static void SaveFacebookEmailAddress(string emailAddress)
		{
			throw new NotImplementedException();
		}

		public static void AwardFacebookLoginReward(string emailAddress, int hasEmailAddress)
		{
			throw new NotImplementedException();
		}

		public static void RecordFacebookID(string emailAddress, int hasEmailAddress)
		{
			throw new NotImplementedException();
		}

		public void FacebookGameRequest()
		{
			throw new NotImplementedException();
		}

		/// <summary>
		/// Analytics event for Facebook app events. It is only logged, and only for a signed-in user:
		/// the SDK offers no app-event call here.
		/// </summary>
		public static void CustomEvent(string eventName, Dictionary<string, object> parameters)
		{
			if (!IsLoggedIn())
			{
				return;
			}

			Game.LogConsole("FacebookManager.CustomEvent() " + eventName + " (" + parameters.Count + " parameters)");
		}
	}
}
