using UnityEngine;

namespace cyberio
{
	public class TestLogin : ILogin
	{
		public TestLogin ()
		{
		}

		/// <summary>
		/// Hard coded guest login for testing, so you don't have to sign in with a platform account.
		/// Alternates between two test guest accounts, depending on the switch code saved in the prefs.
		/// </summary>
		/// <param name="loginCallback">Login callback.</param>
		public void Login(LoginCallBack loginCallback)
		{
			// Switches guest accounts on each call: a stored first code selects the second,
			// anything else selects the first.
			string switchCode = "Guest SWITCH-CODE-PLACEHOLDER-1";
			string username = "Guest PLACEHOLDER1";

			if (PlayerPrefs.GetString ("prefscid") == switchCode) 
			{
				switchCode = "Guest SWITCH-CODE-PLACEHOLDER-2";
				username = "Guest PLACEHOLDER2";
			}

			Game.instance.guestAccountSwitchCode = switchCode;
			// The chosen code is stored so the next call picks the other account.
			PlayerPrefs.SetString ("prefscid", switchCode);
			PlayerPrefs.SetString ("prefusername", username);
			loginCallback.Invoke(new GenericLoginHandler(true, switchCode));
		}
	}
}
