/*
 * Fills the team-of-the-season and team-of-the-month modals by placing each chosen player on a
 * shirt slot of the pitch. It also builds the app-update prompt and the limited-time bundle offer,
 * and records a bought offer with the server. The month view rebuilds itself in place when the
 * back or forward arrow is pressed, reusing the modal already on screen. Desktop and mobile use
 * different prefabs and, for the month view, different scene paths. The offer modal keeps its
 * object and registration date on controller fields, and the countdown update is called after they
 * are set.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;
using System.Text;

namespace cyberio
{
	public partial class ModalController : MonoBehaviour
	{
		/// <summary>
		/// Desktop loads the prefab straight from Resources, while other platforms go through the
		/// asset-bundle-or-resources loader. The modal is then filled with one slot per player. The
		/// goalkeeper takes pitch child 0, defenders start at 1, midfielders at 5 and forwards at
		/// 9, and each player in a group moves to the next child. For example, four defenders fill
		/// children 1 to 4. A key other than the four known ones keeps counting on from the
		/// previous slot.
		/// </summary>
		public void showTeamOfTheSeason (BestTeamDictionary team)
		{
			GameObject modalPrefab = null;
			if (Game.isDesktop) {
				modalPrefab = Resources.Load<GameObject> ("Modals/TeamOfTheSeasonModal_Desktop");
			} else {
				modalPrefab = UI.GetInstance ().LoadScreenFromAssetBundleOrResources (ref modalPrefab, "TeamOfTheSeasonModal", "Modals");
			}
			
			GameObject modal = this.DisplayModal (modalPrefab, Translation.GetText ("string-msg-team-of-season-title"));

			// DisplayModal can hand back null, and nothing below can run without a modal.
			if (modal == null) {
				return;
			}

			GameObject pitch = modal.transform.Find ("BottomPanel/Pitch").gameObject;
			GameObject positionObj;

			GameObject parentModal = modal;
			GameObject closeBtn = modal.transform.Find ("TopPanel/CloseBtn").gameObject;

			// Looked up once, when the modal opens, and captured by the close listener. If the
			// league table screen is not in the scene, closing does nothing extra.
			GameObject statsView = GameObject.Find ("leagueTablesScreen/Headings/StatsViewsContent");

			// Close League Table stats
			closeBtn.GetComponent<Button>().onClick.AddListener(() => { 
				if (statsView != null) {
					statsView.SetActive(false);
				}
			});
			// A click on the modal background closes a modal only while a player profile card is
			// open.
			parentModal.GetComponent<Button>().onClick.AddListener(() => { 
				if (GameObject.Find("PlayerProfileModalCard(Clone)")){
					CloseModal();
				}
			});

			int positionInt = 0;
			foreach (string tmpPosition in team.List.Keys) {
				if (tmpPosition == "gk") {
					positionInt = 0;
				} else if (tmpPosition == "def") {
					positionInt = 1;
				} else if (tmpPosition == "mid") {
					positionInt = 5;
				} else if (tmpPosition == "forward") {
					positionInt = 9;
				}
				for (var i = 0; i < team.List [tmpPosition].Count (); i++) {
					int playerID = team.List [tmpPosition].List [i].playerID;
					Int16 clubID = team.List [tmpPosition].List [i].clubID;
					positionObj = pitch.transform.GetChild (positionInt).gameObject;
					// The shirt's own label is hidden so that the club logo loaded into the shirt
					// image is not covered.
					positionObj.transform.Find ("PlayerShirt/Text").gameObject.SetActive (false);
					string clubLogoFilename = Game.instance.g_ClubData [clubID].LogoFilename;
					StartCoroutine (Game.instance.LoadImage (Helpers.GetClubImageUrl (clubLogoFilename), clubLogoFilename, positionObj.transform.Find ("PlayerShirt").GetComponent<Image> (), Game.instance.cachedClubImages, "SM2019_club_image_cache", "https://images.example/images/logos/clubs/"));
					// Listeners are cleared before adding so that a slot filled again does not
					// open several profiles per click.
					positionObj.transform.Find ("PlayerShirt/Panel/Text").GetComponent<Button> ().onClick.RemoveAllListeners ();
					positionObj.transform.Find ("PlayerShirt/Panel/Text").GetComponent<Button> ().onClick.AddListener (() => {
						ShowPlayerProfileModal (playerID);
					});
					positionObj.transform.Find ("PlayerShirt").GetComponent<Button> ().onClick.RemoveAllListeners ();
					positionObj.transform.Find ("PlayerShirt").GetComponent<Button> ().onClick.AddListener (() => {
						ShowPlayerProfileModal (playerID);
					});
					positionObj.transform.Find ("PlayerShirt/Panel/PlayerRating").GetComponent<Image> ().color = new Color32 (255, 255, 255, 255);
					if (positionObj.transform.Find ("PlayerShirt/Panel/Text") != null) {
						positionObj.transform.Find ("PlayerShirt/Panel/Text").GetComponent<Text> ().text = Player.GetName (playerID, false);
					} 
					if (positionObj.transform.Find ("PlayerShirt/Panel/PlayerRating/Text") != null) {
						// The rating shows with one decimal, so 7.25 appears as 7.3 or 7.2
						// depending on how the value rounds.
						positionObj.transform.Find ("PlayerShirt/Panel/PlayerRating/Text").GetComponent<Text> ().text = team.List [tmpPosition].List [i].playerAvg.ToString ("f1");
					}
					positionInt++;
				}
			}
		}
		
		/// <summary>
		/// Looks the date up by its month number alone, so the year has no effect on the result. It
		/// is true only when that month has a stored team with at least one entry.
		/// </summary>
		public bool checkPrevToMAvailable(DateTime PreviousToMDate)
		{
			bool PrevToMAvailable = false;
			int month = PreviousToMDate.Month;
			if (Game.instance.g_TeamOfTheMonth.ContainsKey(month) && Game.instance.g_TeamOfTheMonth [month].List.Count > 0) {
				PrevToMAvailable = true;
			}
			return PrevToMAvailable;
		}
		
		/// <summary>
		/// Same test as the previous-month check, run against the date one step forward.
		/// </summary>
		public bool checkNextToMAvailable(DateTime nextToMDate)
		{
			bool NextToMAvailable = false;
			int month = nextToMDate.Month;
			if (Game.instance.g_TeamOfTheMonth.ContainsKey(month) && Game.instance.g_TeamOfTheMonth [month].List.Count > 0) {
				NextToMAvailable = true;
			}
			return NextToMAvailable;
		}
		
		/// <summary>
		/// Moving 28 days from the shown date gives the neighbouring months the arrows check. For
		/// example, 15 May gives 17 April and 12 June. When the modal already exists in the scene,
		/// it is reused instead of opened again. The title and arrow buttons are refreshed, and the
		/// pitch slots are filled again from the given team. Each arrow calls this method again
		/// with the stored team for its target month.
		/// </summary>
		public void showTeamOfTheMonth (BestTeamDictionary team, DateTime previousMonthDate)
		{
			DateTime PreviousToMDate = previousMonthDate.AddSeconds(-(28*24*3600));
			DateTime nextToMDate = previousMonthDate.AddSeconds(28*24*3600);
			
			string locale = Helpers.GetLocale();
			
			GameObject modal;
			// Set when an existing modal is reused. It stops the close and background listeners
			// from being added a second time on each arrow press.
			bool modalReused = false;
			
			if (Game.isDesktop) {
				if(GameObject.Find("OverlayCanvas/ModalPanel(Clone)/TeamoftheMonthModal_Desktop(Clone)") == null){
					GameObject modalPrefab = Resources.Load<GameObject> ("Modals/TeamOfTheMonthModal_Desktop");
					// The month name is formatted with the user's locale, so the title reads in
					// the user's language.
					modal = this.DisplayModal (modalPrefab, Translation.GetText ("string-msg-team-of-month-title") +" - "+ previousMonthDate.ToString("MMMM", CultureInfo.CreateSpecificCulture(locale)) + " "+ previousMonthDate.ToString("yyyy", CultureInfo.CreateSpecificCulture(locale)));
				} else {
					modal = GameObject.Find("OverlayCanvas/ModalPanel(Clone)/TeamoftheMonthModal_Desktop(Clone)");
					modalReused = true;
				}
			} else {
				if(GameObject.Find("OverlayCanvas/ModalPanel(Clone)/TeamoftheMonthModal(Clone)") == null){
					GameObject modalPrefab = null;
					modalPrefab = UI.GetInstance ().LoadScreenFromAssetBundleOrResources (ref modalPrefab, "TeamOfTheMonthModal", "Modals");
					modal = this.DisplayModal (modalPrefab, Translation.GetText ("string-msg-team-of-month-title") +" - "+ previousMonthDate.ToString("MMMM", CultureInfo.CreateSpecificCulture(locale)) + " "+ previousMonthDate.ToString("yyyy", CultureInfo.CreateSpecificCulture(locale)));
				} else {
					modal = GameObject.Find("OverlayCanvas/ModalPanel(Clone)/TeamoftheMonthModal(Clone)");
					modalReused = true;
				}
			}
			
			// The top panel is found by scene path rather than under the modal. This is why the
			// reused and the new modal are handled the same way from here on.
			GameObject topPanel;
			if (Game.isDesktop) {
				topPanel = GameObject.Find ("TeamoftheMonthModal_Desktop(Clone)/TopPanel").gameObject;
			}
			else {
				topPanel = GameObject.Find ("TeamoftheMonthModal(Clone)/TopPanel").gameObject;
			}
			
			// The title is written here as well because a reused modal does not pass through
			// DisplayModal. Only the month name is given the locale culture; the year uses the
			// current culture.
			topPanel.transform.Find("Text").GetComponent<Text>().text = Translation.GetText ("string-msg-team-of-month-title") +" - "+ previousMonthDate.ToString("MMMM", CultureInfo.CreateSpecificCulture(locale)) + " "+ previousMonthDate.ToString("yyyy");

			if (modal == null) {
				return;
			}

			GameObject pitch = modal.transform.Find ("BottomPanel/Pitch").gameObject;
			GameObject positionObj;
			
			GameObject parentModal;
			if (Game.isDesktop) {
				parentModal = GameObject.Find ("TeamoftheMonthModal_Desktop(Clone)");
			} else {
				parentModal = GameObject.Find ("TeamoftheMonthModal(Clone)");
			}
			
			GameObject closeBtn;
			if (Game.isDesktop) {
				closeBtn = GameObject.Find ("TeamoftheMonthModal_Desktop(Clone)/TopPanel/CloseBtn");
			} else {
				closeBtn = GameObject.Find ("TeamoftheMonthModal(Clone)/TopPanel/CloseBtn");
			}
			GameObject statsView = GameObject.Find ("leagueTablesScreen/Headings/StatsViewsContent");

			// The arrows are looked up by name under the top panel: BackBtn goes to the earlier
			// month and forwardBtn to the later one.
			Button prevBtn = topPanel.transform.Find ("BackBtn").GetComponent<Button> ();
			Button nextBtn = topPanel.transform.Find ("forwardBtn").GetComponent<Button> ();

			// When the earlier month has no team, the button is made non-interactive and its
			// existing listeners are left in place.
			if(checkPrevToMAvailable(PreviousToMDate)){
				prevBtn.interactable = true;
				// Clearing first keeps one navigation handler per arrow across repeated calls on
				// the same modal.
				prevBtn.onClick.RemoveAllListeners ();
				prevBtn.onClick.AddListener (() => {
					// The month is read from the captured date when the click happens. The team is
					// then taken from the global store, not from the team argument.
					int month = PreviousToMDate.Month;
					showTeamOfTheMonth(Game.instance.g_TeamOfTheMonth [month],PreviousToMDate);
				});
			} else {
				prevBtn.interactable = false;
			}
			
			if(checkNextToMAvailable(nextToMDate)){
				nextBtn.interactable = true;
				nextBtn.onClick.RemoveAllListeners ();
				nextBtn.onClick.AddListener (() => {
					int month = nextToMDate.Month;
					showTeamOfTheMonth(Game.instance.g_TeamOfTheMonth [month],nextToMDate);
				});
			} else {
				nextBtn.interactable = false;
			}
			
			// These listeners have no remove step, so they are attached only when the modal is
			// new.
			if (!modalReused) {
				closeBtn.GetComponent<Button>().onClick.AddListener(() => { 
					if (statsView != null) {
						statsView.SetActive(false);
					}
				});
				parentModal.GetComponent<Button>().onClick.AddListener(() => { 
					if (GameObject.Find("PlayerProfileModalCard(Clone)")){
						CloseModal();
					}
				});
			}
			
			// The pitch is filled with the same slot rules as the season view: goalkeeper at 0,
			// defenders from 1, midfielders from 5 and forwards from 9. Every shown slot has its
			// listeners replaced, so on a reused modal no player handler from the previous month
			// stays on a refilled slot.
			int positionInt = 0;
			foreach (string tmpPosition in team.List.Keys) {
				if (tmpPosition == "gk") {
					positionInt = 0;
				} else if (tmpPosition == "def") {
					positionInt = 1;
				} else if (tmpPosition == "mid") {
					positionInt = 5;
				} else if (tmpPosition == "forward") {
					positionInt = 9;
				}
				for (var i = 0; i < team.List [tmpPosition].Count (); i++) {
					int playerID = team.List [tmpPosition].List [i].playerID;
					Int16 clubID = team.List [tmpPosition].List [i].clubID;
					positionObj = pitch.transform.GetChild (positionInt).gameObject;
					positionObj.transform.Find ("PlayerShirt/Text").gameObject.SetActive (false);
					positionObj.transform.Find ("PlayerShirt/Panel/Text").GetComponent<Button> ().onClick.RemoveAllListeners ();
					positionObj.transform.Find ("PlayerShirt/Panel/Text").GetComponent<Button> ().onClick.AddListener (() => {
						ShowPlayerProfileModal (playerID);
					});
					positionObj.transform.Find ("PlayerShirt").GetComponent<Button> ().onClick.RemoveAllListeners ();
					positionObj.transform.Find ("PlayerShirt").GetComponent<Button> ().onClick.AddListener (() => {
						ShowPlayerProfileModal (playerID);
					});
					string clubLogoFilename = Game.instance.g_ClubData [clubID].LogoFilename;
					StartCoroutine (Game.instance.LoadImage (Helpers.GetClubImageUrl (clubLogoFilename), clubLogoFilename, positionObj.transform.Find ("PlayerShirt").GetComponent<Image> (), Game.instance.cachedClubImages, "SM2019_club_image_cache", "https://images.example/images/logos/clubs/"));
					positionObj.transform.Find ("PlayerShirt/Panel/PlayerRating").GetComponent<Image> ().color = new Color32 (255, 255, 255, 255);
					if (positionObj.transform.Find ("PlayerShirt/Panel/Text") != null) {
						positionObj.transform.Find ("PlayerShirt/Panel/Text").GetComponent<Text> ().text = Player.GetName (playerID, false);
					} 
					if (positionObj.transform.Find ("PlayerShirt/Panel/PlayerRating/Text") != null) {
						positionObj.transform.Find ("PlayerShirt/Panel/PlayerRating/Text").GetComponent<Text> ().text = team.List [tmpPosition].List [i].playerAvg.ToString ("f1");
					}
					
					positionInt++;
				}
			}
		}
		
		/// <summary>
		/// The update modal has its close button hidden, so the update button is its main control.
		/// </summary>
		public void showUpdateModal()
		{
			GameObject modalPrefab = null;
			modalPrefab = UI.GetInstance ().LoadScreenFromAssetBundleOrResources (ref modalPrefab, "UpdateModal", "Modals");
			
			GameObject modal = this.DisplayModal (modalPrefab, Translation.GetText ("update-title"));
			
			if (modal == null) {
				return;
			}

			modal.transform.Find("TopPanel/CloseBtn").gameObject.SetActive(false);
			
			string Message = Translation.GetText ("update-message");
			modal.transform.Find ("BottomPanel/Text").GetComponent<Text> ().text = Message;
			
			modal.transform.Find ("BottomPanel/UpdateBtn/Text").GetComponent<Text> ().text = Translation.GetText ("update-button");
			
			// The update button is wired only on Android and iOS players. On any other platform it
			// has no click handler.
			if (Application.platform == RuntimePlatform.Android) {
				modal.transform.Find ("BottomPanel/UpdateBtn").GetComponent<Button> ().onClick.AddListener (() => { 
					//Open link
					Application.OpenURL("market://details?id=" + Application.identifier);
				});
			}
			else if (Application.platform == RuntimePlatform.IPhonePlayer) {
				modal.transform.Find ("BottomPanel/UpdateBtn").GetComponent<Button> ().onClick.AddListener (() => { 
					//Open link
					Application.OpenURL("https://itunes.apple.com/app/soccer-manager-2019/idAPP_STORE_ID");
				});
			}
		}
		
		/// <summary>
		/// The modal is stored in the limitedTimeModal field, and the registration date and a shown
		/// flag are set before the countdown is first drawn. Bundle art, title and contents are
		/// chosen from the offer type saved in PlayerPrefs, with MegaBundle used for any other
		/// value. The discount label is written last, from the store prices.
		/// </summary>
		public void showLimitedTimeOffer(DateTime reg)
		{
			GameObject modalPrefab = null;
			string path = Game.isDesktop ? "Modals/LimitedTimeShopOffer_Desktop" : "Modals/LimitedTimeShopOffer";
			modalPrefab = Resources.Load<GameObject> (path);
			// The title is empty because the offer prefab fills its own heading fields below.
			string title = string.Empty;
			limitedTimeModal = this.DisplayModal (modalPrefab, title);
			if (limitedTimeModal == null) {
				return;
			}

			// These fields are set only after the modal exists, so a failed open leaves the
			// earlier state unchanged.
			RegDate = reg;
			limitedTimeModalShown = true;
			
			// Buying closes this modal first and then switches to screen 8 with the shop's front
			// view.
			limitedTimeModal.transform.Find("BottomPanel/BuyButton").GetComponent<Button> ().onClick.AddListener (() => {
				this.CloseModal(); 
				UI.GetInstance().ChangeScreen(8, ShopScreen.ScreenTypes.Front);
			});

			// For this identifier the point and cash icons are swapped for the alternate sprites,
			// and each bundle branch below picks its green image.
			if(Application.identifier.Contains("com.jallevik.sm2018")){
				limitedTimeModal.transform.Find("BottomPanel/ClubPoints").GetComponent<Image>().sprite = Resources.Load<Sprite>("ChinaShop/clubpoint");
				limitedTimeModal.transform.Find("BottomPanel/Cash").GetComponent<Image>().sprite = Resources.Load<Sprite>("ChinaShop/greencash1");
			}

			// Called after limitedTimeModal and RegDate are set, since the countdown depends on
			// both.
			updateLimitedTimeCountdown();
			
			limitedTimeModal.transform.Find("BottomPanel/BuyButton/Text").GetComponent<Text>().text = Translation.GetText("buy-now");
			limitedTimeModal.transform.Find("BottomPanel/Price/Was").GetComponent<Text>().text = Translation.GetText("was");
			limitedTimeModal.transform.Find("BottomPanel/Price/Now").GetComponent<Text>().text = Translation.GetText("now-only");
			limitedTimeModal.transform.Find("BottomPanel/Title").GetComponent<Text>().text = string.Empty;
			
			// This estimate is used only by the default MegaBundle branch; the other branches
			// compute their own amounts.
			float cashEstimate = Game.instance.GetCashAmount(460000000);
			
			if (PlayerPrefs.GetString ("prefoffertype") == "sm19_bundle_1_0") {
				//SuperBundle
				if(Application.identifier == "com.jallevik.sm2018"){
					limitedTimeModal.transform.Find("BottomPanel/bundle").GetComponent<Image>().sprite = Resources.Load<Sprite>("ChinaShop/greenBundle1");
				}else{
					limitedTimeModal.transform.Find("BottomPanel/bundle").GetComponent<Image>().sprite = Resources.Load<Sprite>("ShopImages/Bundle1");
				}
				// The fixed percentage written here is replaced by the computed discount at the
				// end of the method.
				limitedTimeModal.transform.Find("BottomPanel/Value").GetComponent<Text>().text = Translation.TemplateReplace(Translation.GetText("percent-off"), new Dictionary<string, string>{{"Number", 66.ToString()}});
				limitedTimeModal.transform.Find("BottomPanel/BundleTitle").GetComponent<Text>().text = Translation.GetText("super-bundle");
				float cashEstimate1 = Game.instance.GetCashAmount(220000000);
				limitedTimeModal.transform.Find("BottomPanel/BundleInfoCP").GetComponent<Text>().text = 2.ToString();
				// The format adds group separators, so 500 shows as 500 and 6000 as 6,000 when the
				// culture separator is a comma.
				limitedTimeModal.transform.Find("BottomPanel/BundleInfoCredits").GetComponent<Text>().text = string.Format("{0:#,###0}", (short)500);
				limitedTimeModal.transform.Find("BottomPanel/BundleInfoCash").GetComponent<Text>().text = Helpers.GetValueText(cashEstimate1,true);
			}
			else if (PlayerPrefs.GetString ("prefoffertype") == "sm19_bundle_3_0") {
				//UltimateBundle
				if(Application.identifier == "com.jallevik.sm2018"){
					limitedTimeModal.transform.Find("BottomPanel/bundle").GetComponent<Image>().sprite = Resources.Load<Sprite>("ChinaShop/greenBundle3");
				}else{
					limitedTimeModal.transform.Find("BottomPanel/bundle").GetComponent<Image>().sprite = Resources.Load<Sprite>("ShopImages/Bundle3");
				}
				limitedTimeModal.transform.Find("BottomPanel/Value").GetComponent<Text>().text = Translation.TemplateReplace(Translation.GetText("percent-off"), new Dictionary<string, string>{{"Number", 50.ToString()}});
				limitedTimeModal.transform.Find("BottomPanel/BundleTitle").GetComponent<Text>().text = Translation.GetText("ultimate-bundle");
				float cashEstimate1 = Game.instance.GetCashAmount(1000000000);
				limitedTimeModal.transform.Find("BottomPanel/BundleInfoCP").GetComponent<Text>().text = 50.ToString();
				limitedTimeModal.transform.Find("BottomPanel/BundleInfoCredits").GetComponent<Text>().text = string.Format("{0:#,###0}", (short)6000);
				limitedTimeModal.transform.Find("BottomPanel/BundleInfoCash").GetComponent<Text>().text = Helpers.GetValueText(cashEstimate1,true);
			}
			else if (PlayerPrefs.GetString ("prefoffertype") == "sm19_bundle_4_0") {
				//ChampionBundle
				if(Application.identifier == "com.jallevik.sm2018"){
					limitedTimeModal.transform.Find("BottomPanel/bundle").GetComponent<Image>().sprite = Resources.Load<Sprite>("ChinaShop/greenBundle4");
				}else{
					limitedTimeModal.transform.Find("BottomPanel/bundle").GetComponent<Image>().sprite = Resources.Load<Sprite>("ShopImages/Bundle4");
				}
				limitedTimeModal.transform.Find("BottomPanel/Value").GetComponent<Text>().text = Translation.TemplateReplace(Translation.GetText("percent-off"), new Dictionary<string, string>{{"Number", 50.ToString()}});
				limitedTimeModal.transform.Find("BottomPanel/BundleTitle").GetComponent<Text>().text = Translation.GetText("champion-bundle");
				float cashEstimate1 = Game.instance.GetCashAmount(3000000000);
				limitedTimeModal.transform.Find("BottomPanel/BundleInfoCP").GetComponent<Text>().text = 100.ToString();
				limitedTimeModal.transform.Find("BottomPanel/BundleInfoCredits").GetComponent<Text>().text = string.Format("{0:#,###0}", (short)13000);
				limitedTimeModal.transform.Find("BottomPanel/BundleInfoCash").GetComponent<Text>().text = Helpers.GetValueText(cashEstimate1,true);
			}
			else {
				//MegaBundle
				if(Application.identifier == "com.jallevik.sm2018"){
					limitedTimeModal.transform.Find("BottomPanel/bundle").GetComponent<Image>().sprite = Resources.Load<Sprite>("ChinaShop/greenBundle2");
				}else{
					limitedTimeModal.transform.Find("BottomPanel/bundle").GetComponent<Image>().sprite = Resources.Load<Sprite>("ShopImages/Bundle2");
				}
				limitedTimeModal.transform.Find("BottomPanel/Value").GetComponent<Text>().text = Translation.TemplateReplace(Translation.GetText("percent-off"), new Dictionary<string, string>{{"Number", 75.ToString()}});
				limitedTimeModal.transform.Find("BottomPanel/BundleTitle").GetComponent<Text>().text = Translation.GetText("mega-bundle");
				limitedTimeModal.transform.Find("BottomPanel/BundleInfoCP").GetComponent<Text>().text = 5.ToString();
				limitedTimeModal.transform.Find("BottomPanel/BundleInfoCredits").GetComponent<Text>().text = string.Format("{0:#,###0}", (short)2750);
				limitedTimeModal.transform.Find("BottomPanel/BundleInfoCash").GetComponent<Text>().text = Helpers.GetValueText(cashEstimate,true);
			}
			
			// The discount stays 0 in the alternate build, or when fewer than nine store prices
			// are known. In those cases the label reads 0 percent off.
			float val = 0;
			if(!Game.instance.IsChinaBuild){
				Dictionary<string, string> shopPrices = Shop.GetShopPrices();
				// The count check needs at least nine price entries before any key is read. The
				// keys used below must then be present, or the indexer throws.
				if(shopPrices != null && shopPrices.Count >= 9){
					if(PlayerPrefs.GetString ("prefoffertype") == "sm19_bundle_1_0"){				
						
						limitedTimeModal.transform.Find("BottomPanel/Price/price").GetComponent<Text>().text = shopPrices["sm19_bundle_1"];
						limitedTimeModal.transform.Find("BottomPanel/Price/newprice").GetComponent<Text>().text = shopPrices["sm19_bundle_1_0"];
						// The first character of each price string is dropped so the rest parses
						// as a number. For example, with 9.99 before and 4.99 now, the ratio is
						// 0.4995, giving 50.05 percent, which is truncated to 50.
						val = (int)((1-(float.Parse(shopPrices["sm19_bundle_1_0"].Substring(1))/float.Parse(shopPrices["sm19_bundle_1"].Substring(1))))*100);
					}else if(PlayerPrefs.GetString ("prefoffertype") == "sm19_bundle_3_0"){	
						
						limitedTimeModal.transform.Find("BottomPanel/Price/price").GetComponent<Text>().text = shopPrices["sm19_bundle_3"];
						limitedTimeModal.transform.Find("BottomPanel/Price/newprice").GetComponent<Text>().text = shopPrices["sm19_bundle_3_0"];
						val = (int)((1-(float.Parse(shopPrices["sm19_bundle_3_0"].Substring(1))/float.Parse(shopPrices["sm19_bundle_3"].Substring(1))))*100);
					}else if(PlayerPrefs.GetString ("prefoffertype") == "sm19_bundle_4_0"){	
						
						limitedTimeModal.transform.Find("BottomPanel/Price/price").GetComponent<Text>().text = shopPrices["sm19_bundle_4"];
						limitedTimeModal.transform.Find("BottomPanel/Price/newprice").GetComponent<Text>().text = shopPrices["sm19_bundle_4_0"];
						val = (int)((1-(float.Parse(shopPrices["sm19_bundle_4_0"].Substring(1))/float.Parse(shopPrices["sm19_bundle_4"].Substring(1))))*100);
					}else{
						
						limitedTimeModal.transform.Find("BottomPanel/Price/price").GetComponent<Text>().text = shopPrices["sm19_bundle_2"];
						// The default offer compares the regular second bundle price with the
						// price stored under the credits key.
						limitedTimeModal.transform.Find("BottomPanel/Price/newprice").GetComponent<Text>().text = shopPrices["sm19_credits_1_0"];
						val = (int)((1-(float.Parse(shopPrices["sm19_credits_1_0"].Substring(1))/float.Parse(shopPrices["sm19_bundle_2"].Substring(1))))*100);
					}
				}
			}
			
			// This overwrites the fixed percentage set in the bundle branches with the computed
			// discount, even when it is still 0.
			limitedTimeModal.transform.Find("BottomPanel/Value").GetComponent<Text>().text = Translation.TemplateReplace(Translation.GetText("percent-off"), new Dictionary<string, string>{{"Number", val.ToString()}});
		}
		
		/// <summary>
		/// Tells the server that the special offer was bought. The reply is handled by the callback
		/// below.
		/// </summary>
		public void updateShopOfferDateAfterPurchase(){		
			AjaxRequest ajax = new AjaxRequest ();
			Dictionary<string, string> postDict = new Dictionary<string, string> ();
			postDict.Add ("action", "boughtSpecialOffer");
			ajax.Post (postDict, updateShopOfferDateCallBack);		
		}
		
		/// <summary>
		/// The response is not inspected. The stored offer date is reset to an all-zero timestamp
		/// string, and the shop opens on its bundles view.
		/// </summary>
		void updateShopOfferDateCallBack(WWW response){
			PlayerPrefs.SetString("prefofferdate","0000-00-00 00:00:00");
			UI.GetInstance ().ChangeScreen (8, ShopScreen.ScreenTypes.Bundles);
		}
	}
}
