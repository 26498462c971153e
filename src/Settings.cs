using Facebook.Unity;
using UnityEngine;
using UnityEngine.UI;

namespace cyberio
{
	/// <summary>
	/// The switches of the settings modal. Each flips its pref and repaints its row: green and
	/// "on", or red and "off".
	/// </summary>
	public static class Settings
	{
		const string ON_COLOUR = "00AC7BFF";
		const string OFF_COLOUR = "FF0000FF";

		/// <summary>
		/// Music: pref "Music", 1 = on.
		/// </summary>
		public static void ToggleMusic(GameObject row)
		{
			bool on = PlayerPrefs.GetInt("Music") != 1;
			PlayerPrefs.SetInt("Music", on ? 1 : 0);
			PaintRow(row, on);
			// Reloading the background music applies the new setting at once.
			GameObject audio = GameObject.Find("AudioController");
			if (audio != null)
			{
				audio.GetComponent<AudioController>().LoadBackgroundMusic(AudioController.SoundToPlay.MENU_BACKGROUND);
			}
		}

		/// <summary>
		/// Sound effects: pref "SFX", 0 = on.
		/// </summary>
		public static void ToggleSFX(GameObject row)
		{
			bool on = PlayerPrefs.GetInt("SFX") != 0;
			PlayerPrefs.SetInt("SFX", on ? 0 : 1);
			PaintRow(row, on);
		}

		/// <summary>
		/// Shadows in the match: pref "ShadowsEnabled", 0 = off.
		/// </summary>
		public static void ToggleShadows(GameObject row)
		{
			bool on = PlayerPrefs.GetInt("ShadowsEnabled") == 0;
			PlayerPrefs.SetInt("ShadowsEnabled", on ? 1 : 0);
			PaintRow(row, on);
		}

		/// <summary>
		/// Connected (pref "preffacebookid" set and not "0"): disconnects. Otherwise logs in to
		/// Facebook and keeps the user id.
		/// </summary>
		public static void FacebookConnectToggle(Button button)
		{
			if (PlayerPrefs.HasKey("preffacebookid") && PlayerPrefs.GetString("preffacebookid").ToLower() != "0")
			{
				PlayerPrefs.SetString("preffacebookid", "0");
				PaintFacebookButton(button, false);
				return;
			}
			FacebookManager.FacebookLogin(delegate (bool loginSuccess, object loginResult)
			{
				if (loginSuccess && AccessToken.CurrentAccessToken != null)
				{
					PlayerPrefs.SetString("preffacebookid", AccessToken.CurrentAccessToken.UserId);
					PaintFacebookButton(button, true);
				}
				else
				{
					Helpers.ShowToast(Translation.GetText("settings-disconnected"));
				}
			});
		}

		static void PaintRow(GameObject row, bool on)
		{
			if (row == null)
			{
				return;
			}
			Transform button = row.transform.Find("Button");
			if (button == null)
			{
				return;
			}
			Transform text = button.Find("Text");
			if (text != null)
			{
				text.GetComponent<Text>().text = Translation.GetText(on ? "on" : "off");
			}
			button.GetComponent<Image>().color = Helpers.HexToColour(on ? ON_COLOUR : OFF_COLOUR);
		}

		static void PaintFacebookButton(Button button, bool connected)
		{
			if (button == null)
			{
				return;
			}
			button.GetComponent<Image>().color = Helpers.HexToColour(connected ? ON_COLOUR : OFF_COLOUR);
			Transform text = button.transform.Find("FacebookConnectText");
			if (text != null)
			{
				text.GetComponent<Text>().text = Translation.GetText(connected ? "settings-connected" : "settings-disconnected");
			}
		}
	}
}
