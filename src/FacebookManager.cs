using System;
using System.Collections.Generic;
using Facebook.Unity;
using SimpleJSON;
using UnityEngine;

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

		/// <summary>
		/// The signed-in user's email goes to the game server, which keeps it.
		/// </summary>
		public static void SaveFacebookEmailAddress(string emailAddress)
		{
			AjaxRequest request = Game.instance.gameObject.AddComponent<AjaxRequest>();
			Dictionary<string, string> param = new Dictionary<string, string>();
			param.Add("action", "savefacebookemail");
			param.Add("custid", PlayerPrefs.GetString("prefservercid"));
			param.Add("email", emailAddress ?? string.Empty);
			request.Post(param, delegate (WWW response) { });
		}

		/// <summary>
		/// The first connection: the id and email are stored and the server gives the first-login
		/// reward (credits and a save slot), once a customer.
		/// </summary>
		public static void AwardFacebookLoginReward(string emailAddress, int hasEmailAddress)
		{
			PostFacebookID("awardfacebookloginreward", emailAddress, hasEmailAddress);
		}

		/// <summary>
		/// A later connection: the id and email are stored.
		/// </summary>
		public static void RecordFacebookID(string emailAddress, int hasEmailAddress)
		{
			PostFacebookID("recordfacebookid", emailAddress, hasEmailAddress);
		}

		/// <summary>
		/// Invites the signed-in user's friends to the game with an app request.
		/// </summary>
		public void FacebookGameRequest()
		{
			FB.AppRequest(Translation.GetText("invite-friends"), null, null, null, null, string.Empty, Translation.GetText("invite-friends"), delegate (IAppRequestResult result)
			{
				Game.LogConsole("FacebookManager.FacebookGameRequest() " + (string.IsNullOrEmpty(result.Error) ? result.RequestID : result.Error));
			});
		}

		private static void PostFacebookID(string action, string emailAddress, int hasEmailAddress)
		{
			AjaxRequest request = Game.instance.gameObject.AddComponent<AjaxRequest>();
			Dictionary<string, string> param = new Dictionary<string, string>();
			param.Add("action", action);
			param.Add("custid", PlayerPrefs.GetString("prefservercid"));
			param.Add("facebookid", AccessToken.CurrentAccessToken.UserId);
			param.Add("email", emailAddress ?? string.Empty);
			param.Add("hasemail", hasEmailAddress.ToString());
			request.Post(param, PostFacebookIDCallback);
		}

		// The server's answer holds the stored ids, the credits and save slots, and whether the
		// reward was given.
		private static void PostFacebookIDCallback(WWW response)
		{
			JSONNode reply = JSON.Parse(response.text);
			if (reply == null || !reply["success"].AsBool)
			{
				Helpers.ShowToast(Translation.GetText("error-server"));
				return;
			}

			JSONNode customerData = reply["CustomerSPData"];
			PlayerPrefs.SetString("preffacebookid", customerData["FacebookID"]);
			PlayerPrefs.SetString("prefpreviousfacebookid", customerData["PreviousFacebookID"]);
			PlayerPrefs.SetString("prefserversaveslots", customerData["NumSaveSlots"]);
			Game.instance.SetConnectedFacebook();
			if (reply["rewarded"].AsBool)
			{
				Game.instance.SetFacebookConnectFreePackClaimed();
				Game.instance.SaveSMCreditValue(customerData["Credits"].AsInt);
				UI.GetInstance().updateBottomBar();
			}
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
