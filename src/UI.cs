using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using CielaSpike;
using UnityEngine;
using UnityEngine.UI;

namespace cyberio
{
	/// <summary>
	/// The UI manager. It lives on the scene's root object "UI" and draws into two canvases found by
	/// name: "GameCanvas" holds the screens (one child per screen, made from a "Screens/..." prefab
	/// the first time it is shown) and "OverlayCanvas" holds the bars, the loading spinner, the toast
	/// and the object carrying ModalController.
	/// </summary>
	public class UI : MonoBehaviour
	{
		public enum SCREEN
		{
			START = 0,
			INBOX = 1,
			SQUAD = 2,
			TACTICS = 3,
			MANAGER = 4,
			LEAGUE_TABLES = 5,
			SEARCH = 6,
			CUP_DRAW = 7,
			SHOP = 8,
			TRAINING = 9,
			FACILITIES = 10,
			MANAGER_TRAITS = 11,
			PLAYER_COMPARE = 12,
			MATCH_PREVIEW = 34,
			MATCH_REPORT = 35
		}

		// Screens by id. They belong to the loaded scene, so a scene change leaves destroyed entries
		// behind; those count as missing and are made again.
		public static Dictionary<int, GameObject> screens = new Dictionary<int, GameObject>();
		public static List<GameObject> bottomBars = new List<GameObject>();
		public static AssetBundle prefabAssetBundle;
		public static AssetBundle matchSceneBundle;

		private static UI instance;

		// Object name under the game canvas and the component each screen carries.
		private static readonly Dictionary<int, string> screenObjectNames = new Dictionary<int, string>
		{
			{ (int)SCREEN.START, "startScreen" },
			{ (int)SCREEN.INBOX, "inboxScreen" },
			{ (int)SCREEN.SQUAD, "squadScreen" },
			{ (int)SCREEN.TACTICS, "tacticsScreen" },
			{ (int)SCREEN.MANAGER, "managerScreen" },
			{ (int)SCREEN.LEAGUE_TABLES, "leagueTablesScreen" },
			{ (int)SCREEN.SEARCH, "searchScreen" },
			{ (int)SCREEN.CUP_DRAW, "cupDrawScreen" },
			{ (int)SCREEN.SHOP, "shopScreen" },
			{ (int)SCREEN.TRAINING, "trainingScreen" },
			{ (int)SCREEN.FACILITIES, "facilitiesScreen" },
			{ (int)SCREEN.MANAGER_TRAITS, "managerTraitsScreen" },
			{ (int)SCREEN.PLAYER_COMPARE, "playerCompareScreen" },
			{ (int)SCREEN.MATCH_PREVIEW, "matchPreviewScreen" },
			{ (int)SCREEN.MATCH_REPORT, "matchReportScreen" }
		};

		private static readonly Dictionary<int, Type> screenComponents = new Dictionary<int, Type>
		{
			{ (int)SCREEN.INBOX, typeof(InboxScreen) },
			{ (int)SCREEN.SQUAD, typeof(SquadScreen) },
			{ (int)SCREEN.TACTICS, typeof(TacticsScreen) },
			{ (int)SCREEN.MANAGER, typeof(ManagerScreen) },
			{ (int)SCREEN.LEAGUE_TABLES, typeof(LeagueTablesScreen) },
			{ (int)SCREEN.SEARCH, typeof(ClubSearchScreen) },
			{ (int)SCREEN.CUP_DRAW, typeof(CupDrawScreen) },
			{ (int)SCREEN.SHOP, typeof(ShopScreen) },
			{ (int)SCREEN.TRAINING, typeof(TrainingScreen) },
			{ (int)SCREEN.FACILITIES, typeof(FacilitiesScreen) },
			{ (int)SCREEN.MANAGER_TRAITS, typeof(ManagerTraitsScreen) },
			{ (int)SCREEN.PLAYER_COMPARE, typeof(PlayerCompareScreen) },
			{ (int)SCREEN.MATCH_PREVIEW, typeof(MatchPreviewScreen) },
			{ (int)SCREEN.MATCH_REPORT, typeof(MatchReportScreen) }
		};

		public int g_currentscreen = (int)SCREEN.START;
		public Queue<Action> executeOnMainThread = new Queue<Action>();
		public bool isUltraThinScreen;
		public float screenMargin;

		public ShopScreen shopScreen;
		public TacticsScreen tacticsScreen;
		public SquadScreen squadScreen;
		public CupDrawScreen cupDrawScreen;
		public LeagueTablesScreen leagueTablesScreen;

		private GameObject gameCanvasObject;
		private GameObject overlayCanvasObject;
		private Tutorial tutorial;
		private bool continuing;
		private AudioSource clickSource;
		private AudioClip clickSound;
		private readonly Dictionary<int, Sprite> moraleSprites = new Dictionary<int, Sprite>();

		public GameObject gameCanvas
		{
			get
			{
				if (gameCanvasObject == null)
				{
					gameCanvasObject = GameObject.Find("GameCanvas");
				}
				return gameCanvasObject;
			}
		}

		public GameObject topBar
		{
			get { return GetOverlayElement("TopBar"); }
		}

		private GameObject OverlayCanvas
		{
			get
			{
				if (overlayCanvasObject == null)
				{
					overlayCanvasObject = GameObject.Find("OverlayCanvas");
				}
				return overlayCanvasObject;
			}
		}

		private GameObject LoadSpinner
		{
			get { return GetOverlayElement("LoadSpinner"); }
		}

		public static UI GetInstance()
		{
			if (instance == null)
			{
				instance = GameObject.Find("UI").GetComponent<UI>();
			}
			return instance;
		}

		void Awake()
		{
			instance = this;

			// Screens wider than 2:1 keep their content clear of the rounded corners and notch.
			float aspect = (float)UnityEngine.Screen.width / UnityEngine.Screen.height;
			isUltraThinScreen = aspect > 2f;
			screenMargin = isUltraThinScreen ? UnityEngine.Screen.width * 0.04f : 0f;
		}

		void Update()
		{
			while (executeOnMainThread.Count > 0)
			{
				executeOnMainThread.Dequeue().Invoke();
			}
		}

		#region Screens

		/// <summary>
		/// Shows the screen Game.Continue chose (nextScreen), or redraws the current one when it chose
		/// none.
		/// </summary>
		public void ChangeScreen()
		{
			int next = Game.instance != null ? Game.instance.nextScreen : -1;
			ChangeScreen(next >= 0 ? next : g_currentscreen, null);
		}

		/// <summary>
		/// Shows a screen and draws it. option is the shop's tab (ShopScreen.ScreenTypes) for the
		/// shop; the other screens take none.
		/// </summary>
		public void ChangeScreen(int screen, object option)
		{
			if (screen == (int)SCREEN.START)
			{
				DrawStartScreen();
				return;
			}

			ShowScreen(screen);
			SetBarsActive(true);
			UpdateTopBar();
			updateBottomBar();
			DrawScreen(screen, option);
		}

		public void ChangeScreen(Type screenType)
		{
			foreach (KeyValuePair<int, Type> kvp in screenComponents)
			{
				if (kvp.Value == screenType)
				{
					ChangeScreen(kvp.Key, null);
					return;
				}
			}
		}

		[Obsolete("Use ChangeScreen(int, object)")]
		public void ChangeScreen(Constants.Screen screen, ShopScreen.ScreenTypes screenType)
		{
			ChangeScreen((int)screen, screenType);
		}

		public void CheckForAndCreateScreenIfNeeded(int screen)
		{
			GameObject existing;
			if (screens.TryGetValue(screen, out existing) && existing != null)
			{
				return;
			}

			string objectName;
			if (!screenObjectNames.TryGetValue(screen, out objectName))
			{
				objectName = "screen" + screen;
			}

			GameObject screenObject = FindChild(gameCanvas.transform, objectName);
			if (screenObject == null)
			{
				GameObject prefab = null;
				prefab = LoadScreenFromAssetBundleOrResources(ref prefab, char.ToUpper(objectName[0]) + objectName.Substring(1), "Screens");
				if (prefab != null)
				{
					screenObject = Instantiate(prefab, gameCanvas.transform, false);
				}
				else
				{
					screenObject = new GameObject(objectName);
					screenObject.transform.SetParent(gameCanvas.transform, false);
				}
				screenObject.name = objectName;
				AddButtonClickSounds(screenObject);
			}

			screenObject.SetActive(false);
			screens[screen] = screenObject;
			BindScreenComponent(screen, screenObject);
		}

		private void BindScreenComponent(int screen, GameObject screenObject)
		{
			Type componentType;
			if (!screenComponents.TryGetValue(screen, out componentType))
			{
				return;
			}

			Component component = screenObject.GetComponent(componentType);
			if (component == null)
			{
				component = screenObject.AddComponent(componentType);
			}

			switch (screen)
			{
				case (int)SCREEN.SHOP:
					shopScreen = (ShopScreen)component;
					shopScreen.InitShopScreen();
					break;
				case (int)SCREEN.TACTICS:
					tacticsScreen = (TacticsScreen)component;
					break;
				case (int)SCREEN.SQUAD:
					squadScreen = (SquadScreen)component;
					break;
				case (int)SCREEN.CUP_DRAW:
					cupDrawScreen = (CupDrawScreen)component;
					break;
				case (int)SCREEN.LEAGUE_TABLES:
					leagueTablesScreen = (LeagueTablesScreen)component;
					break;
				case (int)SCREEN.MATCH_REPORT:
					((MatchReportScreen)component).InitMatchReportScreen();
					break;
			}
		}

		// Makes the screen the only visible one.
		private void ShowScreen(int screen)
		{
			CheckForAndCreateScreenIfNeeded(screen);

			foreach (KeyValuePair<int, GameObject> kvp in screens)
			{
				if (kvp.Key != screen && kvp.Value != null)
				{
					kvp.Value.SetActive(false);
				}
			}

			screens[screen].SetActive(true);
			g_currentscreen = screen;
			HideSelectedSubMenu();
		}

		private void DrawScreen(int screen, object option)
		{
			GameObject screenObject = screens[screen];

			switch (screen)
			{
				case (int)SCREEN.SHOP:
					ShopScreen.ScreenTypes shopTab = option is ShopScreen.ScreenTypes ? (ShopScreen.ScreenTypes)option : ShopScreen.ScreenTypes.Front;
					shopScreen.DrawShopScreen(shopTab);
					// The VIP product's card opens its offer pop-up.
					Button vipOffer = screenObject.transform.Find("ShopContainer/OverviewContainer/Top/VIPOffer").GetComponent<Button>();
					vipOffer.onClick.RemoveAllListeners();
					vipOffer.onClick.AddListener(() => ModalController.Instance().ShowVIPModal());
					break;
				case (int)SCREEN.SEARCH:
					screenObject.GetComponent<ClubSearchScreen>().drawClubSearchScreen();
					break;
				case (int)SCREEN.MATCH_PREVIEW:
					screenObject.GetComponent<MatchPreviewScreen>().DrawMatchPreview();
					break;
				case (int)SCREEN.MATCH_REPORT:
					// The managed club's last match.
					screenObject.GetComponent<MatchReportScreen>().DrawMatchReport(Game.instance.g_matchday_nextfix);
					break;
				case (int)SCREEN.INBOX:
					int lastMessage = Game.instance.ManagedClub[Game.instance.g_currUser].messages.Count - 1;
					InboxScreen inbox = screenObject.GetComponent<InboxScreen>();
					inbox.DrawInbox(screenObject, lastMessage, false);
					inbox.DisplayMessageContent(screenObject, lastMessage);
					// An open message pop-up follows to the newest message too.
					ModalController.Instance().RefreshInboxModal();
					break;
				case (int)SCREEN.SQUAD:
					squadScreen.DrawSquad(Game.GetCurrentUserClubID());
					break;
				case (int)SCREEN.TACTICS:
					tacticsScreen.InitTacticsScreen();
					break;
				case (int)SCREEN.LEAGUE_TABLES:
					leagueTablesScreen.drawLeagueTablesScreen(Club.GetLeagueDataId(Game.GetCurrentUserClubID()));
					break;
				case (int)SCREEN.TRAINING:
					screenObject.GetComponent<TrainingScreen>().DrawTrainingScreen();
					break;
				case (int)SCREEN.FACILITIES:
					screenObject.GetComponent<FacilitiesScreen>().DrawFacilitiesScreen();
					break;
				case (int)SCREEN.MANAGER:
					screenObject.GetComponent<ManagerScreen>().DrawManagerScreen();
					break;
				case (int)SCREEN.PLAYER_COMPARE:
					// The two players' ids; a redraw without them (after a Continue) keeps the comparison.
					int[] compared = option as int[];
					if (compared != null)
					{
						screenObject.GetComponent<PlayerCompareScreen>().DrawPlayerCompareScreen(compared[0], compared[1]);
					}
					break;
				case (int)SCREEN.CUP_DRAW:
					// A Continue that stopped for no draw goes back to the home screen.
					if (!cupDrawScreen.DrawCupDrawScreen(Game.instance.competition, Game.instance.cup))
					{
						ChangeScreen((int)SCREEN.MANAGER, null);
					}
					break;
			}
		}

		/// <summary>
		/// A prefab from the loaded prefab bundle, else from Resources/folder/name. The result is
		/// also written to the ref argument.
		/// </summary>
		public GameObject LoadScreenFromAssetBundleOrResources(ref GameObject prefab, string name, string folder)
		{
			if (prefab == null && prefabAssetBundle != null)
			{
				prefab = prefabAssetBundle.LoadAsset<GameObject>(name);
			}
			if (prefab == null)
			{
				prefab = Resources.Load<GameObject>(folder + "/" + name);
			}
			return prefab;
		}

		#endregion

		#region Start screen and in-game UI

		/// <summary>
		/// The start screen: title, version and manager name, with the new game, load game, news,
		/// help and settings buttons. The bars stay hidden until a game is running.
		/// </summary>
		public void DrawStartScreen()
		{
			GameObject splash = GameObject.Find("SplashLoadingScreen");
			if (splash != null)
			{
				splash.SetActive(false);
			}

			HideGenericLoading();
			CheckForOverlayElement(Constants.OverlayElement.MODAL_CONTROLLER);
			SetBarsActive(false);
			ShowNormalModeBackground();
			ShowScreen((int)SCREEN.START);

			Transform screen = screens[(int)SCREEN.START].transform;
			screen.Find("Title").GetComponent<Text>().text = Game.GameName;
			screen.Find("Version").GetComponent<Text>().text = Application.version;
			DrawStartScreenManagerName();

			SetButton(screen, "NewGameBtn", Translation.GetText("new-game"), () =>
			{
				ModalController.Instance().ShowSaveLoadModal(false, true);
			});
			SetButton(screen, "LoadGameBtn", Translation.GetText("load-game"), () =>
			{
				ModalController.Instance().ShowSaveLoadModal(true, false);
			});
			SetButton(screen, "NewsBtn", Translation.GetText("news-feed-title"), () =>
			{
				ModalController.Instance().showNewsFeedModal();
			});
			SetButton(screen, "SettingsBtn", Translation.GetText("settings"), () =>
			{
				ModalController.Instance().ShowSettingsModal();
			});

			// China builds have no help, as in the settings modal.
			bool showHelp = Game.instance == null || !Game.instance.IsChinaBuild;
			screen.Find("HelpBtn").gameObject.SetActive(showHelp);
			if (showHelp)
			{
				SetButton(screen, "HelpBtn", Translation.GetText("help"), () =>
				{
					ModalController.Instance().ShowHelpModal();
				});
			}

			AddButtonClickSounds(screen.gameObject);
			UpdateNewsFeedBlob();
			UpdateSupportBlobImages(true);
		}

		/// <summary>
		/// The name the player chose, or the placeholder manager's name before one is chosen.
		/// </summary>
		public void DrawStartScreenManagerName()
		{
			GameObject screen;
			if (!screens.TryGetValue((int)SCREEN.START, out screen) || screen == null)
			{
				return;
			}

			string name = PlayerPrefs.GetString("playerusernamekey1234");
			if (string.IsNullOrEmpty(name) || name.ToLower() == "null")
			{
				name = ManagerData.GetName(0);
			}
			screen.transform.Find("ManagerName").GetComponent<Text>().text = name;
		}

		/// <summary>
		/// Brings the bars and the current screen back, e.g. after a match or a loaded save.
		/// </summary>
		public void DrawInGameUI()
		{
			CheckForOverlayElement(Constants.OverlayElement.TOP_BAR);
			CheckForOverlayElement(Constants.OverlayElement.SIDE_BAR);
			CheckForOverlayElement(Constants.OverlayElement.BOTTOM_BAR);
			SetBarsActive(true);
			SetupNavBar();
			UpdateTopBar();
			updateBottomBar();
			UpdateClubPointsBlobs();

			if (g_currentscreen == (int)SCREEN.START)
			{
				ChangeScreen((int)SCREEN.MANAGER, false);
			}
			else
			{
				ShowScreen(g_currentscreen);
			}
		}

		public void ShowNormalModeBackground()
		{
			GetChild(gameCanvas.transform, "Background").SetActive(true);
			GetChild(gameCanvas.transform, "MatchBackground").SetActive(false);
		}

		/// <summary>
		/// Wires the side bar's screen buttons and the bottom bar's continue button.
		/// </summary>
		public void SetupNavBar()
		{
			GameObject sideBar = GetOverlayElement("SideBar");
			SetNavButton(sideBar.transform, "Home", (int)SCREEN.MANAGER);
			SetNavButton(sideBar.transform, "Inbox", (int)SCREEN.INBOX);
			SetNavButton(sideBar.transform, "Squad", (int)SCREEN.SQUAD);
			SetNavButton(sideBar.transform, "Tactics", (int)SCREEN.TACTICS);
			SetNavButton(sideBar.transform, "Search", (int)SCREEN.SEARCH);
			SetNavButton(sideBar.transform, "Tables", (int)SCREEN.LEAGUE_TABLES);
			SetNavButton(sideBar.transform, "Shop", (int)SCREEN.SHOP);
			SetNavButton(sideBar.transform, "Training", (int)SCREEN.TRAINING);
			SetNavButton(sideBar.transform, "Facilities", (int)SCREEN.FACILITIES);

			GameObject bottomBar = GetOverlayElement("BottomBar");
			Button continueBtn = GetChild(bottomBar.transform, "ContinueBtn").GetComponent<Button>();
			continueBtn.onClick.RemoveAllListeners();
			continueBtn.onClick.AddListener(() =>
			{
				// Before a managed match its preview's own buttons start it; Continue goes back there.
				if (Game.instance.g_matchday_flowpos == Matchday.FLOWPOS_PREVIEW)
				{
					ChangeScreen((int)SCREEN.MATCH_PREVIEW, null);
					return;
				}
				StartCoroutine(ContinueButtonClick(continueBtn));
			});

			AddButtonClickSounds(sideBar);
			AddButtonClickSounds(bottomBar);
		}

		private void SetNavButton(Transform bar, string buttonName, int screen)
		{
			Button button = GetChild(bar, buttonName).GetComponent<Button>();
			button.onClick.RemoveAllListeners();
			button.onClick.AddListener(() =>
			{
				ChangeScreen(screen, null);
			});
		}

		public void HideSelectedSubMenu()
		{
			GameObject sideBar = FindChild(OverlayCanvas.transform, "SideBar");
			if (sideBar == null)
			{
				return;
			}

			GameObject subMenu = FindChild(sideBar.transform, "SubMenu");
			if (subMenu != null)
			{
				subMenu.SetActive(false);
			}
		}

		/// <summary>
		/// Sets the league tables' competition menu to the league's country and the league.
		/// </summary>
		public void ChangeCompMenuToMatchCountry(int associationID, int leagueDataID)
		{
			CheckForAndCreateScreenIfNeeded((int)SCREEN.LEAGUE_TABLES);
			Transform compMenu = GetChild(screens[(int)SCREEN.LEAGUE_TABLES].transform, "CompMenu").transform;
			GetChild(compMenu, "Country").transform.Find("Text").GetComponent<Text>().text = CountryData.GetName(associationID);
			GetChild(compMenu, "League").transform.Find("Text").GetComponent<Text>().text = LeagueData.GetName(leagueDataID);
		}

		/// <summary>
		/// Runs Game.Continue with the button disabled and the spinner showing, once at a time.
		/// The run belongs to the game's object, so it goes on to its end even when the screen
		/// that started this is hidden by the screen Continue leads to (a hidden object's
		/// coroutines stop).
		/// </summary>
		public IEnumerator ContinueButtonClick(Button continueBtn)
		{
			if (continuing)
			{
				yield break;
			}

			continuing = true;
			yield return Game.instance.StartCoroutine(RunContinue(continueBtn));
		}

		private IEnumerator RunContinue(Button continueBtn)
		{
			if (continueBtn != null)
			{
				continueBtn.interactable = false;
			}
			ShowGenericLoading();

			Task task;
			yield return Game.instance.StartCoroutineAsync(Game.instance.Continue(), out task);

			HideGenericLoading();
			if (continueBtn != null)
			{
				continueBtn.interactable = true;
			}
			continuing = false;
		}

		public void ShowPlayerPage(int playerID)
		{
			ModalController.Instance().ShowPlayerProfileModal(playerID);
		}

		public Tutorial getTutorialObject()
		{
			if (tutorial == null)
			{
				tutorial = GetOverlayElement("Tutorial").GetComponent<Tutorial>();
			}
			return tutorial;
		}

		#endregion

		#region Overlay: bars, spinner, blobs

		/// <summary>
		/// Makes sure the overlay element exists under "OverlayCanvas"; the modal controller's object
		/// also gets its ModalController.
		/// </summary>
		public void CheckForOverlayElement(Constants.OverlayElement element)
		{
			switch (element)
			{
				case Constants.OverlayElement.TOP_BAR:
					GetOverlayElement("TopBar");
					break;
				case Constants.OverlayElement.SIDE_BAR:
					GetOverlayElement("SideBar");
					break;
				case Constants.OverlayElement.BOTTOM_BAR:
					GameObject bottomBar = GetOverlayElement("BottomBar");
					if (!bottomBars.Contains(bottomBar))
					{
						bottomBars.Add(bottomBar);
					}
					break;
				case Constants.OverlayElement.MODAL_CONTROLLER:
					GameObject holder = GetOverlayElement("ModalController");
					if (holder.GetComponents<ModalController>().Length == 0)
					{
						ModalController modalController = holder.AddComponent<ModalController>();
						// The background panel is a prefab, so its copies are named "ModalPanel(Clone)".
						if (modalController.modalPanel != null && modalController.modalPanel.transform.parent == holder.transform)
						{
							Destroy(modalController.modalPanel);
						}
						GameObject panel = null;
						modalController.modalPanel = LoadScreenFromAssetBundleOrResources(ref panel, "ModalPanel", "Overlay");
					}
					break;
			}
		}

		private GameObject GetOverlayElement(string elementName)
		{
			GameObject element = FindChild(OverlayCanvas.transform, elementName);
			if (element == null)
			{
				GameObject prefab = null;
				prefab = LoadScreenFromAssetBundleOrResources(ref prefab, elementName, "Overlay");
				if (prefab != null)
				{
					element = Instantiate(prefab, OverlayCanvas.transform, false);
				}
				else
				{
					element = new GameObject(elementName);
					element.transform.SetParent(OverlayCanvas.transform, false);
				}
				element.name = elementName;
			}
			return element;
		}

		private void SetBarsActive(bool active)
		{
			GetOverlayElement("TopBar").SetActive(active);
			GetOverlayElement("SideBar").SetActive(active);
			GetOverlayElement("BottomBar").SetActive(active);
		}

		/// <summary>
		/// Readies the UI for the match scene: the menu's bars and the loading spinner are hidden.
		/// </summary>
		public void SetupUIMatch()
		{
			SetBarsActive(false);
			HideGenericLoading();
		}

		public void ShowGenericLoading()
		{
			GameObject spinner = LoadSpinner;
			spinner.transform.Find("LoadingPanel/Text").GetComponent<Text>().text = Translation.GetText("loading");
			spinner.SetActive(true);
		}

		public void HideGenericLoading()
		{
			LoadSpinner.SetActive(false);
		}

		/// <summary>
		/// The loading spinner with a status line and a progress bar, used while a career is set up.
		/// progress runs from 0 to 1.
		/// </summary>
		public static void SetLoadingScreenStatus(string status, float progress)
		{
			UI ui = GetInstance();
			ui.ShowGenericLoading();
			Transform panel = ui.LoadSpinner.transform.Find("LoadingPanel");
			panel.Find("Text").GetComponent<Text>().text = status;
			ProgressBar bar = panel.Find("ProgressBar").GetComponent<ProgressBar>();
			bar.maxAmount = 1f;
			bar.targetAmount = progress;
		}

		/// <summary>
		/// While time is advanced the spinner shows the game date reached.
		/// </summary>
		public void UpdateLoadingSpinnerText()
		{
			CultureInfo culture = CultureInfo.CreateSpecificCulture(Helpers.GetLocale());
			LoadSpinner.transform.Find("LoadingPanel/Text").GetComponent<Text>().text = Game.instance.CurrentDate.ToString("ddd dd MMM yyyy", culture);
		}

		public void UpdateTopBar()
		{
			Transform bar = GetOverlayElement("TopBar").transform;
			short clubID = Game.GetCurrentUserClubID();
			if (clubID == 0)
			{
				return;
			}

			CultureInfo culture = CultureInfo.CreateSpecificCulture(Helpers.GetLocale());
			bar.Find("TeamName").GetComponent<Text>().text = Club.GetName(clubID);
			bar.Find("ManagerName").GetComponent<Text>().text = ManagerData.GetName(0);
			bar.Find("Date").GetComponent<Text>().text = Game.instance.CurrentDate.ToString("ddd dd MMM yyyy", culture);
			SetButton(bar, "FreePack", Translation.GetText("free-bonus"), () =>
			{
				ModalController.Instance().OfferFreePack();
			});
		}

		/// <summary>
		/// Redraws every bottom bar: credits, club points, manager level and, with a club, its cash.
		/// </summary>
		public void updateBottomBar()
		{
			CheckForOverlayElement(Constants.OverlayElement.BOTTOM_BAR);
			bottomBars.RemoveAll(b => b == null);

			if (Game.instance == null)
			{
				return;
			}

			short clubID = Game.GetCurrentUserClubID();
			foreach (GameObject bar in bottomBars)
			{
				bar.transform.Find("Credits/Text").GetComponent<Text>().text = string.Format("{0:#,###0}", Game.instance.SMCredits);
				bar.transform.Find("ClubPoints/Text").GetComponent<Text>().text = string.Format("{0:#,###0}", Game.instance.ClubPoints);
				bar.transform.Find("ManagerLevel/Text").GetComponent<Text>().text = Game.instance.ManagerLevel.ToString();

				GameObject cash = bar.transform.Find("Cash").gameObject;
				cash.SetActive(clubID != 0);
				if (clubID != 0)
				{
					ManagedClub managedClub = Game.GetCurrentUserClub(Game.instance.g_currUser);
					cash.transform.Find("Text").GetComponent<Text>().text = Helpers.GetLongValueText(managedClub.Balance, true);
				}
			}
		}

		/// <summary>
		/// The club points blob on each bottom bar shows the points waiting to be spent.
		/// </summary>
		public void UpdateClubPointsBlobs()
		{
			CheckForOverlayElement(Constants.OverlayElement.BOTTOM_BAR);
			bottomBars.RemoveAll(b => b == null);

			int points = Game.instance.ClubPoints;
			foreach (GameObject bar in bottomBars)
			{
				GameObject blob = bar.transform.Find("ClubPoints/Blob").gameObject;
				blob.SetActive(points > 0);
				blob.transform.Find("Text").GetComponent<Text>().text = points.ToString();
			}
		}

		/// <summary>
		/// The start screen's news blob counts the news items newer than the last viewing.
		/// </summary>
		public void UpdateNewsFeedBlob()
		{
			GameObject screen;
			if (Game.instance == null || !screens.TryGetValue((int)SCREEN.START, out screen) || screen == null)
			{
				return;
			}

			DateTime epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
			DateTime lastViewed = Game.instance.newsFeedLastViewed;
			int unread = Game.instance.NewsFeedData.Count(item => epoch.AddSeconds(item.InfoDate) > lastViewed);

			GameObject blob = screen.transform.Find("NewsBtn/Blob").gameObject;
			blob.SetActive(unread > 0);
			blob.transform.Find("Text").GetComponent<Text>().text = unread.ToString();
		}

		public void SetNewsFeedTime()
		{
			Game.instance.newsFeedLastViewed = DateTime.UtcNow;
			UpdateNewsFeedBlob();
		}

		/// <summary>
		/// The start screen's help blob shows the unread support messages.
		/// </summary>
		public void UpdateSupportBlobImages(bool show)
		{
			GameObject screen;
			if (Game.instance == null || !screens.TryGetValue((int)SCREEN.START, out screen) || screen == null)
			{
				return;
			}

			int unread = Game.instance.NumUnreadSupportMsgs;
			GameObject blob = screen.transform.Find("HelpBtn/Blob").gameObject;
			blob.SetActive(show && unread > 0);
			blob.transform.Find("Text").GetComponent<Text>().text = unread.ToString();
		}

		/// <summary>
		/// One of five faces for a morale of 0 to 10.
		/// </summary>
		public Sprite GetMoralSprite(double morale)
		{
			int level = Mathf.Clamp((int)(morale / 2), 0, 4);
			Sprite sprite;
			if (!moraleSprites.TryGetValue(level, out sprite) || sprite == null)
			{
				sprite = Resources.Load<Sprite>("Morale/Morale" + level);
				moraleSprites[level] = sprite;
			}
			return sprite;
		}

		#endregion

		#region Rewards flying to the bars

		public void DrawCreditsFlying(GameObject source)
		{
			StartCoroutine(FlyIcon(source, "Credits"));
		}

		public void DrawVIPFlying(GameObject source)
		{
			StartCoroutine(FlyIcon(source, "VIP"));
		}

		public void DrawTokensFlying(GameObject source)
		{
			StartCoroutine(FlyIcon(source, "ClubPoints"));
		}

		public void DrawCashFlying(GameObject source)
		{
			StartCoroutine(FlyIcon(source, "Cash"));
		}

		public void DrawManagerFlying(GameObject source)
		{
			StartCoroutine(FlyIcon(source, "ManagerLevel"));
		}

		// An icon moves from the source to its place on the bottom bar, then the bar is redrawn.
		private IEnumerator FlyIcon(GameObject source, string target)
		{
			GameObject bottomBar = GetOverlayElement("BottomBar");
			Transform targetTransform = bottomBar.transform.Find(target);

			GameObject prefab = null;
			prefab = LoadScreenFromAssetBundleOrResources(ref prefab, target + "Flying", "Overlay");
			GameObject icon = prefab != null ? Instantiate(prefab, OverlayCanvas.transform, false) : new GameObject(target + "Flying");

			Vector3 start = source != null ? source.transform.position : Vector3.zero;
			Vector3 end = targetTransform.position;
			float t = 0f;
			while (t < 1f)
			{
				t = Mathf.Min(1f, t + Time.deltaTime / 0.75f);
				if (icon != null)
				{
					icon.transform.position = Vector3.Lerp(start, end, t);
				}
				yield return null;
			}

			Destroy(icon);
			updateBottomBar();
		}

		#endregion

		#region Buttons

		/// <summary>
		/// Every button under root, inactive ones included, plays the click sound.
		/// </summary>
		public void AddButtonClickSounds(GameObject root)
		{
			if (root == null)
			{
				return;
			}

			foreach (Button button in root.GetComponentsInChildren<Button>(true))
			{
				button.onClick.RemoveListener(PlayButtonClickSound);
				button.onClick.AddListener(PlayButtonClickSound);
			}
		}

		// The SFX preference stores 0 for on.
		private void PlayButtonClickSound()
		{
			if (PlayerPrefs.GetInt("SFX") != 0)
			{
				return;
			}

			if (clickSource == null)
			{
				clickSource = gameObject.AddComponent<AudioSource>();
				clickSound = Resources.Load<AudioClip>("Sounds/ButtonClick");
			}
			clickSource.PlayOneShot(clickSound);
		}

		private static void SetButton(Transform parent, string buttonName, string label, UnityEngine.Events.UnityAction action)
		{
			Button button = parent.Find(buttonName).GetComponent<Button>();
			button.transform.Find("Text").GetComponent<Text>().text = label;
			button.onClick.RemoveAllListeners();
			button.onClick.AddListener(action);
		}

		#endregion

		// A direct child by name, or null; nothing is made on the way.
		private static GameObject FindChild(Transform parent, string childName)
		{
			foreach (Transform child in parent)
			{
				if (child.name == childName)
				{
					return child.gameObject;
				}
			}
			return null;
		}

		// A direct child by name (as the element's prefab has it), made empty when it is missing.
		private static GameObject GetChild(Transform parent, string childName)
		{
			Transform found = parent.Find(childName);
			if (found != null)
			{
				return found.gameObject;
			}
			GameObject child = new GameObject(childName);
			child.transform.SetParent(parent, false);
			return child;
		}
	}
}
