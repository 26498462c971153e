using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections;
using System.Collections.Generic;
using SimpleJSON;
using System;
using System.Text.RegularExpressions;
using System.Linq;
using System.Runtime.CompilerServices;
using Facebook.Unity;
using Gif2Textures;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using MiniJSON;
using Stores;
using CielaSpike;
#if UNITY_IOS
using UnityEngine.iOS;
using UnityEngine.Purchasing;
#endif

namespace cyberio
{
	public partial class Game : MonoBehaviour
	{

		private void LoginResult(string result) {
			LogConsole("LoginResult received");
			loginResultString = result;

			Boolean doSwitchAccountNow = false;
			SFJSONObject jsonObject = new SFJSONObject(result);
			string loginResult = (string)jsonObject.get("result");
			SFJSONObject userInfo = (SFJSONObject)jsonObject.get("userinfo");

			if (userInfo != null) {

				string channelUserId = (string)userInfo.get("channeluserid");

				if (sfUser != null &&
					sfUser.getChannelUserId() != channelUserId &&
					isBackupAfterSwitchAccount == false && UI.GetInstance().g_currentscreen != 0)
				{
					doSwitchAccountNow = true;
				}
			}
				
			if ("1" == loginResult && doSwitchAccountNow == true) {
				isBackupAfterSwitchAccount = true;
			} else {
				LoginResultAction();
			}
		}


		public void LoginResultAction() {
		}

		public void testAccountSwitch() {
			runAuthenticate = true;
			Constants.runOnce = true;
			LogConsole("resetGeneratedMenu has been set to true - restart app");
			restartAppOneSDK = true;
			ReturningFromMatchday = false;
			ui = UI.GetInstance();
			ui.executeOnMainThread.Enqueue(() =>
			{
				this.ResetOnesSDKApp();
			});

				if (SceneManager.GetActiveScene().name == "Match") {
				ui.executeOnMainThread.Dequeue().Invoke();

				}
		}

		public void ResetOnesSDKApp() {
			if (sfUser != null)
			{
				LogConsole("Game::ResetOnesSDKApp channelid= "+sfUser.getChannelId()+" userid= "+sfUser.getChannelUserId());
			}
			LogConsole("not during match, just restart");
			restartAppOneSDK = false;
			RestartApp ();
		}
		private IEnumerator ChangeScene (string sceneName){
			AsyncOperation async = SceneManager.LoadSceneAsync (sceneName);
#pragma warning disable CS0618 // Type or member is obsolete
			async.allowSceneActivation = false;
#pragma warning restore CS0618 // Type or member is obsolete
			while (async.progress<0.9f){
				yield return null;
			}
#pragma warning disable CS0618 // Type or member is obsolete
			async.allowSceneActivation = true;
#pragma warning restore CS0618 // Type or member is obsolete
		}
		public void RestartApp() {
			if (SceneManager.GetActiveScene().name == "SP_Generated_Scene") {
				LogConsole ("###GameManager.RestartApp()");
				Destroy(GameObject.Find("GameContainer"));
				SceneManager.LoadScene (1);
			}else{
				Destroy(GameObject.Find("GameContainer"));

				StartCoroutine(LoadBackToMainScene());
			}
		}

		private IEnumerator LoadBackToMainScene(){
			AsyncOperation async = SceneManager.LoadSceneAsync(1);
			yield return async;
			LogConsole("Loading complete");
		}

		public void WanCMSLogin() {
			print ("login through china sdk");
			UnityToAndroid ("showLogin");
		}

		public void SetWanCMSIosRole(string userId, string userName)
		{
			var command = new Dictionary<string, string>() {
				{ "messageType", "setRole" },
				{ "userId", userId },
				{ "userName", userName }
			};
			string json = Json.Serialize (command);
			SendMessageToIOS(json);
		}

		/// <summary>
		/// Receives login success message from Native iOS/Android
		/// </summary>
		/// <param name="jsonResponse"></param>
		public void WanCMSLogInSuccess (string jsonResponse) {
			var response = JSON.Parse (jsonResponse);

			string username = (string)response ["userName"];
			wanCMSLogintime = (string)response ["loginTime"];
			wanCMSLoginSign = (string)response ["sign"];

			PlayerPrefs.SetString ("prefusername", username);
			PlayerPrefs.SetString ("prefscid", username);


			print ("WanCMSLogInSuccess username:" + username);
			LogConsole ("Game::WanCMSLogInSuccess! username: " + username);
			runAuthenticate = false;
			AuthenticateUser ();
			InitGame ();
		}

		public void WanCMSLoginFail(string failResult) {
			LogConsole("WanCMS login failed: " + failResult);
			ModalController.Instance().CloseModal();
			GameStart();
		}

		public void tencentLoginSuccess(string jsonResponse) {
			LogConsole("tencentLoginSuccess called");
			var response = JSON.Parse (jsonResponse);

			tencentUserid = (string)response ["userid"];
			tencentUsername = (string)response ["username"];
			tencentToken = (string)response ["token"];
			string baiduChannelID = (string)response ["baiduChannelID"];

			PlayerPrefs.SetString ("prefscid", "tencent-" + tencentUserid);
			PlayerPrefs.SetString ("prefusername", tencentUsername);

			LogConsole ("tencentLoginSuccess username:" + tencentUsername);
			AuthenticateUser();
			InitGame();
		}

		private float GetShopPriceData(string id){
			LogConsole ("GetShopPriceData");
			int x = 0;
			switch (id) {
			case "cyberio_bundle_1": x = 0; break;
			case "cyberio_bundle_2": x = 1; break;
			case "cyberio_bundle_3": x = 2; break;
			case "cyberio_credits_1": x = 3; break;
			case "cyberio_credits_2": x = 4; break;
			case "cyberio_credits_3": x = 5; break;
			case "cyberio_credits_4": x = 6; break;
			case "cyberio_credits_5": x = 7; break;
			case "cyberio_credits_6": x = 8; break;
			case "cyberio_credits_1_0": x = 9; break;
			case "cyberio_bundle_4": x = 10; break;
			case "cyberio_vip": x = 11; break;
			case "cyberio_bundle_4_0": x = 12; break;
			case "cyberio_bundle_3_0": x = 13; break;
			case "cyberio_bundle_1_0": x = 14; break;
			case "cyberio_bundle_2_0": x = 15; break;
			}
			LogConsole ("shop num: " + shopPricesData.prices.Count);
			return shopPricesData.prices[x];
		}

		private string GetShopItemName(string id){
			LogConsole ("GetShopItemName");
			string name = string.Empty;

			switch (id) {
			case "cyberio_bundle_1": name = "套餐1"; break;
			case "cyberio_bundle_2": name = "套餐2"; break;
			case "cyberio_bundle_3": name = "套餐3"; break;
			case "cyberio_bundle_4": name = "套餐4"; break;
			case "cyberio_credits_1": name = "足球经理点数1"; break;
			case "cyberio_credits_2": name = "足球经理点数2"; break;
			case "cyberio_credits_3": name = "足球经理点数3"; break;
			case "cyberio_credits_4": name = "足球经理点数4"; break;
			case "cyberio_credits_5": name = "足球经理点数5"; break;
			case "cyberio_credits_6": name = "足球经理点数6"; break;
			case "cyberio_vip": name = "Vip"; break;
			case "cyberio_bundle_4_0": name = "套餐4限时优惠"; break;
			case "cyberio_bundle_2_0": name = "套餐2限时优惠"; break;
			case "cyberio_bundle_3_0": name = "套餐3限时优惠"; break;
			case "cyberio_bundle_1_0": name = "套餐1限时优惠"; break;
			case "cyberio_credits_1_0": name = "足球经理点数1"; break;
			}
			LogConsole ("shop num: " + shopPricesData.prices.Count+", name = "+name);
			return name;
		}

		public void WanCMSPaymentInitAndroid(string code){
			LogConsole ("WanCMSPaymentInitAndroid");
			int price = (int)Math.Round(GetShopPriceData (code));
			string customerId = PlayerPrefs.GetString (Constants.PREFS_SERVER_CID);
			string productName = GetShopItemName (code);


			var command = new Dictionary<string, string>() {
				{ "roleID", "test" },
				{ "productName", productName },
				{ "productCode", code },
				{ "productDesc", "test" },
				{ "customerID", customerId },
				{ "price", price.ToString() },
				{ "serverID", "test" },
				{ "callbackMessage", customerId + "-" + code + "-android" }
			};
			string json = Json.Serialize (command);
			LogConsole ("WanCMSPaymentInit Unity Android side, sending " + json);
			UnityToAndroid ("showPayment",json);

		}

		public void WanCMSPaymentInit(string name){
			print ("WanCMSPaymentInit");

			if (shopPricesData != null){
				int price = (int)Math.Round(GetShopPriceData (name));
				string customerId = PlayerPrefs.GetString (Constants.PREFS_SERVER_CID);
				var command = new Dictionary<string, string>() {
					{ "messageType", "payment" },
					{ "productName", name },
					{ "productDesc", "test" },
					{ "customerId", customerId },
					{ "price", price.ToString() }
				};

				string json = Json.Serialize (command);

				LogConsole ("WanCMSPaymentInit Unity side, sending " + json);
			}else{
				LogConsole ("shopPricesData not available for id: "+name);
			}
		}

		public void WanCMSPaymentSuccess(string result) {
			print ("WanCMSPaymentSuccess " + result);
			var response = JSON.Parse (result);


			string message = (string)response ["message"];
			string productName = (string)response ["productName"];

			LogConsole ("WanCMSPaymentSuccess productName = "+productName);

			Shop.GivePurchasedProduct (productName, false, true);

		}

		public void WanCMSPaymentFail(string result) {
			LogConsole("WanCMSPaymentFail "+result);

		}

		public void SendMessageToIOS(string json){
		}

		/// <summary>
		/// Connects the client to Google Play Games and signs the player in,
		/// then starts the backend sync.
		/// </summary>

		private void ActivatePlayGamesPlatformForAndroid()
		{
#if UNITY_IOS
#else
			print("****** In " + System.Reflection.MethodBase.GetCurrentMethod().Name + "()");
			try {

				
				PlayGamesClientConfiguration config = new
					PlayGamesClientConfiguration.Builder()
					.AddOauthScope("profile")
					.Build();

				PlayGamesPlatform.InitializeInstance(config);

				PlayGamesPlatform.DebugLogEnabled = true;
				PlayGamesPlatform.Activate();

				print("****** " + System.Reflection.MethodBase.GetCurrentMethod().Name + "() - PlayerPrefs.HasKey(Constants.PREFS_SERVER_CID) : " + PlayerPrefs.HasKey(Constants.PREFS_SERVER_CID));
				if (PlayerPrefs.HasKey(Constants.PREFS_SERVER_CID)) {
					print("****** " + System.Reflection.MethodBase.GetCurrentMethod().Name + "() - PlayerPrefs CID: " + PlayerPrefs.GetString(Constants.PREFS_SERVER_CID));
				}

				print("****** " + System.Reflection.MethodBase.GetCurrentMethod().Name + "() - PlayGamesPlatform.Instance.localUser.authenticated : " + PlayGamesPlatform.Instance.localUser.authenticated);
				if (PlayGamesPlatform.Instance.localUser.authenticated == false || googleServerAuthCode == null || googleServerAuthCode == "") {
					print("****** " + System.Reflection.MethodBase.GetCurrentMethod().Name + "() authenticated = false");
					Social.localUser.Authenticate((bool success, string reason) =>
						{
							if (success)
							{
								// If sign-in succeeded, pass along the user's ID and display name.
								string userId = ((PlayGamesLocalUser)Social.localUser).id;
								string userName = ((PlayGamesLocalUser)Social.localUser).userName;

								PlayerPrefs.SetString("prefscid", userId);
								PlayerPrefs.SetString("prefusername", userName);

								print("### Logged In, user's ID is " + userId);
								print("### Local user's username is " + userName);

								// Get the auth code for the server, separately
								googleServerAuthCode = PlayGamesPlatform.Instance.GetServerAuthCode();
								print("### Server auth code received: " + !string.IsNullOrEmpty(googleServerAuthCode));

								if (googleServerAuthCode == null || googleServerAuthCode == "") {
									if (PlayerPrefs.HasKey ("prefgoogleserverauthcode")) {
										googleServerAuthCode = PlayerPrefs.GetString ("prefgoogleserverauthcode");
										print("### googleServerAuthCode restored from player prefs");
									} else {
										googleServerAuthCode = "alskdfaksldjlk";
									}
								} else {
									PlayerPrefs.SetString ("prefgoogleserverauthcode", googleServerAuthCode);
									PlayerPrefs.Save ();
								}

								StartBackendSync ();

							}
							else
							{
								if (PlayerPrefs.HasKey ("prefgoogleserverauthcode")) {
									googleServerAuthCode = PlayerPrefs.GetString ("prefgoogleserverauthcode");
								}
								print("### Failed to login - " + reason);
								StartBackendSync ();

							}

						});

				}else{
					print("###" + System.Reflection.MethodBase.GetCurrentMethod().Name + "() authenticated = true");
					StartBackendSync ();
				}
			}catch(Exception e){
				print ("In play games exception");
				LogConsole(e.ToString());
			}
			#endif
		}


		public void GetNamePackList() {
			LogConsole ("###GameManager.GetNamePackList()");
			AjaxRequest ajaxreq = (AjaxRequest)gameObject.AddComponent<AjaxRequest>();
			Dictionary<string, string> reqdata = new Dictionary<string, string>();
			reqdata.Add ("action", "getnamepacks");
			ajaxreq.Post(reqdata, new AjaxRequestWWWCallback(GetNamePackListCallback));
		}
		public void GetNamePackListCallback(WWW response) {
			LogConsole ("###GameManager.GetNamePackListCallback()");
			string responseText = response.text;
			if (responseText != null && responseText.Length > 0)
			{
				var responseResult = (JSONNode)JSON.Parse(responseText);

				GameObject dataPackModal = null;
				dataPackModal = GameObject.Find("DataPackModal");
				if (dataPackModal != null)
				{
					dataPackModal.transform.Find("BottomPanel/PleaseWaitText").gameObject.SetActive(false);
					try {
						GameObject RowClone = dataPackModal.transform.Find("BottomPanel/ScrollView/Content/Btn").gameObject;
						GameObject content = dataPackModal.transform.Find("BottomPanel/ScrollView/Content").gameObject;
						GameObject NoDataPack = dataPackModal.transform.Find("BottomPanel/NoDataPack").gameObject;
						GameObject RandomPack = dataPackModal.transform.Find("BottomPanel/RandomPack").gameObject;
						GameObject PleaseWaitText = dataPackModal.transform.Find("BottomPanel/PleaseWaitText").gameObject;
						int childCount = content.transform.childCount;
						for (int childCounter = 1; childCounter < childCount; childCounter++) {
							GameObject template = content.transform.GetChild(childCounter).gameObject;
							GameObject.Destroy(template);
						}
						foreach (var namepacks in responseResult["namepacks"].Childs)
						{
							int dataPackID = int.Parse(namepacks[0]);
							string dataPackName = namepacks[1];
							string dataPackRating = namepacks[2];

							GameObject clone = Instantiate(RowClone);

							clone.transform.SetParent(content.transform);
							clone.transform.localScale = RowClone.transform.localScale;
							clone.transform.localPosition = RowClone.transform.localPosition;

							clone.SetActive(true);
							clone.name = namepacks[0];

							clone.GetComponent<Button>().onClick.AddListener(() => StartCoroutine(showDataPackLoadingCoroutine(PleaseWaitText, dataPackID, dataPackName)));
							StartCoroutine(drawDataPacks(clone, dataPackID,dataPackName,dataPackRating));
						}

						NoDataPack.SetActive(true);
						NoDataPack.transform.Find("Text").GetComponent<Text>().text = Translation.GetText("no-data-pack");
						NoDataPack.GetComponent<Button>().onClick.AddListener(() => StartCoroutine(showDataPackLoadingCoroutine(PleaseWaitText, 18, Translation.GetText("no-data-pack"))));

						RandomPack.SetActive(true);
						RandomPack.transform.Find("Text").GetComponent<Text>().text = Translation.GetText("default");
						RandomPack.GetComponent<Button>().onClick.AddListener(() => StartCoroutine(showDataPackLoadingCoroutine(PleaseWaitText, 11, Translation.GetText("default"))));

					} catch (Exception) {
						dataPackModal.transform.Find("BottomPanel/PleaseWaitText").GetComponent<Text>().text = Translation.GetText("dialog-error");
						dataPackModal.transform.Find("BottomPanel/PleaseWaitText").gameObject.SetActive(true);
					}
				}
			}
		}

		private IEnumerator drawDataPacks(GameObject RowClone, int dataPackID, string dataPackName, string dataPackRating) {

			RowClone.transform.Find("Text").GetComponent<Text>().text = dataPackName;
			Image starOn = RowClone.transform.Find("Star3").GetComponent<Image>();
			Image starHalf = RowClone.transform.Find("Star4").GetComponent<Image>();
			Image starOff = RowClone.transform.Find("Star5").GetComponent<Image>();

			double rating = double.Parse(dataPackRating)*2;

			double numStars = Math.Round(rating) / 2;

			for (int i = 1; i < 6;i ++) {
				if (numStars >= 1) {
					RowClone.transform.Find ("Star" + i).GetComponent<Image> ().sprite = starOn.sprite;
				} else if (numStars >= 0.5) {
					RowClone.transform.Find ("Star" + i).GetComponent<Image> ().sprite = starHalf.sprite;
				} else {
					RowClone.transform.Find ("Star" + i).GetComponent<Image> ().sprite = starOff.sprite;
				}
				numStars--;
			}

			RectTransform rect = RowClone.transform.parent.GetComponent<RectTransform>();
			rect.anchoredPosition = new Vector2(rect.anchoredPosition.x, 0);
			yield return new WaitForEndOfFrame();
		}

		private IEnumerator showDataPackLoadingCoroutine(GameObject TextObject, int packID, string packName) {
			TextObject.SetActive (true);
			TextObject.GetComponent<Text> ().text = Translation.GetText ("loading-please-wait");
			yield return new WaitForEndOfFrame();
			instance.ChangeNamePack (packID, packName);
		}

		public void GetInitialData() {
			LogConsole ("###GameManager.GetInitialData()");
			AjaxRequest ajaxreq = (AjaxRequest)gameObject.AddComponent<AjaxRequest>();
			Dictionary<string, string> reqdata = new Dictionary<string, string>();
			reqdata.Add ("action", "spdata");
			ajaxreq.Post(reqdata, new AjaxRequestWWWCallback(StartBackendSyncCallback));
		}


		public void Awake() {
			if (!Constants.isGameLoading) {
				if(ManagedClub == null)
					LogConsole("Game::Awake() - managed club NULL");
				else
					LogConsole("Game::Awake() - managed club length: "+ManagedClub.Length);
				if (instance == null)
					instance = this;
				else if (instance != this)
					Destroy(gameObject);
				
				if(ui != null){
				}
			}
		}



		/****************
		 * public static Game GetInstance()
		 *
		 * Returns the game instance. There should only ever be one
		 * instance of the game. This is a singleton method.
		 */
		public static Game GetInstance() {
			if (instance != null) {
				return instance;
			}
			else {
				LogConsole("There is no Game instance object");
				return new Game();
			}
		}

		public IEnumerator Init(short managedClubDataID)
		{
			return this.Init (managedClubDataID, -1, false);
		}

		public IEnumerator Init(short managedClubDataId, int seed, bool gameLoading)
		{
			yield return Ninja.JumpToUnity;
			UI.SetLoadingScreenStatus(Translation.GetText("loading-fixture-data"), 0.2f);
			yield return Ninja.JumpBack;

				g_startClubID = managedClubDataId;
				ManagedCountry = Club.GetAssociationID (managedClubDataId);
				if (seed != -1) {
					Seed = seed;
				} else {
					System.Random random = new System.Random ();
					Seed = random.Next (1000);
				}

				Random.SetSeed (Seed);

				FormationData.MakeGridPos ();

				List<int> invalidContinentalCompIDs = new List<int> ();
			//Make sure we only have Continental competitions in memory for the countries selected for this save
				foreach (int continentalCompetitionId in g_continentalCompetitions.Keys) {
					ContinentalComp continentalcomp = g_continentalCompetitions [continentalCompetitionId];

					bool isValid = true;


					foreach (ContinentalCompAssocInfo assocInfo in continentalcomp.associations) {
						if (ChosenCountries.Contains (assocInfo.associd)) {
							isValid = false;
							break;
						}
					}

					if (isValid) {
						LogConsole ("Game::Init() - continental comp ID [" + continentalcomp.competitionid + "] does not involve any of the chosen associations, removing from the game...");
						invalidContinentalCompIDs.Add (continentalCompetitionId);
					}
				}

				foreach (int invalidCompID in invalidContinentalCompIDs) {
					g_continentalCompetitions.Remove (invalidCompID);
				}


				int leagueAssoc = 0;
				int leagueDivision = 0;
				int leagueCountry = 0;

				foreach (int leagueDataID in g_LeagueData.Keys) {
					LeagueData leagueData = g_LeagueData [leagueDataID];

					int numClubs = leagueData.ClubIDs.Count;
					for (int clubCount = 0; clubCount < numClubs; clubCount++) {
						if (leagueData.ClubIDs [clubCount] == managedClubDataId) {
							leagueAssoc = leagueData.AssociationID;
							leagueDivision = leagueData.Division;
							break;
						}
					}
				}
				leagueCountry = leagueAssoc;
				LogConsole ("Club Data ID " + managedClubDataId + " is in division " + leagueDivision + " in " + leagueCountry);

				SetStartDate (Club.GetLeagueDataId (managedClubDataId));
				jobApplicationManager = new JobApplicationManager (StartDate);

				timeLocked = false;

				int existingManagerId = Club.GetManagerID (managedClubDataId);

				g_ManagerData [0].ClubID = managedClubDataId;


				yield return Ninja.JumpToUnity;
				UI.SetLoadingScreenStatus(Translation.GetText("loading-fixture-data"), 0.4f);

				foreach (int associationId in instance.ChosenCountries) {
					Helpers.CreateAndInitAssociation (associationId);
				}



			UI.SetLoadingScreenStatus(Translation.GetText("loading-squad-data"), 0.6f);


				Player.GenerateAllPlayersPotential ();
				Player.RefreshPlayerCachedRatings ();
				Player.InitPlayerProfiles ();


				Scouting.Init ();


				ClubPlayer.RefreshRatings ();


				LogConsole ("creating MANAGEDCLUB");
				this.ManagedClub = new ManagedClub[1];
				this.ManagedClub [g_currUser] = new ManagedClub ();

				cyberio.ManagedClub.Init (this.ManagedClub [g_currUser], managedClubDataId, null, null, false);

				LogConsole ("Manager Name = " + ManagerData.GetName(0));

				Player.RefreshPlayerHappiness ();
				UI.SetLoadingScreenStatus(Translation.GetText("loading-league"), 0.75f);
			yield return Ninja.JumpBack;

			yield return Ninja.JumpToUnity;
				Transfers.SetupPreGameLoans ();

				Player.GeneratePlayerContracts ();
				Transfers.Process ();

				UI.SetLoadingScreenStatus(Translation.GetText("loading-transfer-data"), 0.85f);
				Transfers.SendTransferWindowInfoMessages (leagueCountry);
				Transfers.SendPlayerRetirementWarningMessages ();
				g_StadiumPieces = Stadium.SetupStadium (-1, true);
			yield return Ninja.JumpBack;

			if(gameLoading == false)
				Staff.GenerateStaff();

				string latestSeasonID = Association.GetAllSeasonIDsForDate (leagueCountry, StartDate).Last ();

			yield return Ninja.JumpToUnity;
			UI.SetLoadingScreenStatus(Translation.GetText("loading-please-wait"), 0.9f);
				Season.processNewSeasonManagedClub (latestSeasonID, instance.g_season, leagueCountry, StartDate);
			yield return Ninja.JumpBack;

			if(existingManagerId != -1 && gameLoading == false)
				MoveManager (existingManagerId, 0);

			yield return Ninja.JumpToUnity;
			UI.SetLoadingScreenStatus(Translation.GetText("loading-please-wait"), 0.95f);
			yield return Ninja.JumpBack;
			Helpers.calculateTableEntries ();

			g_playerDataIDLookup = null;
			g_ClubDataIDLookup = null;

			instance.ManagedProfile = new ManagerProfile(managedClubDataId, "Mr. Manager");

			instance.ManagedProfile.clubID = managedClubDataId;
			instance.ManagedProfile.managerName = "Mr. Manager";
			instance.ManagedProfile.CareerHistory.Add (managedClubDataId, new CareerEntry (managedClubDataId, instance.CurrentDate, instance.g_season.SeasonID));
			instance.AddTrophies ();

			yield return Ninja.JumpToUnity;

			GetInitialData ();

			g_clubRating = Helpers.getClubPlayersRating (managedClubDataId);


				tutorial = UI.GetInstance().getTutorialObject();

				Save.SaveData (Save.currentSlot, true);

				string custID = PlayerPrefs.GetString(Constants.PREFS_SERVER_CID);
				PlayerPrefs.SetInt ("Slot_" + custID + "_"+ Save.currentSlot , (int)(DateTime.Now.Subtract (new DateTime (1970, 1, 1))).TotalSeconds);

				NumGamesPlayedThisSave = 0;
				NumSeasonsPlayedThisSave = 0;
				NumTimesPromotedThisSave = 0;
				NumTimesRelegatedThisSave = 0;
				NumLeaguesWonThisSave = 0;
				NumCupsWonThisSave = 0;

				Dictionary<string,string> extraData = new Dictionary<string,string>();
				extraData.Add("ClubName",Club.GetName (managedClubDataId));
				extraData.Add("LeagueName",LeagueData.GetName(Club.GetLeagueDataId(managedClubDataId)));
				TrackCustomEvent(0,0,"NewGame",extraData);



		yield return Ninja.JumpBack;
		}

		public void TakeJobOffer(short managedClubDataId, short oldClubID) {

		ModalController.Instance().CloseAllModals();
		Messages.DeleteAllMessages();
		g_scheduledMessages.Clear();
		ModalController.Instance().msgReadCount = 0;

		List<int> clubPlayerIDs = ClubPlayer.GetPlayers (managedClubDataId);
		for (int i = 0; i < clubPlayerIDs.Count; i++) {
			Transfers.removeUnprocessedTransferBids (clubPlayerIDs [i], 0);
			Transfers.RemoveFromTransferList (clubPlayerIDs [i]);
			Transfers.removePlayerFromLoanList (clubPlayerIDs [i]);
		}
		clubPlayerIDs.Clear();
		clubPlayerIDs = ClubPlayer.GetPlayers (this.ManagedClub[instance.g_currUser].ClubID);
		for (int i = 0; i < clubPlayerIDs.Count; i++) {
			Transfers.removeUnprocessedTransferBids (clubPlayerIDs [i], 0);
			Transfers.RemoveFromTransferList (clubPlayerIDs [i]);
			Transfers.removePlayerFromLoanList (clubPlayerIDs [i]);
		}

		instance.ManagedClub[instance.g_currUser].PlayerShortlist.Clear ();

		if (instance.g_matchday_flowpos == 12) {
			timeLocked = false;
		}

		ManagedCountry = Club.GetAssociationID (managedClubDataId);
		cyberio.ManagedClub.Init (this.ManagedClub[instance.g_currUser], managedClubDataId, null, null, true);
		Transfers.SendTransferWindowInfoMessages (ManagedCountry);

			instance.ManagedProfile.ResetConfidenceAndExpectations ();

			instance.ManagedProfile.CareerHistory [oldClubID].EndDate = instance.CurrentDate;
			instance.ManagedProfile.CareerHistory.Add (managedClubDataId, new CareerEntry (managedClubDataId, instance.CurrentDate, instance.g_season.SeasonID));

		AddTrophies ();

		GameObject clubLogo = GameObject.Find("OverlayCanvas/TopBar/ClubLogo");
		GameObject teamName = GameObject.Find("OverlayCanvas/TopBar/TeamName");

		Club managedClubData = instance.g_ClubData[managedClubDataId];

		teamName.GetComponent<Text>().text = Club.GetName(managedClubDataId);
		string logoFilename = instance.g_ClubData[managedClubDataId].LogoFilename;
		StartCoroutine (instance.LoadImage (Helpers.GetClubImageUrl (logoFilename), logoFilename, clubLogo.transform.Find("ClubLogo-Img").GetComponent<Image>(), instance.cachedClubImages, "SM2019_club_image_cache", "https://clubimages.example/images/logos/clubs/"));



		//reset facilities on takeJob
			Facilities.ResetFacilities();

		//reset youth academy
			YouthAcademy.ClearYouthPlayersList ();


		//reset scouting on takeJob
			Scouting.ResetScouts (true);

		//setup new training
			Training.ResetTraining ();

		//setup stadium
			Stadium.SetupStadium (-1, true);

		UI.GetInstance().g_currentscreen = 4;
		UI.GetInstance().UpdateTopBar();
		UI.GetInstance().updateBottomBar();
		UI.GetInstance().SetupNavBar();
		UI.GetInstance().ChangeScreen(4, false);
        UI.GetInstance().HideSelectedSubMenu();

		this.ManagedClub[g_currUser].sacked = false;

		cyberio.ManagedClub.NewBudgets (this.ManagedClub[instance.g_currUser], true);

		if (UI.GetInstance().shopScreen != null)
			UI.GetInstance().shopScreen.InitShopScreen();

		Save.SaveData(Save.currentSlot, true);

		}

    

}
}
