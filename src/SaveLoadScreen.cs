using System;
using System.Collections;
using System.Collections.Generic;
using CielaSpike;
using UnityEngine;
using UnityEngine.UI;

namespace cyberio
{
	/// <summary>
	/// The save slots in the save/load modal. Opened for a new game, to load, or (in a game) to
	/// save. A slot is in use when the pref "Slot_{customer id}_{slot}" holds the time it was last
	/// saved, in epoch seconds.
	/// </summary>
	public class SaveLoadScreen : MonoBehaviour
	{
		public const int DEFAULT_SAVE_SLOTS = 3;

		public static SaveLoadScreen instance;

		private static bool isNewGame;
		private static bool isLoadGame;

		void Awake()
		{
			instance = this;
		}

		void OnDestroy()
		{
			if (instance == this)
			{
				instance = null;
			}
		}

		/// <summary>
		/// Sets the mode for the save/load modal just opened and binds instance to it.
		/// </summary>
		public static void init(bool isNewGame, bool isLoadGame)
		{
			SaveLoadScreen.isNewGame = isNewGame;
			SaveLoadScreen.isLoadGame = isLoadGame;

			GameObject modal = FindOpenModal();
			if (modal != null)
			{
				SaveLoadScreen screen = modal.GetComponent<SaveLoadScreen>();
				if (screen == null)
				{
					screen = modal.AddComponent<SaveLoadScreen>();
				}
				instance = screen;
			}
		}

		/// <summary>
		/// One row per slot with its last save date, or "empty"; a row acts by the mode.
		/// </summary>
		public void drawSaveSlots()
		{
			Transform list = transform.Find("BottomPanel/ScrollView/Content");
			GameObject template = list.Find("SlotRow").gameObject;
			template.SetActive(false);
			foreach (Transform child in list)
			{
				if (child.gameObject != template)
				{
					Destroy(child.gameObject);
				}
			}

			string custID = PlayerPrefs.GetString(Constants.PREFS_SERVER_CID);
			DateTime epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

			for (int slot = 0; slot < NumberOfSlots(); slot++)
			{
				string key = "Slot_" + custID + "_" + slot;
				bool used = PlayerPrefs.HasKey(key);

				GameObject row = Instantiate(template, list, false);
				row.name = "Slot" + slot;
				row.transform.Find("Title").GetComponent<Text>().text = Translation.GetText("save-slot") + " " + (slot + 1);
				row.transform.Find("Date").GetComponent<Text>().text = used ? epoch.AddSeconds(PlayerPrefs.GetInt(key)).ToLocalTime().ToString("g") : Translation.GetText("empty-slot");

				Button button = row.GetComponent<Button>();
				button.interactable = !isLoadGame || used;
				int chosenSlot = slot;
				button.onClick.AddListener(() =>
				{
					if (isLoadGame)
					{
						LoadSlot(chosenSlot);
					}
					else if (isNewGame)
					{
						StartNewGame(chosenSlot);
					}
					else
					{
						SaveToSlot(chosenSlot);
					}
				});
				row.SetActive(true);
			}
		}

		private void SaveToSlot(int slot)
		{
			Save.currentSlot = slot;
			Save.SaveData(slot, true);
			PlayerPrefs.SetInt("Slot_" + PlayerPrefs.GetString(Constants.PREFS_SERVER_CID) + "_" + slot, (int)DateTime.UtcNow.Subtract(new DateTime(1970, 1, 1)).TotalSeconds);
			ModalController.Instance().CloseModal();
			Helpers.ShowToast(Translation.GetText("game-saved"));
		}

		private void LoadSlot(int slot)
		{
			ModalController.Instance().CloseModal();
			Game.instance.StartCoroutine(LoadCareer(slot));
		}

		// The saved career is read into the game, then the in-game UI opens on the manager
		// screen.
		private static IEnumerator LoadCareer(int slot)
		{
			UI ui = UI.GetInstance();
			UI.SetLoadingScreenStatus(Translation.GetText("loading"), 0.5f);
			yield return null;

			if (!Save.LoadData(slot))
			{
				ui.HideGenericLoading();
				Helpers.ShowToast(Translation.GetText("load-failed"));
				yield break;
			}

			NameManager(Game.instance);
			// A saved squad is checked against the clubs' lists and the retired players.
			Game.CheckManagedClubPlayers();
			Game.CheckManagedRetiredPlayers();
			// Manager traits are not saved: a loaded career is offered its own.
			ManagerTraits.fillLevelManagerTraits();
			ui.HideGenericLoading();
			ui.DrawInGameUI();
		}

		// The player's manager (id 0) goes by the name the player chose, as the start screen
		// shows it.
		private static void NameManager(Game game)
		{
			string name = PlayerPrefs.GetString("playerusernamekey1234");
			ManagerData manager;
			if (string.IsNullOrEmpty(name) || name.ToLower() == "null" || !game.g_ManagerData.TryGetValue(0, out manager))
			{
				return;
			}
			manager.Forename = name;
			manager.Surname = string.Empty;
		}

		/// <summary>
		/// A new career in the slot: the list shows the clubs of the chosen countries, league by
		/// league, and the club tapped is the one the career starts at.
		/// </summary>
		private void StartNewGame(int slot)
		{
			Save.currentSlot = slot;
			Game game = Game.instance;
			game.ChosenCountries = new List<int>();
			foreach (int continent in game.GetAllContinents())
			{
				game.ChosenCountries.AddRange(game.GetCountriesFromContinent(continent));
			}
			drawClubs();
		}

		private void drawClubs()
		{
			Transform list = transform.Find("BottomPanel/ScrollView/Content");
			GameObject template = list.Find("SlotRow").gameObject;
			foreach (Transform child in list)
			{
				if (child.gameObject != template)
				{
					Destroy(child.gameObject);
				}
			}

			transform.Find("TopPanel").GetComponentInChildren<Text>().text = Translation.GetText("select-club");
			Game game = Game.instance;
			foreach (int associd in game.ChosenCountries)
			{
				foreach (int leagueDataID in Association.GetLeagueDataIDs(associd))
				{
					string leagueName = LeagueData.GetName(leagueDataID) + " (" + CountryData.GetName(associd) + ")";
					foreach (short clubID in game.g_LeagueData[leagueDataID].ClubIDs)
					{
						GameObject row = Instantiate(template, list, false);
						row.name = "Club" + clubID;
						row.transform.Find("Title").GetComponent<Text>().text = Club.GetName(clubID);
						row.transform.Find("Date").GetComponent<Text>().text = leagueName;

						Button button = row.GetComponent<Button>();
						button.interactable = true;
						short chosenClub = clubID;
						button.onClick.AddListener(() =>
						{
							ModalController.Instance().CloseModal();
							Game.instance.StartCoroutine(StartCareer(chosenClub));
						});
						row.SetActive(true);
					}
				}
			}
		}

		// Sets the career up as the continue button runs the game (Game.Init on Thread Ninja);
		// the in-game UI then opens on the manager screen.
		private static IEnumerator StartCareer(short clubID)
		{
			Game game = Game.instance;
			NameManager(game);
			Task task;
			yield return game.StartCoroutineAsync(game.Init(clubID), out task);
			ManagerTraits.fillLevelManagerTraits();

			UI ui = UI.GetInstance();
			ui.HideGenericLoading();
			ui.DrawInGameUI();
		}

		// The server's slot count (more for VIP), else the default.
		private static int NumberOfSlots()
		{
			int slots;
			if (int.TryParse(PlayerPrefs.GetString("prefserversaveslots"), out slots) && slots > 0)
			{
				return slots;
			}
			return DEFAULT_SAVE_SLOTS;
		}

		// The save/load modal on top of the modal panel, found without making anything.
		private static GameObject FindOpenModal()
		{
			GameObject found = null;
			foreach (Transform panel in GameObject.Find("OverlayCanvas").transform)
			{
				if (panel.name != "ModalPanel(Clone)")
				{
					continue;
				}
				foreach (Transform modal in panel)
				{
					if (modal.name.StartsWith("SaveLoadModal"))
					{
						found = modal.gameObject;
					}
				}
			}
			return found;
		}
	}
}
