/*
 * Central state holder and startup controller for a football management game, running as a Unity
 * MonoBehaviour. The fields carry the loaded world: clubs, players, leagues, cups, transfers,
 * staff, scouting, training and season records. Premium credits are cached in smCredits, with -1
 * meaning not yet loaded; the SMCredits getter loads them from ES2 on first read, and each add,
 * remove or overwrite writes the new value back. Start sets up the ad SDK and consent, then calls
 * GameStart unless a load is in progress. GameStart restores the language and currency
 * preferences, picks a sign-in path and then builds the game, while FacebookGameStart chains
 * login, a profile data fetch, authentication and InitGame through nested callbacks.
 */
using cyberio;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using SimpleJSON;
using Facebook.Unity;

namespace cyberio
{
	public partial class Game : MonoBehaviour
	{

		/// <summary>
		/// Static reference shared by every caller that needs the running Game without holding a
		/// reference of its own.
		/// </summary>
		public static Game instance;

        public static bool isDesktop;
		public static bool UseUpgrades;
		public static SM20PromoStaus ShowSM20Promo;

		public int androidAuthRetries;

		public static bool isInternational;

        public bool DEBUG_TOOLS_PROCESSING;

		[HideInInspector]
		public static float AdTimer;
		[HideInInspector]
		public static bool ShowAd;

		public int Seed;
		public int g_currUser;

        public bool showErrorReportBugModal;
        public bool hasShownErrorReportBugModal;
		
		public static DebugForceResults debugForceResults;
		public static bool debugFast2DPitchEngine;
		public bool debugUnlimitedTraining;

		/// <summary>
		/// Starts at DateTime.MinValue and keeps that value until a detection date is assigned.
		/// </summary>
		public DateTime WageExceedingIncomeDetectionDate = DateTime.MinValue;
		public RNG Random = new RNG();

        public string processEndOfSeasonErrorLogMessage = string.Empty;
        public string lastErrorMessage = string.Empty;

		public Fixture g_matchday_nextfix;
		public List<LiveScoresOutput> g_LiveScores;
		public List<LiveScoresOutput> g_allGames;
		public List<LiveTableOutput> g_LiveTable;

		public int g_matchday_saveseed;
		public DateTime g_nextScheduledMessageDate = new DateTime();
		public UI ui;
		public bool g_bringUpToDate;
		public int g_matchday_flowpos;
		public bool g_loadingSaveGame;
		
		public int g_managedFixturesLength;
		public SeFixtureInfo g_fixInfo = new SeFixtureInfo();
		public InjuredPlayers g_injuredPlayers = new InjuredPlayers();
		
		public int g_PlayerData_NextPlayerID;
		public int g_ClubDataLastClubIndex;
		
		public DateTime g_StadiumPieceConstructionFinish = DateTime.MinValue;
		public bool g_StadiumUpgradeInProgress;
		public int g_AddedStadiumSeats;
		public int g_BuildingSeats;
		
		public Dictionary<int, CoachReport> g_coachReports = new Dictionary<int, CoachReport>();
		public bool g_instant_finishnow_inprogress;
		
		public int g_NewPromotedYouthPlayers;
		
		public int g_staffdata_nextstaffid;
		public List<int> staffcreationqueue;
		
		public List<ScheduledMessage> g_scheduledMessages = new List<ScheduledMessage>();

		public Dictionary<int, double> g_playersExpectedGames;
		public TacticInfo g_tacticinfo = new TacticInfo();
		public TacticAction g_tacticaction = new TacticAction();
		/// <summary>
		/// Two entries, matching the two-slot g_tm array and the two-entry g_eq_tmstats list, so
		/// the same index can be used across all three.
		/// </summary>
		public int[] g_tm_aim = new int[2];
		
		public bool g_vipPackage;
		public int g_vip_respawnid;

		public string g_vip_respawn_firstname;
		public string g_vip_respawn_lastname;

        public bool ClubMessagesEnabled = true;

        /// <summary>
        /// Sign-in codes and ids for the separate login routes; FacebookGameStart fills facebookId
        /// and facebookCode from the current access token.
        /// </summary>
        private string googleServerAuthCode;
        private string iosCode;
        private string steamCode;
        private string facebookCode;
        public string guestAccountSwitchCode;

        public bool isNewUser;
        private int platformType;
        private string platformID;
        private string steamId;
        private string facebookId;
        public string facebookName;

        /// <summary>
        /// FacebookGameStart sets these to fixed values: an offset of 100, exchange rates of 1 and
        /// the currency code USD.
        /// </summary>
        public float fbCurrencyOffset;
        public float  fbUsdExchange;
        public float fbUsdExchangeInverse;
        public string fbUserCurrency;

        public int percentageOfMatchesToShowOurAds;

        //Namepack image URLs
        public string NamePackPlayerImageURL;
        public string NamePackClubImageURL;
        public string NamePackLeagueImageURL;
        public string NamePackCupImageURL;

        public List<ManagedFixture> g_managedFixtures = new List<ManagedFixture>();
		public Dictionary<int, int> g_thingsThatHaveHappenedThisSeason = new Dictionary<int, int>();
		public Dictionary<int, AssociationSeasonLogList> g_association_seasonlog = new Dictionary<int, AssociationSeasonLogList>();
		public Dictionary<int, ContinentalComp> g_continentalCompetitions = new Dictionary<int, ContinentalComp>();
		public List<ContinentalSeasonLogDictionary> g_continental_seasonlog = new List<ContinentalSeasonLogDictionary>();

		public Team[] g_tm = new Team[2];
		public Season g_season = new Season();
		public Season g_oldSeason = new Season();
		public DateTime g_fixtureTime = new DateTime();
		public Dictionary<int, Association> g_association = new Dictionary<int, Association>();
		public List<int> g_recentbans = new List<int>();

		public ManagedClub[] ManagedClub;
		public ManagerProfile ManagedProfile;
		public int ManagedCountry;
		public List<int> ChosenCountries = new List<int>();

		public short g_startClubID;
		public int g_clubRating;

		public static bool drawUnmanagedStadium;
		public bool matchReportVisible;

		public PushNotifications pushNotifications = new PushNotifications();

		public int matchAdvertType = 1;
		public int matchAdvertLength = 30;
		public int matchAdsToRequest = 3;
		public string[] selfHostedAdvertURLs = new string[0];

		public int CurrentNamePackID = 16;
		public int DatabaseNamePackID = -1;
		public string CustomerCountryCode = string.Empty;
		public string CustomerLang = string.Empty;
		public string CurrentNamePackName = "Ultra World Pack";
		

		public Dictionary<int, CountryData> g_CountryData = new Dictionary<int, CountryData>();
		public Dictionary<int, PlayerData> g_PlayerData = new Dictionary<int, PlayerData>();
		public Dictionary<int, int> g_playerDataIDLookup = new Dictionary<int, int>();
		public Dictionary<short, Club> g_ClubData = new Dictionary<short, Club>();
		public Dictionary<short, short> g_ClubDataIDLookup = new Dictionary<short, short>();
		public Dictionary<int, LeagueData> g_LeagueData = new Dictionary<int, LeagueData>();
		public Dictionary<int, LeagueFinances> g_LeagueFinances = new Dictionary<int, LeagueFinances>();
		public Dictionary<int, DateTime> g_LeagueFinanceSchedule = new Dictionary<int, DateTime>();

		/// <summary>
		/// Keyed by string, and each key holds an array of CupData rather than a single entry.
		/// </summary>
		public Dictionary<string, CupData[]> g_CupData = new Dictionary<string, CupData[]>();
		public Dictionary<int, StadiumData> g_StadiumData = new Dictionary<int, StadiumData>();
		public Dictionary<int, int> g_StadiumDataIDLookup = new Dictionary<int, int>();
		public Dictionary<int, ManagerData> g_ManagerData = new Dictionary<int, ManagerData>();
        /// <summary>
        /// Enumerable.Range with Select constructs eight StadiumPiece objects one by one, so every
        /// slot is filled as soon as the Game is created.
        /// </summary>
        public StadiumPiece[] g_StadiumPieces = Enumerable.Range(0, 8).Select(i => new StadiumPiece()).ToArray();
		public Dictionary<short, ClubPlayer> g_ClubPlayer = new Dictionary<short, ClubPlayer>();
		public Dictionary<int, short> g_playerclub = new Dictionary<int, short>();
		public Dictionary<int, short> g_playerclub_int = new Dictionary<int, short>();

		public Dictionary<int, TransferProfileNew> g_clubdata_transferprofilenew = new Dictionary<int, TransferProfileNew>();
		public Dictionary<int, TransferProfile> g_clubdata_transferprofile = new Dictionary<int, TransferProfile>();

		public Dictionary<int, ListInt> g_clubdata_transferlist = new Dictionary<int, ListInt>();
		public Dictionary<short, ListInt> g_clubdata_playerswantingbigclubtransfer = new Dictionary<short, ListInt>();
		public Dictionary<int, ListInt> g_playerdata_clubsinterested = new Dictionary<int, ListInt>();
		public Dictionary<int, DateTime> g_clubdata_lastloandate = new Dictionary<int, DateTime>();

		public Dictionary<int, ManagedRatingList> g_PlayerData_ManagedRating = new Dictionary<int, ManagedRatingList>();
		public Dictionary<int, ManagedAttributesList> g_PlayerData_ManagedAttributes = new Dictionary<int, ManagedAttributesList>();

		public Dictionary<byte, TransferTier> g_transfertiers = new Dictionary<byte, TransferTier>();
		public Dictionary<byte, ListInt> g_transferRatingPlayerLookup = new Dictionary<byte, ListInt>();
		public Dictionary<int, ListInt> g_leaguePlayerLookup = new Dictionary<int, ListInt>();

		public List<FacilityUpgrade> g_FacilityUpgrades = new List<FacilityUpgrade>();
		public Dictionary<int, int> FacilityLevels = new Dictionary<int, int>();
		
		public Dictionary<int, Scout> g_Scouts = new Dictionary<int, Scout>();
		
		public List<ScoutSearch> g_ScoutingSearch = new List<ScoutSearch>();
		
		public Dictionary<int, ScoutedAttributesPlayer> g_PlayersScouted = new Dictionary<int, ScoutedAttributesPlayer>();
		
		public Dictionary<int, TrainingPlayer> g_TrainingPlayer = new Dictionary<int, TrainingPlayer>();
		
		public LastTrainingReport g_LastTrainingReport = new LastTrainingReport();
		
		/// <summary>
		/// Four drill slots with keys 1 to 4, each starting at -1 before any drill is selected.
		/// </summary>
		public Dictionary<int, int> g_SelectedDrills = new Dictionary<int, int>() { { 1, -1 }, { 2, -1 }, { 3, -1 }, { 4, -1 } };
		
		public List<RequiredYouthPlayer> g_RequiredYouthPlayer = new List<RequiredYouthPlayer>();
		
		public List<int> g_PromotedYouthPlayers = new List<int>();
		
		public Dictionary<int, Staff> g_staffdata =	new Dictionary<int, Staff>();
		public List<TransferBid> g_stafftransferbids = new List<TransferBid>();
		public Dictionary<int, ArrayInt> g_staffdata_attributes = new Dictionary<int, ArrayInt>();

		public string g_vipCountryCode = "UK";
		
		public ShopPricesData shopPricesData;
		public List<Respawn> g_RespawnHistory = new List<Respawn>();
		
		public PlayerRespawnProfile g_player_respawnprofile = new PlayerRespawnProfile();

		/// <summary>
		/// Two separately constructed stats objects, one per index of g_tm.
		/// </summary>
		public List<EngineQuick_TmStats> g_eq_tmstats = new List<EngineQuick_TmStats>() {
			new EngineQuick_TmStats(),
			new EngineQuick_TmStats()
		};

		public int g_boardConfidencePercentage = 60;
		public DateTime BalanceSheetTime = DateTime.MinValue;

        /// <summary>
        /// The Unix epoch in UTC, a fixed reference for turning second counts into dates.
        /// </summary>
        public DateTime epochStart = new System.DateTime(1970, 1, 1, 0, 0, 0, System.DateTimeKind.Utc);
		public int ManagerLevel = 1;
		/// <summary>
		/// Private, starting at 10; other code reads it only through the ClubPoints property, which
		/// has no setter.
		/// </summary>
		private int clubPoints = 10;
		/// <summary>
		/// -1 marks a balance not yet loaded; the SMCredits getter replaces it with the stored
		/// value on first read.
		/// </summary>
		public int smCredits = -1;

        [HideInInspector]
        public int nextScreen = -1;

        public System.DateTime newsFeedLastViewed;

		public int serverTimeDifference;
		public int NumUnreadSupportMsgs;

		public int freePackDate;
		public int RewardVideoFreePackDate;
		public bool ReturningFromMatchday;
		public bool SkipMatch;

		public int GiftsWaiting;
		public int VIP;

		public FacebookRewardData freePackData = new FacebookRewardData();
		public FacebookInviteData inviteData = new FacebookInviteData();
		public FacebookAcceptedInvites acceptInviteData = new FacebookAcceptedInvites();

		public Dictionary<string, Trophy> g_trophies = new Dictionary<string, Trophy>();
		public int infoDate;
		public bool showLevelUpModalOnContinue;
        public bool showRateAppModalOnContinue;
        public bool showFacebookModalOnContinue;

		public List<int> screenStack = new List<int>();
		public List<object> screenStackOpts = new List<object>();

		public Tutorial tutorial;
		public JobApplicationManager jobApplicationManager;

		public List<RandEvReaction> g_futureRespQueue = new List<RandEvReaction>();

		public bool timeLocked;

		public DateTime CurrentDate;
		public DateTime StartDate;

		[HideInInspector]
		public Cup cup;
		[HideInInspector]
		public ContinentalComp competition;

		public PackState freePackState;
		public MatchdayBoost matchdayBoost;
		
		public int ManagerPoints;

        public static bool saveImages;
        public static bool saveError;
        public static bool isOutOfMemoryError;
		
		// flag to enable when an inhouse interstitial needs to be played to monetize the next time we "Save and Continue"
		public static bool enableInHouseInterstitial;
		public static bool SaveNextContinue;
		public static bool HasInitialAjaxFailes;

		public static bool ShowOffineText;

		public static bool isBackupAfterSwitchAccount;

		public Dictionary<int, ManagerList> g_ManagersOfTheMonth = new Dictionary<int, ManagerList>();
		public Dictionary<int, BestTeamDictionary> g_TeamOfTheMonth = new Dictionary<int, BestTeamDictionary>();
		public Dictionary<int, BestPlayerDictionary> g_playersOfTheMonth = new Dictionary<int, BestPlayerDictionary>();
		public Dictionary<int, BestPlayerDictionary> g_youthPlayersOfTheMonth = new Dictionary<int, BestPlayerDictionary>();

		public List<InfoData> NewsFeedData = new List<InfoData>();

		/// <summary>
		/// Static, so these totals belong to the type rather than to one save, unlike the ThisSave
		/// counters below.
		/// </summary>
		public static int NumGamePlayed;
		public static int NumSeasonsPlayed;
		public static int NumTimesPromoted;
		public static int NumTimesRelegated;
		public static int NumLeaguesWon;
		public static int NumCupsWon;

		public int NumGamesPlayedThisSave;
		public int NumSeasonsPlayedThisSave;
		public int NumTimesPromotedThisSave;
		public int NumTimesRelegatedThisSave;
		public int NumLeaguesWonThisSave;
		public int NumCupsWonThisSave;

		public static SFOnlineUser sfUser;

		public bool restartAppOneSDK = false;

		private string wanCMSLoginSign;
		private string wanCMSLogintime;
		private string tencentUsername;
		private string tencentToken;
		private string tencentUserid;

		public Dictionary<string, Cache> cachedPlayerImages;
		public Dictionary<string, Cache> cachedClubImages;
		public Dictionary<string, Cache> cachedCupImages;
		public Dictionary<string, Cache> cachedLeagueImages;

		public SaveFileUpload upload;
		public TransferProfileNew transferProfile;
		public Transfers transferInstance;

		public static bool forceClubImageUpdate;

		public bool isUltraThinDevice = false;

		public List<Transfer> g_transferhistory = new List<Transfer>();

		/// <summary>
		/// Colours given as red, green and blue components from 0 to 1, with alpha left at its
		/// default of 1.
		/// </summary>
		private Color redTextColour = new Color(1f, 0f, 0f);
        private Color orangeTextColour = new Color(1f, 0.44f, 0f);
        private Color oliveTextColour = new Color(0.63f, 0.81f, 0f);
        private Color greenTextColour = new Color(0f, 1f, 0.13f);

        public int ClubPoints
		{
			get{
				return clubPoints;
			}
		}


		/// <summary>
		/// Lazy load: while smCredits is -1, the getter reads the ES2 key. If that read throws, it
		/// writes 0 and uses 0. If the write also throws, smCredits stays -1, so -1 is returned and
		/// the next read tries the load again.
		/// </summary>
		public int SMCredits
		{
			get{
				if(smCredits == -1){
					try{
						smCredits = ES2.Load<int>("unity_assetspolygon_count");
					}catch (Exception ex) {
						try{
							ES2.Save<int>(0,"unity_assetspolygon_count");
							smCredits = 0;
						}  catch (Exception ex2) {
						}
					}
				}
				return smCredits;
			}
		}

		/// <summary>
		/// Only resets connectFreePackAvailable to 0 and returns nothing.
		/// </summary>
		public void isFacebookConnectFreePackAvailable(){
			freePackData.connectFreePackAvailable = 0;


		}

		/// <summary>
		/// Marks the connect reward as available and unlocked. SetFacebookConnectFreePackClaimed
		/// later clears the unlocked flag and sets claimed, so a claimed pack is no longer shown as
		/// unlocked.
		/// </summary>
		public void SetFacebookFreePackUnlocked()
		{
			freePackData.connectFreePackAvailable = 1;
			freePackData.connectFreePackUnlocked = true;
		}

		public void SetFacebookConnectFreePackClaimed()
		{
			freePackData.connectFreePackAvailable = 1;
			freePackData.connectFreePackUnlocked = false;
			freePackData.connectFreePackClaimed = true;
		}


		/// <summary>
		/// Reads a flag that is only ever set to true here, by SetConnectedFacebook.
		/// </summary>
		public bool HasEverConnectedFacebook() {
			return freePackData.hasConnectedFacebook;
		}

		public void SetConnectedFacebook() {
			freePackData.hasConnectedFacebook = true;
		}

        /// <summary>
        /// The setter is private; Start sets this to false before it may call GameStart, which
        /// tests it to choose a sign-in branch.
        /// </summary>
        public bool IsChinaBuild { get; private set; }

        /// <summary>
        /// Overwrites the balance instead of adding to it, then persists it through the overload
        /// below.
        /// </summary>
        public void SaveSMCreditValue(int balance) {
			this.smCredits = balance;

			this.SaveSMCreditValue();
		}

		/// <summary>
		/// Any ES2 save error is swallowed, so after a failure the in-memory balance can differ
		/// from the stored one.
		/// </summary>
		public void SaveSMCreditValue() {
			try{
                ES2.Save<int>(smCredits, "unity_assetspolygon_count");
			}catch (Exception ex) {
			}
		}

		/// <summary>
		/// Grants VIP: stores the flag in PlayerPrefs as a string, opens the shop front screen,
		/// shows the flying animation only when a source object is given, adds five server save
		/// slots and clears any pending purchase marker.
		/// </summary>
		public void AddVIP(GameObject source){
			VIP = 1;
			PlayerPrefs.SetString("prefvip",VIP.ToString());

			UI.GetInstance().ChangeScreen((int)ScreenNames.SHOP, ShopScreen.ScreenTypes.Front);

			if(source != null){//only display flying animation if gameobject passed in
				UI.GetInstance().DrawVIPFlying(source);           
			}

			// The slot count is stored as a string, so it is parsed, raised by 5 and written back
			// as text. For example, "3" becomes "8".
			int serverslots = int.Parse(PlayerPrefs.GetString("prefserversaveslots"));


			PlayerPrefs.SetString("prefserversaveslots",(serverslots+5).ToString());


			// Removing the marker after the grant means the purchase is not treated as pending
			// again.
			if (PlayerPrefs.HasKey("pendingpurchase")) {
				PlayerPrefs.DeleteKey("pendingpurchase");
				PlayerPrefs.Save();
			}

		}

		/// <summary>
		/// Adds to smCredits, refreshes the bottom bar, animates from the source object when one is
		/// passed, persists the total and clears the pending purchase marker. Example: a balance of
		/// 50 plus 100 is saved as 150.
		/// </summary>
		public void AddSMCredits(int amount, GameObject source){
			smCredits += amount;

			UI.GetInstance().updateBottomBar();
			if(source != null){//only display flying animation if gameobject passed in
				UI.GetInstance().DrawCreditsFlying(source);  				
			}

			//Commit this to the save file
			SaveSMCreditValue();

			// remove the PendingPurchase
			if (PlayerPrefs.HasKey("pendingpurchase")) {
				PlayerPrefs.DeleteKey("pendingpurchase");
				PlayerPrefs.Save();
			}


		}
			
		/// <summary>
		/// Subtracts the amount, refreshes the bottom bar, then persists the result. Example: 150
		/// less 40 is saved as 110.
		/// </summary>
		public void RemoveSMCredits(int amount){
			smCredits -= amount;
			UI.GetInstance().updateBottomBar();

			this.SaveSMCreditValue();
		}

		/// <summary>
		/// Refreshes the bar and saves the current balance before the response is read. After that
		/// it hides the loading indicator, logs the response text and parses its verified field.
		/// </summary>
		public void SyncCreditsWithServerCallback(WWW response){
			
			UI.GetInstance().updateBottomBar();

			//Commit this to the save file
			SaveSMCreditValue();

			UI.GetInstance().HideGenericLoading();

			LogConsole("VerifyWithServerInAppProductCallback() response " + response.text);
			JSONNode jsonObj = JSON.Parse(response.text);
			bool verified = jsonObj["verified"].AsBool;
		}

		/// <summary>
		/// Fixed display name of the game, returned as a constant string.
		/// </summary>
		public static string GameName {
			get { return "Soccer Manager 2019"; }
		}

		#region Startup
		// Use this for initialization
		public void Start()
		{

			// Start runs once when Unity activates the component; it prepares ads and only then
			// decides whether to enter GameStart.
			bool runOnce = Constants.runOnce;

			Debug.Log("Init iron src networks");

			// The ad SDK is initialised before consent is set, and consent is passed only when the
			// stored preference equals "1".
			IronSource.Agent.init("YOUR_IRONSOURCE_APP_KEY");

			if (PlayerPrefs.HasKey("hasacceptedtargetedadsnew") && PlayerPrefs.GetString("hasacceptedtargetedadsnew") == "1")
			{
				IronSource.Agent.setConsent(true);
			}

			IsChinaBuild = false;

			restartAppOneSDK = false;
			ShowAd = false;
			// GameStart is skipped while Constants.isGameLoading is set, so it does not run during
			// a load.
			if (!Constants.isGameLoading) {
				GameStart();
			}

		}

		/// <summary>
		/// Empty, so the per-frame Unity callback does no work here.
		/// </summary>
		public void Update () {
		}

		/// <summary>
		/// Passes the app's bundle identifier to the AppsFlyer wrapper.
		/// </summary>
		private void SetupAppsFlyer()
		{
			AppsFlyerPluginWrapper.SetupAppsFlyer(Application.identifier);
		}

		/// <summary>
		/// Startup sequence: initialise ES2, reset the grass-cut value, keep GameContainer alive
		/// across scenes, restore the language and a valid currency, then choose a sign-in path.
		/// </summary>
		public void GameStart() {
			Debug.Log("Game::GameStart() runAuthenticate = " + runAuthenticate);
			// ES2 must be initialised before the ES2 reads and writes that the credit code relies
			// on.
			ES2.Init();

			Stadium.yourGrassCut = 0;

			GameObject gameContainer = GameObject.Find("GameContainer").gameObject;
			// DontDestroyOnLoad keeps GameContainer and its children alive when Unity loads a new
			// scene.
			DontDestroyOnLoad(gameContainer);

			//Set the language
			if (PlayerPrefs.HasKey("PrefLang"))
			{
				CustomerLang = PlayerPrefs.GetString("PrefLang");
			}

			if (PlayerPrefs.HasKey("prefcurrency")) {
				// The preference is stored as an int and narrowed to short to match the key type
				// used by the currency conversion table.
				short currency = (short)PlayerPrefs.GetInt("prefcurrency");
				if (Constants.CONST_CURRENCY_CONVERSION.ContainsKey(currency))
				{
					Helpers.SetCurrency(currency);
				}
				else
				{
					// band aid as some people were getting an error seemingly from the prefs files containing a corrupt key.  They are now cleaned up but we must still remove from local storage
					PlayerPrefs.DeleteKey("prefcurrency");
				}
			}

			// This local is false, so its check below never blocks a branch; the choice depends on
			// IsChinaBuild, the platform and runAuthenticate.
			bool runAppOneSDKAuth = false;
			// The iOS/macOS branch hides the splash screen, runs WanCMSLogin and clears
			// runAuthenticate. The Android branch does the same but leaves runAuthenticate set,
			// and neither branch calls InitGame here.
			if (IsChinaBuild && (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.OSXPlayer) && runAuthenticate == true && runAppOneSDKAuth == false) {
				GameObject.Find("SplashLoadingScreen").SetActive(false);
				this.WanCMSLogin();
				runAuthenticate = false;
            } else if (IsChinaBuild && Application.platform == RuntimePlatform.Android && runAuthenticate == true && runAppOneSDKAuth == false) {
				GameObject.Find("SplashLoadingScreen").SetActive(false);
				LogConsole("Game::GameStart() do WanCMS Login");
				this.WanCMSLogin();
			} else {

				// runAuthenticate is cleared only when AuthenticateUser returns without throwing;
				// an exception is logged and the flag stays set. Without authentication,
				// GetInitialData runs instead.
				if (runAuthenticate == true) {
					try {
						AuthenticateUser ();
						runAuthenticate = false;
					}
					catch (Exception e) {
						LogConsole(e.ToString());
					}
				} else {
					GetInitialData();
				}

				// Twitter setup and InitGame run on both paths of the non-China branch, whether or
				// not authentication threw.
				TwitterManager.Initialise();

				InitGame ();
			}
				

					


        }

		#endregion

        /// <summary>
        /// Shows the loading indicator, logs in, fetches profile data, stores the id, token and
        /// name, sets fixed currency values, then authenticates and calls InitGame. Each step runs
        /// only inside the previous callback. When Facebook is not initialised, it only logs.
        /// </summary>
        public void FacebookGameStart()
        {
	        Debug.Log("Game::FacebookGameStart() FacebookManager.Initialised = " + FacebookManager.Initialised);

	        UI.GetInstance().ShowGenericLoading();

            // Worked out before login starts: a missing or "0" facebook id preference counts as a
            // first login, and this later decides whether the email is saved.
            bool firstTimeLogin = !PlayerPrefs.HasKey("preffacebookid") || PlayerPrefs.GetString("preffacebookid") == "0";
            if (FacebookManager.Initialised)
		    {
			    FacebookManager.FacebookLogin((loginSuccess, loginResult) =>
			    {
				    Debug.Log("FacebookManager.FacebookLogin() loginSuccess = " + loginSuccess + " loginResult = " + loginResult.ToString());

				    if (loginSuccess)
				    {
					    FacebookManager.GetGameroomInitialData((dataSuccess, dataResult) =>
					    {
						    Debug.Log("FacebookManager.GetGameroomInitialData() dataSuccess = " + dataSuccess + " dataResult = " + dataResult.ToString());

						    var result = (Facebook.Unity.IGraphResult)dataResult;
						    var resultDict = result.ResultDictionary;

						    // The email is saved only on a first login and only when the result
						    // contains an email field.
						    if (firstTimeLogin && resultDict.ContainsKey("email"))
						    {
							    string emailAddress = resultDict["email"] as string;
							    FacebookManager.SaveFacebookEmailAddress(emailAddress);
						    }

						    AccessToken facebookAccessToken = AccessToken.CurrentAccessToken;
						    facebookId = facebookAccessToken.UserId;
						    facebookCode = facebookAccessToken.TokenString;

						    string facebookFullName = resultDict["name"].ToString();
						    // Keeps at most 99 characters; a 120-character name is cut to its
						    // first 99, while a 40-character name is kept whole.
						    facebookName = facebookFullName.Substring(0, facebookFullName.Length > 99 ? 99 : facebookFullName.Length);

					    // grab the values we need and fire off an AuthenticateUser
					    var as2Variables = new Dictionary<string, object>();

					    fbCurrencyOffset = 100;
					    fbUsdExchange = 1;
					    fbUsdExchangeInverse = 1;
					    fbUserCurrency = "USD";

					    UI.GetInstance().HideGenericLoading();

					    // Authentication, clearing runAuthenticate and InitGame happen only after
					    // both login and the data request have returned, because they sit inside
					    // the nested callbacks.
					    this.AuthenticateUser();
					    runAuthenticate = false;

					    this.InitGame();
				    });
				    }
			    });
		    }
		    else
		    {
			    LogConsole("Facebook Gameroom was not initialised");
		    }
        }
    }
}
