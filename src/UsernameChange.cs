using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace cyberio
{
	/// <summary>
	/// The manager name: kept in the pref "playerusernamekey1234" and on the game server (action
	/// "changeusername"). The username modal carries this component with its confirm button and
	/// name text.
	/// </summary>
	public class UsernameChange : MonoBehaviour
	{
		public const int MAX_NAME_LENGTH = 30;

		// Set by the code that opens the modal.
		[NonSerialized]
		public Button confirmUserButton;
		[NonSerialized]
		public Text usernameInput;

		// Set while the modal is the welcome shown at the first start.
		private static bool isStartGame;

		private InputField nameField;

		// The modal's date of birth picker is set up with it.
		void Start()
		{
			DateOfBirthPicker.GetInstance();
		}

		// The name text follows what is typed into its input field.
		void Update()
		{
			if (usernameInput == null)
			{
				return;
			}
			if (nameField == null)
			{
				nameField = usernameInput.transform.parent.GetComponent<InputField>();
			}
			if (nameField != null && usernameInput.text != nameField.text)
			{
				usernameInput.text = nameField.text;
			}
		}

		/// <summary>
		/// The player's manager (id 0) goes by the stored name, as Settings and the top bar show
		/// him; before a name is chosen he keeps his own.
		/// </summary>
		public static void NameManager()
		{
			string name = PlayerPrefs.GetString("playerusernamekey1234");
			ManagerData manager;
			if (string.IsNullOrEmpty(name) || name.ToLower() == "null" || !Game.instance.g_ManagerData.TryGetValue(0, out manager))
			{
				return;
			}
			manager.Forename = name;
			manager.Surname = string.Empty;
		}

		public static void SetStartGameStatus(bool startGame)
		{
			isStartGame = startGame;
		}

		/// <summary>
		/// Stores the name and sends it to the server. fromModal marks a name the player has just
		/// typed: an empty one is refused with a toast, and the start screen shows the new name.
		/// </summary>
		public static void ChangeUsername(string username, bool fromModal)
		{
			string name = username == null ? string.Empty : username.Trim();
			if (name.Length > MAX_NAME_LENGTH)
			{
				name = name.Substring(0, MAX_NAME_LENGTH);
			}

			if (name.Length == 0)
			{
				if (fromModal)
				{
					Helpers.ShowToast(Translation.GetText("enter-name-text"));
				}
				return;
			}

			PlayerPrefs.SetString("playerusernamekey1234", name);
			PlayerPrefs.Save();
			NameManager();

			AjaxRequest request = Game.instance.gameObject.AddComponent<AjaxRequest>();
			Dictionary<string, string> param = new Dictionary<string, string>();
			param.Add("action", "changeusername");
			param.Add("custid", PlayerPrefs.GetString("prefservercid"));
			param.Add("username", name);
			request.Post(param, delegate (WWW response) { });

			// The welcome at the first start and a change made on the start screen show there at once.
			if (fromModal && (isStartGame || UI.GetInstance().g_currentscreen == (int)UI.SCREEN.START))
			{
				UI.GetInstance().DrawStartScreenManagerName();
			}
		}
	}
}
