/*
 * Runs the in-game store screen. InitShopScreen finds the shop panels under the game canvas, fills
 * their labels, prices and images, and wires each buy button either to Shop.PurchaseInAppProduct
 * or to a confirmation modal. DrawShopScreen then picks which container is visible and refreshes
 * the front page, the bundle highlighting and the spotlight player cards. Update runs every frame:
 * twice a second it redraws an hourly countdown, and it keeps the limited-time offer countdown and
 * the offer card styling in step with Game.CanHaveSpecialOffer. The active offer comes from the
 * PlayerPrefs keys prefoffertype and prefofferdate, and spotlight picks are cached in PlayerPrefs
 * per hour seed and save slot.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace cyberio
{
		/// <summary>
		/// A MonoBehaviour, so Unity calls Update every frame while the component is enabled; the
		/// other methods are called from outside. Navigation buttons bound here do not call the
		/// Show methods directly; they pass a ScreenTypes value to UI.GetInstance().ChangeScreen.
		/// </summary>
		public class ShopScreen : MonoBehaviour
		{
				/// <summary>
				/// Cached references to the canvas and the shop panels, all assigned by path lookup
				/// in InitShopScreen. Update, the Draw methods and the Show methods dereference
				/// them, so InitShopScreen must run first. hideAllContainers switches off six of
				/// them: bundles, front, cash, club points, credits and player cards.
				/// </summary>
				private GameObject gameCanvas;
				private GameObject shopScreen;
				private GameObject shopContainer;
				private GameObject bundlesContainer;
				private GameObject cashContainer;
				private GameObject clubPointsContainer;
				private GameObject creditsContainer;
				private GameObject playercardscontainer;
				private GameObject frontContainer;
				/// <summary>
				/// Assigned only when Game.isDesktop is true. DrawShopScreen reads it under the
				/// same condition, so on other platforms it stays unassigned and is never read.
				/// </summary>
				private GameObject shopTabs;
				private GameObject bundlesTab;
				private GameObject creditsTab;
				private GameObject clubpointsTab;
				private GameObject cashTab;
				private GameObject spotLightTab;

				/// <summary>
				/// State for the hourly countdown in Update. delta, days, hours, minutes and
				/// seconds are fields here, but updateLimitedTimeCountdown declares locals with the
				/// same names, so the two countdowns never share intermediate values.
				/// </summary>
				private DateTime currentDateTime;
				/// <summary>
				/// Sums Time.deltaTime between timer refreshes; Update resets it to 0 after each
				/// refresh.
				/// </summary>
				private float timeSinceLastTimerUpdate;
				private DateTime TimerEnd;
				private float delta;
				private float days;
				private float hours;
				private float minutes;
				private float seconds;

				/// <summary>
				/// Base cash amounts for the six cash bundles. InitShopScreen replaces them with
				/// Game.instance.GetCashAmount results. The cash buy-button lambdas read these
				/// fields when they are clicked, not when they are bound, so any later assignment
				/// changes what the confirmation modal receives.
				/// </summary>
				double cashBundle1Amount = 40000000;
				double cashBundle2Amount = 84000000;
				double cashBundle3Amount = 220000000;
				double cashBundle4Amount = 460000000;
				double cashBundle5Amount = 1000000000;
				double cashBundle6Amount = 3000000000;

				/// <summary>
				/// Chooses the shop section in DrawShopScreen and in every ChangeScreen call. The
				/// desktop tab indices do not follow this order: Front is tab 0, Bundles 1, Credits
				/// 2, Cash 3, Points 4 and Spotlight 5.
				/// </summary>
				public enum ScreenTypes
				{
						Bundles,
						Cash,
						Points,
						Credits,
						Spotlight,
						Front
				}

				/// <summary>
				/// Does two jobs each frame. A throttled block rewrites the minutes-and-seconds
				/// text until the next full UTC hour and redraws the spotlight as the hour turns.
				/// An offer block then either refreshes the limited-time countdown or, once the
				/// offer is gone, puts any still-highlighted bundle card back to plain styling and
				/// its regular product.
				/// </summary>
				void Update ()
				{
						// Timer Updates

						if (this.timeSinceLastTimerUpdate > 0.5f) {
								this.currentDateTime = DateTime.UtcNow;
								// Top of the current UTC hour, built by zeroing the minutes and
								// seconds. For 14:45:30 UTC this is 14:00:00.
								this.TimerEnd = new DateTime (currentDateTime.Year, currentDateTime.Month, currentDateTime.Day, currentDateTime.Hour, 0, 0, DateTimeKind.Utc);
								// Seconds elapsed in the hour minus 3600. Because the int cast of
								// TotalSeconds is 0 to 3599, the result is -3600 to -1. Example:
								// at 14:45:30, 2730 - 3600 = -870.
								int TimerSecondsRemaining = (int)(currentDateTime - this.TimerEnd).TotalSeconds - 3600;

								// With that range, only -2 and -1 pass this test, so this fires in
								// the last couple of seconds before the hour. It only fires when
								// the player-card container is already showing. At half-second
								// spacing ShowSpotlight can run more than once in that window; the
								// hour seed it computes changes once the new hour starts.
								if (TimerSecondsRemaining >= -2 && TimerSecondsRemaining <= 2 && this.playercardscontainer.gameObject.activeSelf)
										this.ShowSpotlight ();

								// Splits the remaining seconds into parts. Example: 870 gives days
								// 0, hours 0, minutes 14 and seconds 30, shown as "14:30". At the
								// first second of an hour the value is 3600, so hours becomes 1
								// and the display shows "00:00", because hours is not printed.
								delta = Mathf.Abs (TimerSecondsRemaining);
								this.days = Mathf.Floor (delta / 86400);
								delta -= this.days * 86400f;

								this.hours = Mathf.Floor (delta / 3600f) % 24;
								delta -= this.hours * 3600f;

								this.minutes = Mathf.Floor (delta / 60f) % 60;
								delta -= this.minutes * 60f;

								this.seconds = Mathf.Floor (delta % 60);

								// The same minutes:seconds string goes to the spotlight title and
								// to the front page spotlight title. Both lookups need
								// InitShopScreen to have set playercardscontainer and
								// frontContainer.
								this.playercardscontainer.transform.Find ("TitleBox/Timer").GetComponent<Text> ().text = this.minutes.ToString ("00") + ":" + this.seconds.ToString ("00");
								this.frontContainer.transform.Find ("Top/Spotlight/Title/Timer").GetComponent<Text> ().text = this.minutes.ToString ("00") + ":" + this.seconds.ToString ("00");
								this.timeSinceLastTimerUpdate = 0;
						} else
								this.timeSinceLastTimerUpdate += Time.deltaTime;

						// Limited Time Offer Countdown Update

						if (Game.CanHaveSpecialOffer ()) {
								DateTime OfferDate = DateTime.Parse (PlayerPrefs.GetString ("prefofferdate"));

								// Runs every frame while the offer is valid, so it parses
								// prefofferdate and searches the offer card's labels each frame.
								updateLimitedTimeCountdown ();

								// Turns prefoffertype into the path of the card that carries the
								// offer. The else branch covers sm19_credits_1_0, an unset key and
								// any other value, so the centre card is the fallback.
								// InitShopScreen, updateLimitedTimeCountdown and DrawShopScreen
								// use the same mapping.
								var offer = "Centre/Bundle2";
								if (PlayerPrefs.GetString ("prefoffertype") == "sm19_bundle_1_0") {
										offer = "Left/Bundle1";
								} else if (PlayerPrefs.GetString ("prefoffertype") == "sm19_bundle_3_0") {
										offer = "Right/Bundle3";
								} else if (PlayerPrefs.GetString ("prefoffertype") == "sm19_bundle_4_0") {
										offer = "Special/Bundle1";
								} else {
										offer = "Centre/Bundle2";
								}
								// Keeps the offer card's cost label switched on for as long as the
								// offer lasts.
								bundlesContainer.transform.Find (offer + "/CostImage/Cost").gameObject.SetActive (true);
								
						} else {
								// Runs once the offer is no longer available. Each card is checked
								// through its specialofferbg, which is only shown while a card is
								// highlighted, so each card is reverted once and later frames skip
								// it. The revert hides the badge, sets the cost background back to
								// the plain colour and shows the cost label again.
								if (this.bundlesContainer.transform.Find ("Left/Bundle1/TitleBox/specialofferbg").gameObject.activeSelf) {
										this.bundlesContainer.transform.Find ("Left/Bundle1/TitleBox/specialofferbg").gameObject.SetActive (false);
										this.bundlesContainer.transform.Find ("Left/Bundle1/CostImage/costbg").GetComponent<Image>().color = Helpers.HexToColour ("00000088");
										this.bundlesContainer.transform.Find ("Left/Bundle1/CostImage/Cost").gameObject.SetActive (false);
										this.bundlesContainer.transform.Find ("Left/Bundle1/CostImage/Cost").gameObject.SetActive (true);

										// Listeners are cleared before the regular product is
										// bound, so a click can no longer buy the discounted
										// product. Without the RemoveAllListeners call the old
										// offer handler would still fire next to the new one.
										this.bundlesContainer.transform.Find ("Left/Bundle1/BuyNowButton").GetComponent<Button> ().onClick.RemoveAllListeners ();
										this.bundlesContainer.transform.Find ("Left/Bundle1/BuyNowButton").GetComponent<Button> ().onClick.AddListener (() => {
												Shop.PurchaseInAppProduct ("sm19_bundle_1", this.bundlesContainer.transform.Find ("Left/Bundle1/BuyNowButton/Text").gameObject);
										});
								}

								// Same revert for the centre card; its regular product is
								// sm19_bundle_2.
								if (this.bundlesContainer.transform.Find ("Centre/Bundle2/TitleBox/specialofferbg").gameObject.activeSelf) {
										this.bundlesContainer.transform.Find ("Centre/Bundle2/TitleBox/specialofferbg").gameObject.SetActive (false);
										this.bundlesContainer.transform.Find ("Centre/Bundle2/CostImage/costbg").GetComponent<Image>().color = Helpers.HexToColour ("00000088");
										this.bundlesContainer.transform.Find ("Centre/Bundle2/CostImage/Cost").gameObject.SetActive (false);
										this.bundlesContainer.transform.Find ("Centre/Bundle2/CostImage/Cost").gameObject.SetActive (true);

										this.bundlesContainer.transform.Find ("Centre/Bundle2/BuyNowButton").GetComponent<Button> ().onClick.RemoveAllListeners ();
										this.bundlesContainer.transform.Find ("Centre/Bundle2/BuyNowButton").GetComponent<Button> ().onClick.AddListener (() => {
												Shop.PurchaseInAppProduct ("sm19_bundle_2", this.bundlesContainer.transform.Find ("Centre/Bundle2/BuyNowButton/Text").gameObject);
										});
								}

								// Same revert for the right card, with regular product
								// sm19_bundle_3.
								if (this.bundlesContainer.transform.Find ("Right/Bundle3/TitleBox/specialofferbg").gameObject.activeSelf) {
										this.bundlesContainer.transform.Find ("Right/Bundle3/TitleBox/specialofferbg").gameObject.SetActive (false);
										this.bundlesContainer.transform.Find ("Right/Bundle3/CostImage/costbg").GetComponent<Image>().color = Helpers.HexToColour ("00000088");
										this.bundlesContainer.transform.Find ("Right/Bundle3/CostImage/Cost").gameObject.SetActive (false);
										this.bundlesContainer.transform.Find ("Right/Bundle3/CostImage/Cost").gameObject.SetActive (true);

										this.bundlesContainer.transform.Find ("Right/Bundle3/BuyNowButton").GetComponent<Button> ().onClick.RemoveAllListeners ();
										this.bundlesContainer.transform.Find ("Right/Bundle3/BuyNowButton").GetComponent<Button> ().onClick.AddListener (() => {
												Shop.PurchaseInAppProduct ("sm19_bundle_3", this.bundlesContainer.transform.Find ("Right/Bundle3/BuyNowButton/Text").gameObject);
										});
								}

								// Same revert for the special card, with regular product
								// sm19_bundle_4. The card sits under Special/Bundle1, not under a
								// fourth numbered bundle.
								if (this.bundlesContainer.transform.Find ("Special/Bundle1/TitleBox/specialofferbg").gameObject.activeSelf) {
										this.bundlesContainer.transform.Find ("Special/Bundle1/TitleBox/specialofferbg").gameObject.SetActive (false);
										this.bundlesContainer.transform.Find ("Special/Bundle1/CostImage/costbg").GetComponent<Image>().color = Helpers.HexToColour ("00000088");
										this.bundlesContainer.transform.Find ("Special/Bundle1/CostImage/Cost").gameObject.SetActive (false);
										this.bundlesContainer.transform.Find ("Special/Bundle1/CostImage/Cost").gameObject.SetActive (true);

										this.bundlesContainer.transform.Find ("Special/Bundle1/BuyNowButton").GetComponent<Button> ().onClick.RemoveAllListeners ();
										this.bundlesContainer.transform.Find ("Special/Bundle1/BuyNowButton").GetComponent<Button> ().onClick.AddListener (() => {
												Shop.PurchaseInAppProduct ("sm19_bundle_4", this.bundlesContainer.transform.Find ("Special/Bundle1/BuyNowButton/Text").gameObject);
										});
								}
						}
				}

				/// <summary>
				/// Writes the time left in the offer's 24-hour window, as hours:minutes:seconds, to
				/// the offer card's badge and to the front page offer title. Callers should check
				/// Game.CanHaveSpecialOffer first, as Update and ShowSpecialOffer do.
				/// </summary>
				void updateLimitedTimeCountdown ()
				{
						this.currentDateTime = DateTime.UtcNow;
						// prefofferdate must hold a string DateTime.Parse accepts. An empty or
						// malformed value makes Parse throw FormatException.
						DateTime OfferDate = DateTime.Parse (PlayerPrefs.GetString ("prefofferdate"));
						// Elapsed seconds since the offer date minus one day, so the value is
						// negative while the window is open. Example: 20 hours in gives 72000 -
						// 86400 = -14400.
						int TimerSecondsRemaining = (int)(currentDateTime - OfferDate).TotalSeconds - 86400;

						float delta = Mathf.Abs (TimerSecondsRemaining);
						float days = Mathf.Floor (delta / 86400);
						delta -= days * 86400f;

						float hours = Mathf.Floor (delta / 3600f) % 24;
						delta -= hours * 3600f;
						// Whole days are added back into hours, so the display never shows a days
						// field. Example: 14400 gives hours 4, minutes 0 and seconds 0, shown as
						// "04:00:00". A value of 90000 gives 1 day and 1 hour, so hours is 25 and
						// the text is "25:00:00". The "00" format only pads, so it never cuts
						// digits.
						hours += days * 24f;

						float minutes = Mathf.Floor (delta / 60f) % 60;
						delta -= minutes * 60f;

						float seconds = Mathf.Floor (delta % 60);

						// Same prefoffertype-to-card mapping as Update, with the centre card as
						// the fallback.
						var offer = "Centre/Bundle2";
						if (PlayerPrefs.GetString ("prefoffertype") == "sm19_bundle_1_0") {
								offer = "Left/Bundle1";
						} else if (PlayerPrefs.GetString ("prefoffertype") == "sm19_bundle_3_0") {
								offer = "Right/Bundle3";
						} else if (PlayerPrefs.GetString ("prefoffertype") == "sm19_bundle_4_0") {
								offer = "Special/Bundle1";
						} else {
								offer = "Centre/Bundle2";
						}

						// The badge text goes on the chosen card only. The other cards' time
						// labels are never written here.
						this.bundlesContainer.transform.Find (offer + "/TitleBox/specialofferbg/time").GetComponent<Text> ().text = hours.ToString ("00") + ":" + minutes.ToString ("00") + ":" + seconds.ToString ("00");
						this.frontContainer.transform.Find ("Top/SpecialOffer/Title/Time/Was").GetComponent<Text> ().text = hours.ToString ("00") + ":" + minutes.ToString ("00") + ":" + seconds.ToString ("00");

				}

				/// <summary>
				/// One-time setup of the whole shop. It caches the panel references, computes cash
				/// amounts, swaps sprite sets for one application identifier, fills the static
				/// labels, binds every buy button and writes store prices. Update and the Draw and
				/// Show methods rely on the fields set here.
				/// </summary>
				public void InitShopScreen ()
				{
						// Every container is found by a fixed child path under
						// shopScreen/ShopContainer. If the prefab hierarchy is renamed,
						// .gameObject on the missing Transform throws here, before any button is
						// wired.
						this.gameCanvas = UI.GetInstance ().gameCanvas;
						this.shopScreen = gameCanvas.transform.Find ("shopScreen").gameObject;
						this.shopContainer = this.shopScreen.transform.Find ("ShopContainer").gameObject;
						this.frontContainer = this.shopContainer.transform.Find ("OverviewContainer").gameObject;
						this.bundlesContainer = this.shopContainer.transform.Find ("BundlesContainer").gameObject;
						this.cashContainer = this.shopContainer.transform.Find ("CashContainer").gameObject;
						this.clubPointsContainer = this.shopContainer.transform.Find ("ClubPointsContainer").gameObject;
						this.creditsContainer = this.shopContainer.transform.Find ("SMCreditsContainer").gameObject;
						this.playercardscontainer = this.shopContainer.transform.Find ("PlayerCardsContainer").gameObject;
		
						this.cashBundle1Amount = 40000000 * Math.Pow ((float)Club.GetAverageRating (Game.instance.ManagedClub [Game.instance.g_currUser].ClubID), 17);
						this.cashBundle2Amount = 84000000 * Math.Pow ((float)Club.GetAverageRating (Game.instance.ManagedClub [Game.instance.g_currUser].ClubID), 17);
						this.cashBundle3Amount = 220000000 * Math.Pow ((float)Club.GetAverageRating (Game.instance.ManagedClub [Game.instance.g_currUser].ClubID), 17);
						this.cashBundle4Amount = 460000000 * Math.Pow ((float)Club.GetAverageRating (Game.instance.ManagedClub [Game.instance.g_currUser].ClubID), 17);
						this.cashBundle5Amount = 1000000000 * Math.Pow ((float)Club.GetAverageRating (Game.instance.ManagedClub [Game.instance.g_currUser].ClubID), 17);
						this.cashBundle6Amount = 3000000000 * Math.Pow ((float)Club.GetAverageRating (Game.instance.ManagedClub [Game.instance.g_currUser].ClubID), 17);
			

						// The tab strip exists only in the desktop layout. Each tab sends its
						// ScreenTypes value to ChangeScreen, and its caption comes from
						// Translation.
						if (Game.isDesktop) {
								this.shopTabs = this.shopScreen.transform.Find ("ShopContainer/ShopTabs").gameObject;

								var BundlesTab = this.shopTabs.transform.Find ("Bundles").gameObject;
								var CashTab = this.shopTabs.transform.Find ("Cash").gameObject;
								var PointsTab = this.shopTabs.transform.Find ("Points").gameObject;
								var CreditsTab = this.shopTabs.transform.Find ("Credits").gameObject;
								var SpotlightTab = this.shopTabs.transform.Find ("Spotlight").gameObject;
								var OverviewTab = this.shopTabs.transform.Find ("Overview").gameObject;

								// These listeners are added without clearing first. Each extra run
								// of InitShopScreen adds one more handler per tab, so it is meant
								// to run once.
								BundlesTab.GetComponent<Button> ().onClick.AddListener (() => {
										UI.GetInstance ().ChangeScreen (8, ScreenTypes.Bundles);
								});
								OverviewTab.GetComponent<Button> ().onClick.AddListener (() => {
										UI.GetInstance ().ChangeScreen (8, ScreenTypes.Front);
								});
								CashTab.GetComponent<Button> ().onClick.AddListener (() => {
										UI.GetInstance ().ChangeScreen (8, ScreenTypes.Cash);
								});

								PointsTab.GetComponent<Button> ().onClick.AddListener (() => {
										UI.GetInstance ().ChangeScreen (8, ScreenTypes.Points);
								});
								CreditsTab.GetComponent<Button> ().onClick.AddListener (() => {
										UI.GetInstance ().ChangeScreen (8, ScreenTypes.Credits);
								});

								SpotlightTab.GetComponent<Button> ().onClick.AddListener (() => {
										UI.GetInstance ().ChangeScreen (8, ScreenTypes.Spotlight);
								});

								BundlesTab.transform.Find ("Text").GetComponent<Text> ().text = Translation.GetText ("bundles");
								CashTab.transform.Find ("Text").GetComponent<Text> ().text = Translation.GetText ("cash");
								PointsTab.transform.Find ("Text").GetComponent<Text> ().text = Translation.GetText ("points");
								CreditsTab.transform.Find ("Text").GetComponent<Text> ().text = Translation.GetText ("upgrades-sm-credits");
								SpotlightTab.transform.Find ("Text").GetComponent<Text> ().text = Translation.GetText ("spotlight");
								OverviewTab.transform.Find ("Text").GetComponent<Text> ().text = Translation.GetText ("overview");
						}
						// Contains matches any application identifier that includes this package
						// name. For those builds the bundle, cash and club point images are loaded
						// from the ChinaShop resource folder instead of using the prefab's
						// sprites. Resources.Load returns null for a missing path, which leaves
						// the Image without a sprite.
						if (Application.identifier.Contains ("com.jallevik.sm2018")) {
								this.bundlesContainer.transform.Find ("Left/Bundle1/CostImage/Image").GetComponent<Image> ().sprite = Resources.Load<Sprite> ("ChinaShop/greenBundle1");
								this.bundlesContainer.transform.Find ("Centre/Bundle2/CostImage/Image").GetComponent<Image> ().sprite = Resources.Load<Sprite> ("ChinaShop/greenBundle2");
								this.bundlesContainer.transform.Find ("Right/Bundle3/CostImage/Image").GetComponent<Image> ().sprite = Resources.Load<Sprite> ("ChinaShop/greenBundle3");
								this.bundlesContainer.transform.Find ("Special/Bundle1/CostImage/Image").GetComponent<Image> ().sprite = Resources.Load<Sprite> ("ChinaShop/greenBundle4");
			
								this.bundlesContainer.transform.Find ("Left/Bundle1/CostImage/Description/ClubPoints/Image").GetComponent<Image> ().sprite = Resources.Load<Sprite> ("ChinaShop/clubpoint");
								this.bundlesContainer.transform.Find ("Centre/Bundle2/CostImage/Description/ClubPoints/Image").GetComponent<Image> ().sprite = Resources.Load<Sprite> ("ChinaShop/clubpoint");
								this.bundlesContainer.transform.Find ("Right/Bundle3/CostImage/Description/ClubPoints/Image").GetComponent<Image> ().sprite = Resources.Load<Sprite> ("ChinaShop/clubpoint");
								this.bundlesContainer.transform.Find ("Special/Bundle1/CostImage/Description/ClubPoints/Image").GetComponent<Image> ().sprite = Resources.Load<Sprite> ("ChinaShop/clubpoint");

								this.bundlesContainer.transform.Find ("Left/Bundle1/CostImage/Description/Cash/Image").GetComponent<Image> ().sprite = Resources.Load<Sprite> ("ChinaShop/greencash1");
								this.bundlesContainer.transform.Find ("Centre/Bundle2/CostImage/Description/Cash/Image").GetComponent<Image> ().sprite = Resources.Load<Sprite> ("ChinaShop/greencash1");
								this.bundlesContainer.transform.Find ("Right/Bundle3/CostImage/Description/Cash/Image").GetComponent<Image> ().sprite = Resources.Load<Sprite> ("ChinaShop/greencash1");
								this.bundlesContainer.transform.Find ("Special/Bundle1/CostImage/Description/Cash/Image").GetComponent<Image> ().sprite = Resources.Load<Sprite> ("ChinaShop/greencash1");

								this.cashContainer.transform.Find ("Left/Bundle1/CostImage/Image").GetComponent<Image> ().sprite = Resources.Load<Sprite> ("ChinaShop/greencash1");
								this.cashContainer.transform.Find ("Centre/Bundle2/CostImage/Image").GetComponent<Image> ().sprite = Resources.Load<Sprite> ("ChinaShop/greencash2");
								this.cashContainer.transform.Find ("Right/Bundle3/CostImage/Image").GetComponent<Image> ().sprite = Resources.Load<Sprite> ("ChinaShop/greencash3");
								this.cashContainer.transform.Find ("Left/Bundle4/CostImage/Image").GetComponent<Image> ().sprite = Resources.Load<Sprite> ("ChinaShop/greencash4");
								this.cashContainer.transform.Find ("Centre/Bundle5/CostImage/Image").GetComponent<Image> ().sprite = Resources.Load<Sprite> ("ChinaShop/greencash5");
								this.cashContainer.transform.Find ("Right/Bundle6/CostImage/Image").GetComponent<Image> ().sprite = Resources.Load<Sprite> ("ChinaShop/greencash6");

								this.clubPointsContainer.transform.Find ("Left/Bundle1/CostImage/Image").GetComponent<Image> ().sprite = Resources.Load<Sprite> ("ChinaShop/clubpoint1");
								this.clubPointsContainer.transform.Find ("Left/Bundle4/CostImage/Image").GetComponent<Image> ().sprite = Resources.Load<Sprite> ("ChinaShop/clubpoint4");
								this.clubPointsContainer.transform.Find ("Centre/Bundle2/CostImage/Image").GetComponent<Image> ().sprite = Resources.Load<Sprite> ("ChinaShop/clubpoint2");
								this.clubPointsContainer.transform.Find ("Centre/Bundle5/CostImage/Image").GetComponent<Image> ().sprite = Resources.Load<Sprite> ("ChinaShop/clubpoint5");
								this.clubPointsContainer.transform.Find ("Right/Bundle3/CostImage/Image").GetComponent<Image> ().sprite = Resources.Load<Sprite> ("ChinaShop/clubpoint3");
								this.clubPointsContainer.transform.Find ("Right/Bundle6/CostImage/Image").GetComponent<Image> ().sprite = Resources.Load<Sprite> ("ChinaShop/clubpoint6");
						}
			
			
						// Set Cash prices
			
						cashBundle1Amount = Game.instance.GetCashAmount (40000000);
						// Cash amounts come from Game.instance.GetCashAmount on fixed base values.
						// The same six fields feed the cash card titles, the bundle descriptions
						// and the cash purchase modals.
						cashBundle2Amount = Game.instance.GetCashAmount (84000000);
						cashBundle3Amount = Game.instance.GetCashAmount (220000000);
						cashBundle4Amount = Game.instance.GetCashAmount (460000000);
						cashBundle5Amount = Game.instance.GetCashAmount (1000000000);
						cashBundle6Amount = Game.instance.GetCashAmount (3000000000);
			

						// Helpers.GetValueText turns each amount into the title shown on its cash
						// card.
						this.cashContainer.transform.Find ("Left/Bundle1/CostImage/BundleTitle").GetComponent<Text> ().text = Helpers.GetValueText (cashBundle1Amount, true);
						this.cashContainer.transform.Find ("Centre/Bundle2/CostImage/BundleTitle").GetComponent<Text> ().text = Helpers.GetValueText (cashBundle2Amount, true);
						this.cashContainer.transform.Find ("Right/Bundle3/CostImage/BundleTitle").GetComponent<Text> ().text = Helpers.GetValueText (cashBundle3Amount, true);
						this.cashContainer.transform.Find ("Left/Bundle4/CostImage/BundleTitle").GetComponent<Text> ().text = Helpers.GetValueText (cashBundle4Amount, true);
						this.cashContainer.transform.Find ("Centre/Bundle5/CostImage/BundleTitle").GetComponent<Text> ().text = Helpers.GetValueText (cashBundle5Amount, true);
						this.cashContainer.transform.Find ("Right/Bundle6/CostImage/BundleTitle").GetComponent<Text> ().text = Helpers.GetValueText (cashBundle6Amount, true);

						// The "{0:#,###0}" format adds group separators from the current culture.
						// Example: 12500 becomes "12,500" and 250 stays "250". The same six
						// numbers are passed to the confirmation modals below, so label and modal
						// stay matched only if both are changed together.
						this.cashContainer.transform.Find ("Left/Bundle1/BuyNowButton/Cost").GetComponent<Text> ().text = string.Format ("{0:#,###0}", 250);
						this.cashContainer.transform.Find ("Centre/Bundle2/BuyNowButton/Cost").GetComponent<Text> ().text = string.Format ("{0:#,###0}", 500);
						this.cashContainer.transform.Find ("Right/Bundle3/BuyNowButton/Cost").GetComponent<Text> ().text = string.Format ("{0:#,###0}", 1250);
						this.cashContainer.transform.Find ("Left/Bundle4/BuyNowButton/Cost").GetComponent<Text> ().text = string.Format ("{0:#,###0}", 2500);
						this.cashContainer.transform.Find ("Centre/Bundle5/BuyNowButton/Cost").GetComponent<Text> ().text = string.Format ("{0:#,###0}", 5000);
						this.cashContainer.transform.Find ("Right/Bundle6/BuyNowButton/Cost").GetComponent<Text> ().text = string.Format ("{0:#,###0}", 12500);

						// Set buttons
						this.bundlesContainer.transform.Find ("Left/Bundle1/TitleBox/BundleTitle").GetComponent<Text> ().text = Translation.GetText ("super-bundle");
						// Bundle cash contents reuse the cash bundle amounts with an offset: the
						// left bundle shows cash bundle 3, the centre shows 4, the right shows 5
						// and the special card shows 6.
						this.bundlesContainer.transform.Find ("Left/Bundle1/CostImage/Description/Cash/Text").GetComponent<Text> ().text = Helpers.GetValueText (cashBundle3Amount, true);
						this.bundlesContainer.transform.Find ("Left/Bundle1/CostImage/Description/ClubPoints/Text").GetComponent<Text> ().text = 2.ToString ();
						this.bundlesContainer.transform.Find ("Left/Bundle1/CostImage/Description/Credits/Text").GetComponent<Text> ().text = string.Format ("{0:#,###0}", 500);

						// Same prefoffertype-to-card mapping as in Update; the chosen path is used
						// only for the highlight below.
						var offer = "Centre/Bundle2";
						if (PlayerPrefs.GetString ("prefoffertype") == "sm19_bundle_1_0") {
								offer = "Left/Bundle1";
						} else if (PlayerPrefs.GetString ("prefoffertype") == "sm19_bundle_3_0") {
								offer = "Right/Bundle3";
						} else if (PlayerPrefs.GetString ("prefoffertype") == "sm19_bundle_4_0") {
								offer = "Special/Bundle1";
						} else {
								offer = "Centre/Bundle2";
						}
			
						// With an active offer only the matching card is highlighted, and the
						// other cards keep whatever styling the prefab had. Without an offer all
						// four cards are reset to the plain colour and their badges are hidden.
						if (Game.CanHaveSpecialOffer ()) {
								this.bundlesContainer.transform.Find (offer + "/TitleBox/specialofferbg").gameObject.SetActive (true);
								this.bundlesContainer.transform.Find (offer + "/TitleBox/specialofferbg/text").GetComponent<Text> ().text = Translation.GetText ("special-offer").ToUpper ();
								// The offer colour string differs from the plain "00000088" used
								// everywhere else. Update and DrawShopScreen switch between these
								// two values.
								this.bundlesContainer.transform.Find (offer + "/CostImage/costbg").GetComponent<Image>().color = Helpers.HexToColour ("8630C5FF");
						} else {
								this.bundlesContainer.transform.Find ("Centre/Bundle2/TitleBox/specialofferbg").gameObject.SetActive (false);
								this.bundlesContainer.transform.Find ("Centre/Bundle2/CostImage/costbg").GetComponent<Image>().color = Helpers.HexToColour ("00000088");
								this.bundlesContainer.transform.Find ("Left/Bundle1/TitleBox/specialofferbg").gameObject.SetActive (false);
								this.bundlesContainer.transform.Find ("Left/Bundle1/CostImage/costbg").GetComponent<Image>().color = Helpers.HexToColour ("00000088");
								this.bundlesContainer.transform.Find ("Right/Bundle3/TitleBox/specialofferbg").gameObject.SetActive (false);
								this.bundlesContainer.transform.Find ("Right/Bundle3/CostImage/costbg").GetComponent<Image>().color = Helpers.HexToColour ("00000088");
								this.bundlesContainer.transform.Find ("Special/Bundle1/TitleBox/specialofferbg").gameObject.SetActive (false);
								this.bundlesContainer.transform.Find ("Special/Bundle1/CostImage/costbg").GetComponent<Image>().color = Helpers.HexToColour ("00000088");
						}
						// The centre, right and special cards get their titles and contents here:
						// 5, 50 and 100 club points, with credits of 2750, 6000 and 13000 in that
						// order.
						this.bundlesContainer.transform.Find ("Centre/Bundle2/TitleBox/BundleTitle").GetComponent<Text> ().text = Translation.GetText ("mega-bundle");
						this.bundlesContainer.transform.Find ("Centre/Bundle2/CostImage/Description/Cash/Text").GetComponent<Text> ().text = Helpers.GetValueText (cashBundle4Amount, true);
						this.bundlesContainer.transform.Find ("Centre/Bundle2/CostImage/Description/ClubPoints/Text").GetComponent<Text> ().text = 5.ToString ();
						this.bundlesContainer.transform.Find ("Centre/Bundle2/CostImage/Description/Credits/Text").GetComponent<Text> ().text = string.Format ("{0:#,###0}", 2750);

						this.bundlesContainer.transform.Find ("Right/Bundle3/TitleBox/BundleTitle").GetComponent<Text> ().text = Translation.GetText ("ultimate-bundle");
						this.bundlesContainer.transform.Find ("Right/Bundle3/CostImage/Description/Cash/Text").GetComponent<Text> ().text = Helpers.GetValueText (cashBundle5Amount, true);
						this.bundlesContainer.transform.Find ("Right/Bundle3/CostImage/Description/ClubPoints/Text").GetComponent<Text> ().text = 50.ToString ();
						this.bundlesContainer.transform.Find ("Right/Bundle3/CostImage/Description/Credits/Text").GetComponent<Text> ().text = string.Format ("{0:#,###0}", 6000);

						this.bundlesContainer.transform.Find ("Special/Bundle1/TitleBox/BundleTitle").GetComponent<Text> ().text = Translation.GetText ("champion-bundle");
						this.bundlesContainer.transform.Find ("Special/Bundle1/CostImage/Description/Cash/Text").GetComponent<Text> ().text = Helpers.GetValueText (cashBundle6Amount, true);
						this.bundlesContainer.transform.Find ("Special/Bundle1/CostImage/Description/ClubPoints/Text").GetComponent<Text> ().text = 100.ToString ();
						this.bundlesContainer.transform.Find ("Special/Bundle1/CostImage/Description/Credits/Text").GetComponent<Text> ().text = string.Format ("{0:#,###0}", 13000);

						// Static texts for the spotlight panel and the bundle buy buttons,
						// upper-cased after translation.
						this.playercardscontainer.transform.Find ("TitleBox/SpotLight").GetComponent<Text> ().text = Translation.GetText ("spotlight");
						this.playercardscontainer.transform.Find ("TitleBox/Description").GetComponent<Text> ().text = Translation.GetText ("next-cards");
						this.bundlesContainer.transform.Find ("Left/Bundle1/BuyNowButton/Text").GetComponent<Text> ().text = Translation.GetText ("buy-now").ToUpper ();
						this.bundlesContainer.transform.Find ("Centre/Bundle2/BuyNowButton/Text").GetComponent<Text> ().text = Translation.GetText ("buy-now").ToUpper ();
						this.bundlesContainer.transform.Find ("Right/Bundle3/BuyNowButton/Text").GetComponent<Text> ().text = Translation.GetText ("buy-now").ToUpper ();
						this.bundlesContainer.transform.Find ("Special/Bundle1/BuyNowButton/Text").GetComponent<Text> ().text = Translation.GetText ("buy-now").ToUpper ();

			
						// Each bundle button is cleared and then bound to one product. It gets the
						// discounted id when the offer is active and prefoffertype names this
						// card, otherwise the regular id. The button-text object is passed to
						// PurchaseInAppProduct along with the id.
						this.bundlesContainer.transform.Find ("Left/Bundle1/BuyNowButton").GetComponent<Button> ().onClick.RemoveAllListeners ();
						if (Game.CanHaveSpecialOffer () && PlayerPrefs.GetString ("prefoffertype") == "sm19_bundle_1_0") {
								this.bundlesContainer.transform.Find ("Left/Bundle1/BuyNowButton").GetComponent<Button> ().onClick.AddListener (() => {
										Shop.PurchaseInAppProduct ("sm19_bundle_1_0", this.bundlesContainer.transform.Find ("Left/Bundle1/BuyNowButton/Text").gameObject);
								});
						} else {
								this.bundlesContainer.transform.Find ("Left/Bundle1/BuyNowButton").GetComponent<Button> ().onClick.AddListener (() => {
										Shop.PurchaseInAppProduct ("sm19_bundle_1", this.bundlesContainer.transform.Find ("Left/Bundle1/BuyNowButton/Text").gameObject);
								});
						}
			
						this.bundlesContainer.transform.Find ("Centre/Bundle2/BuyNowButton").GetComponent<Button> ().onClick.RemoveAllListeners ();
						// The centre card takes the offer product only when prefoffertype is
						// exactly sm19_credits_1_0. Any other value binds sm19_bundle_2 here.
						if (Game.CanHaveSpecialOffer () && PlayerPrefs.GetString ("prefoffertype") == "sm19_credits_1_0") {
								this.bundlesContainer.transform.Find ("Centre/Bundle2/BuyNowButton").GetComponent<Button> ().onClick.AddListener (() => {
										Shop.PurchaseInAppProduct ("sm19_credits_1_0", this.bundlesContainer.transform.Find ("Centre/Bundle2/BuyNowButton/Text").gameObject);
								});
						} else {
								this.bundlesContainer.transform.Find ("Centre/Bundle2/BuyNowButton").GetComponent<Button> ().onClick.AddListener (() => {
										Shop.PurchaseInAppProduct ("sm19_bundle_2", this.bundlesContainer.transform.Find ("Centre/Bundle2/BuyNowButton/Text").gameObject);
								});
						}
			
						this.bundlesContainer.transform.Find ("Right/Bundle3/BuyNowButton").GetComponent<Button> ().onClick.RemoveAllListeners ();
						if (Game.CanHaveSpecialOffer () && PlayerPrefs.GetString ("prefoffertype") == "sm19_bundle_3_0") {
								this.bundlesContainer.transform.Find ("Right/Bundle3/BuyNowButton").GetComponent<Button> ().onClick.AddListener (() => {
										Shop.PurchaseInAppProduct ("sm19_bundle_3_0", this.bundlesContainer.transform.Find ("Right/Bundle3/BuyNowButton/Text").gameObject);
								});
						} else {
								this.bundlesContainer.transform.Find ("Right/Bundle3/BuyNowButton").GetComponent<Button> ().onClick.AddListener (() => {
										Shop.PurchaseInAppProduct ("sm19_bundle_3", this.bundlesContainer.transform.Find ("Right/Bundle3/BuyNowButton/Text").gameObject);
								});
						}
			
						this.bundlesContainer.transform.Find ("Special/Bundle1/BuyNowButton").GetComponent<Button> ().onClick.RemoveAllListeners ();
						if (Game.CanHaveSpecialOffer () && PlayerPrefs.GetString ("prefoffertype") == "sm19_bundle_4_0") {
								this.bundlesContainer.transform.Find ("Special/Bundle1/BuyNowButton").GetComponent<Button> ().onClick.AddListener (() => {
										Shop.PurchaseInAppProduct ("sm19_bundle_4_0", this.bundlesContainer.transform.Find ("Special/Bundle1/BuyNowButton/Text").gameObject);
								});
						} else {
								this.bundlesContainer.transform.Find ("Special/Bundle1/BuyNowButton").GetComponent<Button> ().onClick.AddListener (() => {
										Shop.PurchaseInAppProduct ("sm19_bundle_4", this.bundlesContainer.transform.Find ("Special/Bundle1/BuyNowButton/Text").gameObject);
								});
						}

						// Cash
						this.cashContainer.transform.Find ("Left/Bundle1/BuyNowButton/Text").GetComponent<Text> ().text = Translation.GetText ("buy-now").ToUpper ();
						this.cashContainer.transform.Find ("Centre/Bundle2/BuyNowButton/Text").GetComponent<Text> ().text = Translation.GetText ("buy-now").ToUpper ();
						this.cashContainer.transform.Find ("Right/Bundle3/BuyNowButton/Text").GetComponent<Text> ().text = Translation.GetText ("buy-now").ToUpper ();
						this.cashContainer.transform.Find ("Left/Bundle4/BuyNowButton/Text").GetComponent<Text> ().text = Translation.GetText ("buy-now").ToUpper ();
						this.cashContainer.transform.Find ("Centre/Bundle5/BuyNowButton/Text").GetComponent<Text> ().text = Translation.GetText ("buy-now").ToUpper ();
						this.cashContainer.transform.Find ("Right/Bundle6/BuyNowButton/Text").GetComponent<Text> ().text = Translation.GetText ("buy-now").ToUpper ();
			
						// Each lambda reads its cashBundleNAmount field at click time and passes a
						// fixed number equal to that card's Cost label. These are not cleared
						// first, so a second InitShopScreen run doubles the handlers.
						this.cashContainer.transform.Find ("Left/Bundle1/BuyNowButton").GetComponent<Button> ().onClick.AddListener (() => ModalController.ShowConfirmModalToConfirmShopPurchase (cashBundle1Amount, this.cashContainer.transform.Find ("Left/Bundle1/BuyNowButton/Text").gameObject, 250));
						this.cashContainer.transform.Find ("Centre/Bundle2/BuyNowButton").GetComponent<Button> ().onClick.AddListener (() => ModalController.ShowConfirmModalToConfirmShopPurchase (cashBundle2Amount, this.cashContainer.transform.Find ("Centre/Bundle2/BuyNowButton/Text").gameObject, 500));
						this.cashContainer.transform.Find ("Right/Bundle3/BuyNowButton").GetComponent<Button> ().onClick.AddListener (() => ModalController.ShowConfirmModalToConfirmShopPurchase (cashBundle3Amount, this.cashContainer.transform.Find ("Right/Bundle3/BuyNowButton/Text").gameObject, 1250));
						this.cashContainer.transform.Find ("Left/Bundle4/BuyNowButton").GetComponent<Button> ().onClick.AddListener (() => ModalController.ShowConfirmModalToConfirmShopPurchase (cashBundle4Amount, this.cashContainer.transform.Find ("Left/Bundle4/BuyNowButton/Text").gameObject, 2500));
						this.cashContainer.transform.Find ("Centre/Bundle5/BuyNowButton").GetComponent<Button> ().onClick.AddListener (() => ModalController.ShowConfirmModalToConfirmShopPurchase (cashBundle5Amount, this.cashContainer.transform.Find ("Centre/Bundle5/BuyNowButton/Text").gameObject, 5000));
						this.cashContainer.transform.Find ("Right/Bundle6/BuyNowButton").GetComponent<Button> ().onClick.AddListener (() => ModalController.ShowConfirmModalToConfirmShopPurchase (cashBundle6Amount, this.cashContainer.transform.Find ("Right/Bundle6/BuyNowButton/Text").gameObject, 12500));
			
						// Club Points
			
						this.clubPointsContainer.transform.Find ("Left/Bundle1/BuyNowButton").GetComponent<Button> ().onClick.AddListener (() => ModalController.ShowConfirmModalToConfirmShopPurchase (2, 125, this.clubPointsContainer.transform.Find ("Left/Bundle1/BuyNowButton/Text").gameObject));
						this.clubPointsContainer.transform.Find ("Centre/Bundle2/BuyNowButton").GetComponent<Button> ().onClick.AddListener (() => ModalController.ShowConfirmModalToConfirmShopPurchase (5, 275, this.clubPointsContainer.transform.Find ("Centre/Bundle2/BuyNowButton/Text").gameObject));
						this.clubPointsContainer.transform.Find ("Right/Bundle3/BuyNowButton").GetComponent<Button> ().onClick.AddListener (() => ModalController.ShowConfirmModalToConfirmShopPurchase (10, 500, this.clubPointsContainer.transform.Find ("Right/Bundle3/BuyNowButton/Text").gameObject));
						this.clubPointsContainer.transform.Find ("Left/Bundle4/BuyNowButton").GetComponent<Button> ().onClick.AddListener (() => ModalController.ShowConfirmModalToConfirmShopPurchase (20, 875, this.clubPointsContainer.transform.Find ("Left/Bundle4/BuyNowButton/Text").gameObject));
						this.clubPointsContainer.transform.Find ("Centre/Bundle5/BuyNowButton").GetComponent<Button> ().onClick.AddListener (() => ModalController.ShowConfirmModalToConfirmShopPurchase (50, 1875, this.clubPointsContainer.transform.Find ("Centre/Bundle5/BuyNowButton/Text").gameObject));
						this.clubPointsContainer.transform.Find ("Right/Bundle6/BuyNowButton").GetComponent<Button> ().onClick.AddListener (() => ModalController.ShowConfirmModalToConfirmShopPurchase (100, 2500, this.clubPointsContainer.transform.Find ("Right/Bundle6/BuyNowButton/Text").gameObject));

						this.clubPointsContainer.transform.Find ("Left/Bundle1/BuyNowButton/Text").GetComponent<Text> ().text = Translation.GetText ("buy-now").ToUpper ();
						this.clubPointsContainer.transform.Find ("Left/Bundle4/BuyNowButton/Text").GetComponent<Text> ().text = Translation.GetText ("buy-now").ToUpper ();
						this.clubPointsContainer.transform.Find ("Centre/Bundle2/BuyNowButton/Text").GetComponent<Text> ().text = Translation.GetText ("buy-now").ToUpper ();
						this.clubPointsContainer.transform.Find ("Centre/Bundle5/BuyNowButton/Text").GetComponent<Text> ().text = Translation.GetText ("buy-now").ToUpper ();
						this.clubPointsContainer.transform.Find ("Right/Bundle3/BuyNowButton/Text").GetComponent<Text> ().text = Translation.GetText ("buy-now").ToUpper ();
						this.clubPointsContainer.transform.Find ("Right/Bundle6/BuyNowButton/Text").GetComponent<Text> ().text = Translation.GetText ("buy-now").ToUpper ();

						// Cost labels for the club point cards, listed left column first and then
						// centre and right. They use the same format as the cash costs, so 1875
						// shows as "1,875".
						this.clubPointsContainer.transform.Find ("Left/Bundle1/BuyNowButton/Cost").GetComponent<Text> ().text = string.Format ("{0:#,###0}", 125);
						this.clubPointsContainer.transform.Find ("Left/Bundle4/BuyNowButton/Cost").GetComponent<Text> ().text = string.Format ("{0:#,###0}", 875);
						this.clubPointsContainer.transform.Find ("Centre/Bundle2/BuyNowButton/Cost").GetComponent<Text> ().text = string.Format ("{0:#,###0}", 275);
						this.clubPointsContainer.transform.Find ("Centre/Bundle5/BuyNowButton/Cost").GetComponent<Text> ().text = string.Format ("{0:#,###0}", 1875);
						this.clubPointsContainer.transform.Find ("Right/Bundle3/BuyNowButton/Cost").GetComponent<Text> ().text = string.Format ("{0:#,###0}", 500);
						this.clubPointsContainer.transform.Find ("Right/Bundle6/BuyNowButton/Cost").GetComponent<Text> ().text = string.Format ("{0:#,###0}", 2500);

						this.clubPointsContainer.transform.Find ("Left/Bundle1/CostImage/BundleTitle").GetComponent<Text> ().text = string.Format ("{0:#,###0}", 2);
						this.clubPointsContainer.transform.Find ("Left/Bundle4/CostImage/BundleTitle").GetComponent<Text> ().text = string.Format ("{0:#,###0}", 20);
						this.clubPointsContainer.transform.Find ("Centre/Bundle2/CostImage/BundleTitle").GetComponent<Text> ().text = string.Format ("{0:#,###0}", 5);
						this.clubPointsContainer.transform.Find ("Centre/Bundle5/CostImage/BundleTitle").GetComponent<Text> ().text = string.Format ("{0:#,###0}", 50);
						this.clubPointsContainer.transform.Find ("Right/Bundle3/CostImage/BundleTitle").GetComponent<Text> ().text = string.Format ("{0:#,###0}", 10);
						this.clubPointsContainer.transform.Find ("Right/Bundle6/CostImage/BundleTitle").GetComponent<Text> ().text = string.Format ("{0:#,###0}", 100);

						// Credits

						this.creditsContainer.transform.Find ("Left/Bundle1/CostImage/BundleTitle").GetComponent<Text> ().text = string.Format ("{0:#,###0}", 500);
						this.creditsContainer.transform.Find ("Left/Bundle4/CostImage/BundleTitle").GetComponent<Text> ().text = string.Format ("{0:#,###0}", 6000);
						this.creditsContainer.transform.Find ("Centre/Bundle2/CostImage/BundleTitle").GetComponent<Text> ().text = string.Format ("{0:#,###0}", 1325);
						this.creditsContainer.transform.Find ("Centre/Bundle5/CostImage/BundleTitle").GetComponent<Text> ().text = string.Format ("{0:#,###0}", 13000);
						this.creditsContainer.transform.Find ("Right/Bundle3/CostImage/BundleTitle").GetComponent<Text> ().text = string.Format ("{0:#,###0}", 2750);
						this.creditsContainer.transform.Find ("Right/Bundle6/CostImage/BundleTitle").GetComponent<Text> ().text = string.Format ("{0:#,###0}", 22500);

						this.creditsContainer.transform.Find ("Left/Bundle1/BuyNowButton/Text").GetComponent<Text> ().text = Translation.GetText ("buy-now").ToUpper ();
						this.creditsContainer.transform.Find ("Left/Bundle4/BuyNowButton/Text").GetComponent<Text> ().text = Translation.GetText ("buy-now").ToUpper ();
						this.creditsContainer.transform.Find ("Centre/Bundle2/BuyNowButton/Text").GetComponent<Text> ().text = Translation.GetText ("buy-now").ToUpper ();
						this.creditsContainer.transform.Find ("Centre/Bundle5/BuyNowButton/Text").GetComponent<Text> ().text = Translation.GetText ("buy-now").ToUpper ();
						this.creditsContainer.transform.Find ("Right/Bundle3/BuyNowButton/Text").GetComponent<Text> ().text = Translation.GetText ("buy-now").ToUpper ();
						this.creditsContainer.transform.Find ("Right/Bundle6/BuyNowButton/Text").GetComponent<Text> ().text = Translation.GetText ("buy-now").ToUpper ();

						// Price text has two sources. Non-China builds read Shop.GetShopPrices
						// keyed by product id. China builds get DrawShopPricesFromDB at the end of
						// this method. When the store prices are not available, the labels keep
						// their prefab text.
						if (!Game.instance.IsChinaBuild) {
								var Prices = Shop.GetShopPrices ();
								if (Prices != null && Prices.Count >= 9) {// Check for at least the same number of items that were requested
										// Bundles
										this.bundlesContainer.transform.Find ("Left/Bundle1/CostImage/Cost").GetComponent<Text> ().text = Prices ["sm19_bundle_1"];
										this.bundlesContainer.transform.Find ("Centre/Bundle2/CostImage/Cost").GetComponent<Text> ().text = Prices ["sm19_bundle_2"];

										// Shop Front Screen
										this.shopContainer.transform.Find ("OverviewContainer/Top/SpecialOffer/LimitedTimeShopOffer_Desktop/BottomPanel/Price/price").GetComponent<Text> ().text = Prices ["sm19_bundle_2"];
										this.shopContainer.transform.Find ("OverviewContainer/Top/SpecialOffer/LimitedTimeShopOffer_Desktop/BottomPanel/Price/Now").GetComponent<Text> ().text = Prices ["sm19_credits_1_0"];
										this.shopContainer.transform.Find ("OverviewContainer/Top/VIPOffer/vipcontainer/BottomPanel/BuyButton/Price").GetComponent<Text> ().text = Prices ["sm19_vip"];
										this.shopContainer.transform.Find ("OverviewContainer/Bottom/AdFree/BuyButton (1)/Price").GetComponent<Text> ().text = Prices ["sm19_vip"];

										// With an active offer, the cost label of the card named
										// by prefoffertype is hidden. Without one, all four cost
										// labels are shown. An unmatched prefoffertype hides none
										// of them.
										if (Game.CanHaveSpecialOffer ()) {
												switch (PlayerPrefs.GetString ("prefoffertype")) {
												case "sm19_bundle_1_0":
														this.bundlesContainer.transform.Find ("Left/Bundle1/CostImage/Cost").gameObject.SetActive (false);
														break;
												case "sm19_credits_1_0":
														this.bundlesContainer.transform.Find ("Centre/Bundle2/CostImage/Cost").gameObject.SetActive (false);
														break;
												case "sm19_bundle_3_0":
														this.bundlesContainer.transform.Find ("Right/Bundle3/CostImage/Cost").gameObject.SetActive (false);
														break;
												case "sm19_bundle_4_0":
														this.bundlesContainer.transform.Find ("Special/Bundle1/CostImage/Cost").gameObject.SetActive (false);
														break;
												}
										} else {
												this.bundlesContainer.transform.Find ("Left/Bundle1/CostImage/Cost").gameObject.SetActive (true);
												this.bundlesContainer.transform.Find ("Centre/Bundle2/CostImage/Cost").gameObject.SetActive (true);
												this.bundlesContainer.transform.Find ("Right/Bundle3/CostImage/Cost").gameObject.SetActive (true);
												this.bundlesContainer.transform.Find ("Special/Bundle1/CostImage/Cost").gameObject.SetActive (true);
										}

										// The right and special prices are written after the
										// visibility switch. Setting text on an inactive object
										// still takes effect when it is shown.
										this.bundlesContainer.transform.Find ("Right/Bundle3/CostImage/Cost").GetComponent<Text> ().text = Prices ["sm19_bundle_3"];
										this.bundlesContainer.transform.Find ("Special/Bundle1/CostImage/Cost").GetComponent<Text> ().text = Prices ["sm19_bundle_4"];

										// SM Credits
										this.creditsContainer.transform.Find ("Left/Bundle1/BuyNowButton/Cost").GetComponent<Text> ().text = Prices ["sm19_credits_1"];
										this.creditsContainer.transform.Find ("Left/Bundle4/BuyNowButton/Cost").GetComponent<Text> ().text = Prices ["sm19_credits_4"];
										this.creditsContainer.transform.Find ("Centre/Bundle2/BuyNowButton/Cost").GetComponent<Text> ().text = Prices ["sm19_credits_2"];
										this.creditsContainer.transform.Find ("Centre/Bundle5/BuyNowButton/Cost").GetComponent<Text> ().text = Prices ["sm19_credits_5"];
										this.creditsContainer.transform.Find ("Right/Bundle3/BuyNowButton/Cost").GetComponent<Text> ().text = Prices ["sm19_credits_3"];
										this.creditsContainer.transform.Find ("Right/Bundle6/BuyNowButton/Cost").GetComponent<Text> ().text = Prices ["sm19_credits_6"];
								}
						}

						// Credit packs are always bound to their regular product ids, whatever the
						// price source. Like the cash buttons they are added without clearing.
						this.creditsContainer.transform.Find ("Left/Bundle1/BuyNowButton").GetComponent<Button> ().onClick.AddListener (() => {
								Shop.PurchaseInAppProduct ("sm19_credits_1", this.creditsContainer.transform.Find ("Left/Bundle1/BuyNowButton/Text").gameObject);
						});
						this.creditsContainer.transform.Find ("Left/Bundle4/BuyNowButton").GetComponent<Button> ().onClick.AddListener (() => {
								Shop.PurchaseInAppProduct ("sm19_credits_4", this.creditsContainer.transform.Find ("Left/Bundle4/BuyNowButton/Text").gameObject);
						});
						this.creditsContainer.transform.Find ("Centre/Bundle2/BuyNowButton").GetComponent<Button> ().onClick.AddListener (() => {
								Shop.PurchaseInAppProduct ("sm19_credits_2", this.creditsContainer.transform.Find ("Centre/Bundle2/BuyNowButton/Text").gameObject);
						});
						this.creditsContainer.transform.Find ("Centre/Bundle5/BuyNowButton").GetComponent<Button> ().onClick.AddListener (() => {
								Shop.PurchaseInAppProduct ("sm19_credits_5", this.creditsContainer.transform.Find ("Centre/Bundle5/BuyNowButton/Text").gameObject);
						});
						this.creditsContainer.transform.Find ("Right/Bundle3/BuyNowButton").GetComponent<Button> ().onClick.AddListener (() => {
								Shop.PurchaseInAppProduct ("sm19_credits_3", this.creditsContainer.transform.Find ("Right/Bundle3/BuyNowButton/Text").gameObject);
						});
						this.creditsContainer.transform.Find ("Right/Bundle6/BuyNowButton").GetComponent<Button> ().onClick.AddListener (() => {
								Shop.PurchaseInAppProduct ("sm19_credits_6", this.creditsContainer.transform.Find ("Right/Bundle6/BuyNowButton/Text").gameObject);
						});
				
			
						// Runs last, so its currency-prefixed prices replace any earlier text on
						// China builds.
						if (Game.instance.IsChinaBuild) {
								DrawShopPricesFromDB ();
						}

						// Marks in the log that initialisation reached the end of the price
						// drawing.
						Game.LogConsole ("#### InitShopScreen - passed point to draw bundle prices");
				}


				/// <summary>
				/// The body is empty, so a call to it produces no output.
				/// </summary>
				public static void LogConsole (string log)
				{
				}


				/// <summary>
				/// Writes prices from Game.instance.shopPricesData.prices by position, adding a
				/// symbol derived from its currencyCode. The positions are: 0 left bundle, 1
				/// regular centre bundle, 9 discounted centre bundle, 2 right bundle, 10 special
				/// bundle, 3 to 8 credit packs, and 11 VIP.
				/// </summary>
				private void DrawShopPricesFromDB ()
				{
						Game.LogConsole ("#### DrawShopPricesFromDB - attempt to draw bundle prices");

						// If fewer than nine prices are present, the count is printed and every
						// label keeps its previous text.
						if (Game.instance.shopPricesData.prices.Count >= 9) {// Check for at least the same number of items that were requested
				
								var currencyCode = string.Empty;
								// Only four ISO codes map to a symbol. Any other code leaves
								// currencyCode as string.Empty, so the number is shown without a
								// prefix.
								switch (Game.instance.shopPricesData.currencyCode) {
								case "USD":
										currencyCode = "$";
										break;

								case "GBP":
										currencyCode = "£";
										break;

								case "EUR":
										currencyCode = "€";
										break;
						
								case "CNY":
										currencyCode = "¥";
										break;

								default:
										break;
								}

								// Canvases   
								var gameCanvas = UI.GetInstance ().gameCanvas;

								// Shop
								var shopScreen = gameCanvas.transform.Find ("shopScreen/ShopContainer").transform;
								shopScreen.Find ("BundlesContainer/Left/Bundle1/CostImage/Cost").GetComponent<Text> ().text = currencyCode + Game.instance.shopPricesData.prices [0].ToString ();
				
								// With an active offer, the centre card and the front panel's Now
								// label show price 9, and the front panel's price label shows
								// regular price 1 for comparison.
								if (Game.CanHaveSpecialOffer ()) {
										shopScreen.Find ("BundlesContainer/Centre/Bundle2/CostImage/Cost").GetComponent<Text> ().text = currencyCode + Game.instance.shopPricesData.prices [9].ToString ();
										shopScreen.Find ("OverviewContainer/Top/SpecialOffer/LimitedTimeShopOffer_Desktop/BottomPanel/Price/price").GetComponent<Text> ().text = currencyCode + Game.instance.shopPricesData.prices [1].ToString ();
										shopScreen.Find ("OverviewContainer/Top/SpecialOffer/LimitedTimeShopOffer_Desktop/BottomPanel/Price/Now").GetComponent<Text> ().text = currencyCode + Game.instance.shopPricesData.prices [9].ToString ();
								} else {
										shopScreen.Find ("BundlesContainer/Centre/Bundle2/CostImage/Cost").GetComponent<Text> ().text = currencyCode + Game.instance.shopPricesData.prices [1].ToString ();
								}
				
								shopScreen.Find ("BundlesContainer/Right/Bundle3/CostImage/Cost").GetComponent<Text> ().text = currencyCode + Game.instance.shopPricesData.prices [2].ToString ();
								shopScreen.Find ("BundlesContainer/Special/Bundle1/CostImage/Cost").GetComponent<Text> ().text = currencyCode + Game.instance.shopPricesData.prices [10].ToString ();
				
								// Credit packs take positions 3 to 8 in the order left 1, centre
								// 2, right 3, left 4, centre 5, right 6. This differs from the
								// screen's left, centre, right column layout.
								shopScreen.Find ("SMCreditsContainer/Left/Bundle1/BuyNowButton/Cost").GetComponent<Text> ().text = currencyCode + Game.instance.shopPricesData.prices [3].ToString ();
								shopScreen.Find ("SMCreditsContainer/Centre/Bundle2/BuyNowButton/Cost").GetComponent<Text> ().text = currencyCode + Game.instance.shopPricesData.prices [4].ToString ();
								shopScreen.Find ("SMCreditsContainer/Right/Bundle3/BuyNowButton/Cost").GetComponent<Text> ().text = currencyCode + Game.instance.shopPricesData.prices [5].ToString ();
								shopScreen.Find ("SMCreditsContainer/Left/Bundle4/BuyNowButton/Cost").GetComponent<Text> ().text = currencyCode + Game.instance.shopPricesData.prices [6].ToString ();
								shopScreen.Find ("SMCreditsContainer/Centre/Bundle5/BuyNowButton/Cost").GetComponent<Text> ().text = currencyCode + Game.instance.shopPricesData.prices [7].ToString ();
								shopScreen.Find ("SMCreditsContainer/Right/Bundle6/BuyNowButton/Cost").GetComponent<Text> ().text = currencyCode + Game.instance.shopPricesData.prices [8].ToString ();
								// Position 11 fills both VIP price labels.
								shopScreen.Find ("OverviewContainer/Top/VIPOffer/vipcontainer/BottomPanel/BuyButton/Price").GetComponent<Text> ().text = currencyCode + Game.instance.shopPricesData.prices [11].ToString ();
								shopScreen.Find ("OverviewContainer/Bottom/AdFree/BuyButton (1)/Price").GetComponent<Text> ().text = currencyCode + Game.instance.shopPricesData.prices [11].ToString ();

						} else {
								print ("Shop price data is missing, count = " + Game.instance.shopPricesData.prices.Count);
						}



				}

				/// <summary>
				/// Writes the bundle and credit pack prices from shopPricesData.prices as a number
				/// followed by the currency code. Nothing is written unless the price data's
				/// currencyCode equals Game.instance.fbUserCurrency.
				/// </summary>
				private void DrawShopPricesFacebook ()
				{
						if (Game.instance.shopPricesData.prices.Count >= 9) {// Check for at least the same number of items that were requested

								// Check currency matches user currency
								if (Game.instance.shopPricesData.currencyCode != Game.instance.fbUserCurrency) {
										return;
								}
				
								// GetRange over the full count returns a new list, so the
								// conversion below does not change the shared price data.
								var priceStore = Game.instance.shopPricesData.prices.GetRange (0, Game.instance.shopPricesData.prices.Count);

								// For codes other than GBP, USD or EUR, each price is multiplied
								// by Game.instance.fbUsdExchangeInverse and rounded to two
								// decimals. Example: 4.99 with a factor of 7 gives 34.93, shown as
								// "34.93" plus the code.
								if (Game.instance.shopPricesData.currencyCode != "GBP" && Game.instance.shopPricesData.currencyCode != "USD" && Game.instance.shopPricesData.currencyCode != "EUR") {
										priceStore = priceStore.Select (i => (float)Math.Round ((double)(i * Game.instance.fbUsdExchangeInverse), 2)).ToList ();
								}

								// Canvases   
								var gameCanvas = UI.GetInstance ().gameCanvas;

								// Shop

								var shopScreen = gameCanvas.transform.Find ("shopScreen/ShopContainer").transform;
								// Position 0 goes to the left bundle, 1 to the centre bundle and 2
								// to the right bundle. The special card and the VIP labels are not
								// written here. float.ToString uses the current culture's decimal
								// separator.
								shopScreen.Find ("BundlesContainer/Left/Bundle1/CostImage/Cost").GetComponent<Text> ().text = priceStore [0].ToString () + " " + Game.instance.shopPricesData.currencyCode;
				
								shopScreen.Find ("BundlesContainer/Centre/Bundle2/CostImage/Cost").GetComponent<Text> ().text = priceStore [1].ToString () + " " + Game.instance.shopPricesData.currencyCode;
				
								shopScreen.Find ("BundlesContainer/Right/Bundle3/CostImage/Cost").GetComponent<Text> ().text = priceStore [2].ToString () + " " + Game.instance.shopPricesData.currencyCode;
				
								// Credit pack positions 3 to 8 follow the same order as in
								// DrawShopPricesFromDB.
								shopScreen.Find ("SMCreditsContainer/Left/Bundle1/BuyNowButton/Cost").GetComponent<Text> ().text = priceStore [3].ToString () + " " + Game.instance.shopPricesData.currencyCode;
								shopScreen.Find ("SMCreditsContainer/Centre/Bundle2/BuyNowButton/Cost").GetComponent<Text> ().text = priceStore [4].ToString () + " " + Game.instance.shopPricesData.currencyCode;
								shopScreen.Find ("SMCreditsContainer/Right/Bundle3/BuyNowButton/Cost").GetComponent<Text> ().text = priceStore [5].ToString () + " " + Game.instance.shopPricesData.currencyCode;
								shopScreen.Find ("SMCreditsContainer/Left/Bundle4/BuyNowButton/Cost").GetComponent<Text> ().text = priceStore [6].ToString () + " " + Game.instance.shopPricesData.currencyCode;
								shopScreen.Find ("SMCreditsContainer/Centre/Bundle5/BuyNowButton/Cost").GetComponent<Text> ().text = priceStore [7].ToString () + " " + Game.instance.shopPricesData.currencyCode;
								shopScreen.Find ("SMCreditsContainer/Right/Bundle6/BuyNowButton/Cost").GetComponent<Text> ().text = priceStore [8].ToString () + " " + Game.instance.shopPricesData.currencyCode;

						}
				}


				/// <summary>
				/// True when the balance would not go below zero. Example: 100 credits with
				/// creditsToTake 100 gives 0 and returns true; with 101 it returns false.
				/// </summary>
				bool HaveEnoughCredits (int creditsToTake)
				{
						return (Game.instance.SMCredits - creditsToTake >= 0) ? true : false;      
				}


				/// <summary>
				/// Each Show method calls this before activating its own container, so exactly one
				/// content container is visible afterwards. The desktop tab strip is not in this
				/// list and stays visible.
				/// </summary>
				void hideAllContainers ()
				{
						// Hide Containers
						this.bundlesContainer.gameObject.SetActive (false);
						this.frontContainer.gameObject.SetActive (false);
						this.cashContainer.gameObject.SetActive (false);
						this.clubPointsContainer.gameObject.SetActive (false);
						this.creditsContainer.gameObject.SetActive (false);
						this.playercardscontainer.gameObject.SetActive (false);
				}


				/// <summary>
				/// Shows the VIP panel on the front page, translates its texts and binds its buy
				/// button to sm19_vip. The VIPOffer object itself is passed as the purchase's
				/// second argument.
				/// </summary>
				public void ShowVIPOffer ()
				{
						var VIPOffer = this.frontContainer.transform.Find ("Top/VIPOffer").gameObject;

						VIPOffer.SetActive (true);
						VIPOffer.transform.Find ("Title/Text").GetComponent<Text> ().text = Translation.GetText ("vip-member");
						VIPOffer.transform.Find ("vipcontainer/BottomPanel/BuyButton/Text").GetComponent<Text> ().text = Translation.GetText ("buy-now");


						// Three layouts. Mobile non-China builds show the ad-free benefit with an
						// asterisk and the footnote. Desktop hides the ad-free line and its icon.
						// Mobile China builds hide those and the footnote as well.
						if (!Game.isDesktop && !Game.instance.IsChinaBuild) {
								VIPOffer.transform.Find ("vipcontainer/BottomPanel/Info/text1").GetComponent<Text> ().text = Translation.GetText ("ad-free") + "*";
								VIPOffer.transform.Find ("vipcontainer/BottomPanel/text3 (1)").GetComponent<Text> ().text = "*" + Translation.GetText ("vip-excludes-pitchside");
						} else if (Game.isDesktop) {
								VIPOffer.transform.Find ("vipcontainer/BottomPanel/Info/text1").gameObject.SetActive (false);
								VIPOffer.transform.Find ("vipcontainer/BottomPanel/Info/image1").gameObject.SetActive (false);
						} else {
								VIPOffer.transform.Find ("vipcontainer/BottomPanel/Info/text1").gameObject.SetActive (false);
								VIPOffer.transform.Find ("vipcontainer/BottomPanel/Info/image1").gameObject.SetActive (false);
								VIPOffer.transform.Find ("vipcontainer/BottomPanel/text3 (1)").gameObject.SetActive (false);
						}
			
						// The save slot line is built as "5 x " plus the translated text, so the
						// count is fixed here and not in the translation.
						VIPOffer.transform.Find ("vipcontainer/BottomPanel/Info/text2").GetComponent<Text> ().text = Translation.GetText ("double-bonus");     
						VIPOffer.transform.Find ("vipcontainer/BottomPanel/Info/text3").GetComponent<Text> ().text = "5 x " + Translation.GetText ("save-game-slots");

						// Listeners are cleared first, so calling this again from DrawShopScreen
						// does not stack purchase handlers.
						VIPOffer.transform.Find ("vipcontainer/BottomPanel/BuyButton").GetComponent<Button> ().onClick.RemoveAllListeners ();
						VIPOffer.transform.Find ("vipcontainer/BottomPanel/BuyButton").GetComponent<Button> ().onClick.AddListener (() => {
								Shop.PurchaseInAppProduct ("sm19_vip", VIPOffer);
						});
				}

				/// <summary>
				/// Fills the front page limited-time offer panel for the bundle named by
				/// prefoffertype. It binds both that bundle card's button and the panel's button to
				/// the discounted product, sets art, titles, contents and countdown, and labels the
				/// discount. The sale percentage is the last thing written.
				/// </summary>
				public void ShowSpecialOffer ()
				{
						var SpecialOffer = this.frontContainer.transform.Find ("Top/SpecialOffer/LimitedTimeShopOffer_Desktop").gameObject;

						// Both buttons pass the offer panel object, not the button text, as the
						// second argument to PurchaseInAppProduct. The fallback branch binds the
						// centre card to sm19_credits_1_0.
						if (Game.CanHaveSpecialOffer ()) {
								if (PlayerPrefs.GetString ("prefoffertype") == "sm19_bundle_1_0") {
										this.bundlesContainer.transform.Find ("Left/Bundle1/BuyNowButton").GetComponent<Button> ().onClick.RemoveAllListeners ();
										this.bundlesContainer.transform.Find ("Left/Bundle1/BuyNowButton").GetComponent<Button> ().onClick.AddListener (() => {
												Shop.PurchaseInAppProduct ("sm19_bundle_1_0", SpecialOffer);
										});

										SpecialOffer.transform.Find ("BottomPanel/BuyButton").GetComponent<Button> ().onClick.RemoveAllListeners ();
										SpecialOffer.transform.Find ("BottomPanel/BuyButton").GetComponent<Button> ().onClick.AddListener (() => {
												Shop.PurchaseInAppProduct ("sm19_bundle_1_0", SpecialOffer);
										});
								} else if (PlayerPrefs.GetString ("prefoffertype") == "sm19_bundle_3_0") {
										this.bundlesContainer.transform.Find ("Right/Bundle3/BuyNowButton").GetComponent<Button> ().onClick.RemoveAllListeners ();
										this.bundlesContainer.transform.Find ("Right/Bundle3/BuyNowButton").GetComponent<Button> ().onClick.AddListener (() => {
												Shop.PurchaseInAppProduct ("sm19_bundle_3_0", SpecialOffer);
										});

										SpecialOffer.transform.Find ("BottomPanel/BuyButton").GetComponent<Button> ().onClick.RemoveAllListeners ();
										SpecialOffer.transform.Find ("BottomPanel/BuyButton").GetComponent<Button> ().onClick.AddListener (() => {
												Shop.PurchaseInAppProduct ("sm19_bundle_3_0", SpecialOffer);
										});
								} else if (PlayerPrefs.GetString ("prefoffertype") == "sm19_bundle_4_0") {
										this.bundlesContainer.transform.Find ("Special/Bundle1/BuyNowButton").GetComponent<Button> ().onClick.RemoveAllListeners ();
										this.bundlesContainer.transform.Find ("Special/Bundle1/BuyNowButton").GetComponent<Button> ().onClick.AddListener (() => {
												Shop.PurchaseInAppProduct ("sm19_bundle_4_0", SpecialOffer);
										});

										SpecialOffer.transform.Find ("BottomPanel/BuyButton").GetComponent<Button> ().onClick.RemoveAllListeners ();
										SpecialOffer.transform.Find ("BottomPanel/BuyButton").GetComponent<Button> ().onClick.AddListener (() => {
												Shop.PurchaseInAppProduct ("sm19_bundle_4_0", SpecialOffer);
										});
								} else {
										this.bundlesContainer.transform.Find ("Centre/Bundle2/BuyNowButton").GetComponent<Button> ().onClick.RemoveAllListeners ();
										this.bundlesContainer.transform.Find ("Centre/Bundle2/BuyNowButton").GetComponent<Button> ().onClick.AddListener (() => {
												Shop.PurchaseInAppProduct ("sm19_credits_1_0", SpecialOffer);
										});

										SpecialOffer.transform.Find ("BottomPanel/BuyButton").GetComponent<Button> ().onClick.RemoveAllListeners ();
										SpecialOffer.transform.Find ("BottomPanel/BuyButton").GetComponent<Button> ().onClick.AddListener (() => {
												Shop.PurchaseInAppProduct ("sm19_credits_1_0", SpecialOffer);
										});
								}
						} else {
								// Without an offer, the panel button goes to the bundles section
								// instead of buying anything. The bundle cards' buttons are left
								// as they are.
								SpecialOffer.transform.Find ("BottomPanel/BuyButton").GetComponent<Button> ().onClick.RemoveAllListeners ();
								SpecialOffer.transform.Find ("BottomPanel/BuyButton").GetComponent<Button> ().onClick.AddListener (() => {
										UI.GetInstance ().ChangeScreen (8, ScreenTypes.Bundles);
								});
						}

						// Same identifier test as in InitShopScreen; it swaps the panel's club
						// point and cash icons.
						if (Application.identifier.Contains ("com.jallevik.sm2018")) {
								SpecialOffer.transform.Find ("BottomPanel/BundleInfo/ClubPoints").GetComponent<Image> ().sprite = Resources.Load<Sprite> ("ChinaShop/clubpoint");
								SpecialOffer.transform.Find ("BottomPanel/BundleInfo/Cash").GetComponent<Image> ().sprite = Resources.Load<Sprite> ("ChinaShop/greencash1");
						}

						// Writes the countdown now instead of waiting for Update, so the panel
						// does not show stale time when it first appears.
						this.updateLimitedTimeCountdown ();
			
						SpecialOffer.transform.Find ("BottomPanel/BuyButton/Text").GetComponent<Text> ().text = Translation.GetText ("buy-now");
						SpecialOffer.transform.Find ("BottomPanel/Price/Was").GetComponent<Text> ().text = Translation.GetText ("was");
						SpecialOffer.transform.Find ("BottomPanel/Price/Now").GetComponent<Text> ().text = Translation.GetText ("now-only");
			
						this.frontContainer.transform.Find ("Top/SpecialOffer/Title/Text").GetComponent<Text> ().text = Translation.GetText ("special-offer");      
			
						// Cash for the fallback centre bundle comes from the base value of cash
						// bundle 4, which matches the centre card's description in InitShopScreen.
						var cashGime = Game.instance.GetCashAmount (460000000);
						var clubPointAmount = Translation.GetText ("number-of-club-points");
						clubPointAmount = Translation.TemplateReplace(clubPointAmount, new Dictionary<string, string>{{"Number", 5.ToString()}});

						if (PlayerPrefs.GetString ("prefoffertype") == "sm19_bundle_1_0") {
				
								// This test needs the identifier to be exactly the package name,
								// not just to contain it.
								if (Application.identifier == "com.jallevik.sm2018") {
										SpecialOffer.transform.Find ("BottomPanel/bundle").GetComponent<Image> ().sprite = Resources.Load<Sprite> ("ChinaShop/greenBundle1");
								} else {
										SpecialOffer.transform.Find ("BottomPanel/bundle").GetComponent<Image> ().sprite = Resources.Load<Sprite> ("ShopImages/Bundle1");
								}
								// A percentage is written here per offer type: 66, 50, 50 or 75.
								// The label is written again at the end of the method with the
								// computed discount, which replaces this value.
								this.frontContainer.transform.Find ("Top/SpecialOffer/Title/SaleImage/BundleTitle (1)").GetComponent<Text> ().text = Translation.TemplateReplace(Translation.GetText ("percent-off"), new Dictionary<string, string>{{"Number", 66.ToString()}});

								SpecialOffer.transform.Find ("BottomPanel/BundleTitle").GetComponent<Text> ().text = Translation.GetText ("super-bundle");
								var cashSuper = Game.instance.GetCashAmount (220000000);
								SpecialOffer.transform.Find ("BottomPanel/BundleInfo/BundleInfoCP").GetComponent<Text> ().text = 2.ToString ();
								SpecialOffer.transform.Find ("BottomPanel/BundleInfo/BundleInfoCredits").GetComponent<Text> ().text = string.Format ("{0:#,###0}", 500);
								// Contents match the left card in InitShopScreen: 2 club points,
								// 500 credits and the cash of base value 220000000.
								SpecialOffer.transform.Find ("BottomPanel/BundleInfo/BundleInfoCash").GetComponent<Text> ().text = Helpers.GetValueText (cashSuper, true);

						} else if (PlayerPrefs.GetString ("prefoffertype") == "sm19_bundle_3_0") {
								
								if (Application.identifier == "com.jallevik.sm2018") {
										SpecialOffer.transform.Find ("BottomPanel/bundle").GetComponent<Image> ().sprite = Resources.Load<Sprite> ("ChinaShop/greenBundle3");
								} else {
										SpecialOffer.transform.Find ("BottomPanel/bundle").GetComponent<Image> ().sprite = Resources.Load<Sprite> ("ShopImages/Bundle3");
								}
								this.frontContainer.transform.Find ("Top/SpecialOffer/Title/SaleImage/BundleTitle (1)").GetComponent<Text> ().text = Translation.TemplateReplace(Translation.GetText ("percent-off"), new Dictionary<string, string>{{"Number", 50.ToString()}});

								SpecialOffer.transform.Find ("BottomPanel/BundleTitle").GetComponent<Text> ().text = Translation.GetText ("ultimate-bundle");
								var cashUltimatea = Game.instance.GetCashAmount (1000000000);
								SpecialOffer.transform.Find ("BottomPanel/BundleInfo/BundleInfoCP").GetComponent<Text> ().text = 50.ToString ();
								SpecialOffer.transform.Find ("BottomPanel/BundleInfo/BundleInfoCredits").GetComponent<Text> ().text = string.Format ("{0:#,###0}", 6000);
								SpecialOffer.transform.Find ("BottomPanel/BundleInfo/BundleInfoCash").GetComponent<Text> ().text = Helpers.GetValueText (cashUltimatea, true);
						
						} else if (PlayerPrefs.GetString ("prefoffertype") == "sm19_bundle_4_0") {
								
								if (Application.identifier == "com.jallevik.sm2018") {
										SpecialOffer.transform.Find ("BottomPanel/bundle").GetComponent<Image> ().sprite = Resources.Load<Sprite> ("ChinaShop/greenBundle4");
								} else {
					                    SpecialOffer.transform.Find("BottomPanel/bundle").GetComponent<Image>().sprite = Resources.Load<Sprite>("ShopImages/Bundle4");
								}
								this.frontContainer.transform.Find ("Top/SpecialOffer/Title/SaleImage/BundleTitle (1)").GetComponent<Text> ().text = Translation.TemplateReplace(Translation.GetText ("percent-off"), new Dictionary<string, string>{{"Number", 50.ToString()}});

								SpecialOffer.transform.Find ("BottomPanel/BundleTitle").GetComponent<Text> ().text = Translation.GetText ("champion-bundle");
								var cashChampion = Game.instance.GetCashAmount (3000000000);
								SpecialOffer.transform.Find ("BottomPanel/BundleInfo/BundleInfoCP").GetComponent<Text> ().text = 100.ToString ();
								SpecialOffer.transform.Find ("BottomPanel/BundleInfo/BundleInfoCredits").GetComponent<Text> ().text = string.Format ("{0:#,###0}", 13000);
								SpecialOffer.transform.Find ("BottomPanel/BundleInfo/BundleInfoCash").GetComponent<Text> ().text = Helpers.GetValueText (cashChampion, true);
				
						} else {

								if (Application.identifier == "com.jallevik.sm2018") {
										SpecialOffer.transform.Find ("BottomPanel/bundle").GetComponent<Image> ().sprite = Resources.Load<Sprite> ("ChinaShop/greenBundle2");
								} else {
										SpecialOffer.transform.Find ("BottomPanel/bundle").GetComponent<Image> ().sprite = Resources.Load<Sprite> ("ShopImages/Bundle2");
								}
								this.frontContainer.transform.Find ("Top/SpecialOffer/Title/SaleImage/BundleTitle (1)").GetComponent<Text> ().text = Translation.TemplateReplace(Translation.GetText ("percent-off"), new Dictionary<string, string>{{"Number", 75.ToString()}});

								SpecialOffer.transform.Find ("BottomPanel/BundleTitle").GetComponent<Text> ().text = Translation.GetText ("mega-bundle");
								SpecialOffer.transform.Find ("BottomPanel/BundleInfo/BundleInfoCP").GetComponent<Text> ().text = 5.ToString ();
								SpecialOffer.transform.Find ("BottomPanel/BundleInfo/BundleInfoCredits").GetComponent<Text> ().text = string.Format ("{0:#,###0}", 2750);
								SpecialOffer.transform.Find ("BottomPanel/BundleInfo/BundleInfoCash").GetComponent<Text> ().text = Helpers.GetValueText (cashGime, true);
				
						}

						// Stays 0 when prices are not read, on China builds or when fewer than
						// nine prices are returned. In that case the final label shows 0 percent.
						float discount = 0;

						if (!Game.instance.IsChinaBuild) {
								var Prices = Shop.GetShopPrices ();
								if (Prices != null && Prices.Count >= 9) {// Check for at least the same number of items that were requested
				
										// Special offer & front screen special offer					
										if (PlayerPrefs.GetString ("prefoffertype") == "sm19_bundle_1_0") {
												// The panel shows the regular store price as the old
												// price and the discounted product's price as the
												// new one.
												SpecialOffer.transform.Find ("BottomPanel/Price/price").GetComponent<Text> ().text = Prices ["sm19_bundle_1"];
												SpecialOffer.transform.Find ("BottomPanel/Price/newprice").GetComponent<Text> ().text = Prices ["sm19_bundle_1_0"];

												// Drops the first character of each price string,
												// which is taken as a one-character currency symbol,
												// then parses the rest as float. Example: "$4.99"
												// and "$9.99" give 1 - 4.99/9.99 ≈ 0.5005, times 100
												// is 50.05, and the int cast gives 50. float.Parse
												// uses the current culture, and it throws
												// FormatException if the rest is not a number.
												discount = (int)((1 - float.Parse (Prices ["sm19_bundle_1_0"].Substring (1)) / float.Parse (Prices ["sm19_bundle_1"].Substring (1))) * 100);
					
										} else if (PlayerPrefs.GetString ("prefoffertype") == "sm19_bundle_3_0") {
												SpecialOffer.transform.Find ("BottomPanel/Price/price").GetComponent<Text> ().text = Prices ["sm19_bundle_3"];
												SpecialOffer.transform.Find ("BottomPanel/Price/newprice").GetComponent<Text> ().text = Prices ["sm19_bundle_3_0"];

												discount = (int)((1 - float.Parse (Prices ["sm19_bundle_3_0"].Substring (1)) / float.Parse (Prices ["sm19_bundle_3"].Substring (1))) * 100);
					
										} else if (PlayerPrefs.GetString ("prefoffertype") == "sm19_bundle_4_0") {
												SpecialOffer.transform.Find ("BottomPanel/Price/price").GetComponent<Text> ().text = Prices ["sm19_bundle_4"];
												SpecialOffer.transform.Find ("BottomPanel/Price/newprice").GetComponent<Text> ().text = Prices ["sm19_bundle_4_0"];

												discount = (int)((1 - float.Parse (Prices ["sm19_bundle_4_0"].Substring (1)) / float.Parse (Prices ["sm19_bundle_4"].Substring (1))) * 100);
					
										} else {
												SpecialOffer.transform.Find ("BottomPanel/Price/price").GetComponent<Text> ().text = Prices ["sm19_bundle_2"];
												SpecialOffer.transform.Find ("BottomPanel/Price/newprice").GetComponent<Text> ().text = Prices ["sm19_credits_1_0"];

												// The fallback compares the sm19_credits_1_0 price
												// with the regular centre bundle sm19_bundle_2.
												discount = (int)((1 - float.Parse (Prices ["sm19_credits_1_0"].Substring (1)) / float.Parse (Prices ["sm19_bundle_2"].Substring (1))) * 100);
										}
								}
						}
			
						// Replaces the per-type percentage written earlier, so the label always
						// shows the computed discount. That is 0 when no store prices were parsed.
						this.frontContainer.transform.Find ("Top/SpecialOffer/Title/SaleImage/BundleTitle (1)").GetComponent<Text> ().text = Translation.TemplateReplace(Translation.GetText ("percent-off"), new Dictionary<string, string>{{"Number", discount.ToString()}});
				}


				/// <summary>
				/// Switches the shop to one section. The Front and Bundles cases also rebuild their
				/// dynamic content; the other cases only switch the container and, on desktop,
				/// highlight the tab.
				/// </summary>
				public void DrawShopScreen (ScreenTypes screenType)
				{
						switch (screenType) {
						case ScreenTypes.Front:
								// ShowFront hides the other containers first. ShowSpotlight with
								// place 2 then only fills the front page spotlight cards and does
								// not switch containers.
								this.ShowFront ();
				
								this.ShowSpotlight (2);
				
								if (Game.isDesktop) {
										this.shopTabs.GetComponent<TabsBlue> ().TabSelectedIndex (0);
								}

								// With an offer, the offer panel is drawn and VIP users lose the
								// ad-free tile and the VIP panel. Without an offer, the offer
								// panel is hidden and the top slot is used for the VIP offer or
								// left to the spotlight.
								if (Game.CanHaveSpecialOffer ()) {
										this.ShowSpecialOffer ();

										if (Game.instance.VIP == 1) {
												this.frontContainer.transform.Find ("Bottom/AdFree").gameObject.SetActive (false);
												this.frontContainer.transform.Find ("Top/VIPOffer").gameObject.SetActive (false);
										}
				
								} else {
										// Hide it because there is no offer
										this.frontContainer.transform.Find ("Top/SpecialOffer").gameObject.SetActive (false);
					
										// Adjust layout if needed
										if (Game.instance.VIP == 0) {
												// Non-VIP users see the VIP panel at the top, so the
												// ad-free tile below is hidden to avoid offering the
												// same purchase twice.
												this.frontContainer.transform.Find ("Bottom/AdFree").gameObject.SetActive (false);
												this.ShowVIPOffer ();
										} else {
												// For VIP users both VIP entries are hidden, and the
												// spotlight grid spacing is set to -100
												// horizontally.
												this.frontContainer.transform.Find ("Bottom/AdFree").gameObject.SetActive (false);
												this.frontContainer.transform.Find ("Top/VIPOffer").gameObject.SetActive (false);
												this.frontContainer.transform.Find ("Top/Spotlight/ContentPanel").GetComponent<GridLayoutGroup> ().spacing = new Vector2 (-100, 0);
										}
								}
				

								this.frontContainer.transform.Find ("Top/Spotlight/Title/Text").GetComponent<Text> ().text = Translation.GetText ("spotlight");
								// This listener and the tile listeners below are cleared before
								// binding, because Front can be drawn many times in a session.
								this.frontContainer.transform.Find ("Top/Spotlight").GetComponent<Button> ().onClick.RemoveAllListeners ();
								this.frontContainer.transform.Find ("Top/Spotlight").GetComponent<Button> ().onClick.AddListener (() => {
										UI.GetInstance ().ChangeScreen (8, ScreenTypes.Spotlight);
								});

								this.frontContainer.transform.Find ("Bottom/Bundles/Title/Text").GetComponent<Text> ().text = Translation.GetText ("bundles");
								this.frontContainer.transform.Find ("Bottom/Cash/Title/Text").GetComponent<Text> ().text = Translation.GetText ("cash");
								this.frontContainer.transform.Find ("Bottom/ClubPoints/Title/Text").GetComponent<Text> ().text = Translation.GetText ("points");
								this.frontContainer.transform.Find ("Bottom/Credits/Title/Text").GetComponent<Text> ().text = Translation.GetText ("upgrades-sm-credits");
								this.frontContainer.transform.Find ("Bottom/AdFree/Title/Text").GetComponent<Text> ().text = Translation.GetText ("vip-member");
				
								// Desktop hides the no-ads benefit. Both platforms hide the
								// disclaimer.
								if (Game.isDesktop) {
										this.frontContainer.transform.Find ("Bottom/AdFree/Benefits/NoAds").gameObject.SetActive (false);
										this.frontContainer.transform.Find ("Bottom/AdFree/Disclaimer").gameObject.SetActive (false);  
								} else {
										this.frontContainer.transform.Find ("Bottom/AdFree/Benefits/NoAds/Text").GetComponent<Text> ().text = Translation.GetText ("ad-free");
										this.frontContainer.transform.Find ("Bottom/AdFree/Disclaimer").gameObject.SetActive (false);
								}
				
								this.frontContainer.transform.Find ("Bottom/AdFree/Benefits/FreePack/Text").GetComponent<Text> ().text = Translation.GetText ("double-bonus");
								this.frontContainer.transform.Find ("Bottom/AdFree/Benefits/SaveSlots/Text").GetComponent<Text> ().text = "5 x " + Translation.GetText ("save-game-slots");
								this.frontContainer.transform.Find ("Bottom/AdFree/BuyButton (1)/Text").GetComponent<Text> ().text = Translation.GetText ("buy-now");
			
								// The whole ad-free tile is a button that buys sm19_vip.
								this.frontContainer.transform.Find ("Bottom/AdFree").GetComponent<Button> ().onClick.RemoveAllListeners ();
								this.frontContainer.transform.Find ("Bottom/AdFree").GetComponent<Button> ().onClick.AddListener (() => {
										Shop.PurchaseInAppProduct ("sm19_vip", this.frontContainer.transform.Find ("Bottom/AdFree").gameObject);
								});
			
								// Front page tiles open their sections through ChangeScreen with
								// the matching ScreenTypes value.
								this.frontContainer.transform.Find ("Bottom/Bundles").GetComponent<Button> ().onClick.RemoveAllListeners ();
								this.frontContainer.transform.Find ("Bottom/Bundles").GetComponent<Button> ().onClick.AddListener (() => {
										UI.GetInstance ().ChangeScreen (8, ScreenTypes.Bundles);
								});
			
								this.frontContainer.transform.Find ("Bottom/Cash").GetComponent<Button> ().onClick.RemoveAllListeners ();
								this.frontContainer.transform.Find ("Bottom/Cash").GetComponent<Button> ().onClick.AddListener (() => {
										UI.GetInstance ().ChangeScreen (8, ScreenTypes.Cash);
								});
			
								this.frontContainer.transform.Find ("Bottom/ClubPoints").GetComponent<Button> ().onClick.RemoveAllListeners ();
								this.frontContainer.transform.Find ("Bottom/ClubPoints").GetComponent<Button> ().onClick.AddListener (() => {
										UI.GetInstance ().ChangeScreen (8, ScreenTypes.Points);
								});
			
								this.frontContainer.transform.Find ("Bottom/Credits").GetComponent<Button> ().onClick.RemoveAllListeners ();
								this.frontContainer.transform.Find ("Bottom/Credits").GetComponent<Button> ().onClick.AddListener (() => {
										UI.GetInstance ().ChangeScreen (8, ScreenTypes.Credits);
								});
				
								break;
						
						// Resets all four cards to plain styling before highlighting the offer
						// card. Without the reset, a card highlighted by an earlier offer type
						// would stay highlighted.
						case ScreenTypes.Bundles:
								this.ShowBundles ();
				
								if (Game.isDesktop) {
										this.shopTabs.GetComponent<TabsBlue> ().TabSelectedIndex (1);
								}

								// Set card type to default plain

								this.bundlesContainer.transform.Find ("Left/Bundle1/TitleBox/specialofferbg").gameObject.SetActive (false);
								this.bundlesContainer.transform.Find ("Left/Bundle1/CostImage/costbg").GetComponent<Image>().color = Helpers.HexToColour ("00000088");
								this.bundlesContainer.transform.Find ("Centre/Bundle2/TitleBox/specialofferbg").gameObject.SetActive (false);
								this.bundlesContainer.transform.Find ("Centre/Bundle2/CostImage/costbg").GetComponent<Image>().color = Helpers.HexToColour ("00000088");
								this.bundlesContainer.transform.Find ("Right/Bundle3/TitleBox/specialofferbg").gameObject.SetActive (false);
								this.bundlesContainer.transform.Find ("Right/Bundle3/CostImage/costbg").GetComponent<Image>().color = Helpers.HexToColour ("00000088");
								this.bundlesContainer.transform.Find ("Special/Bundle1/TitleBox/specialofferbg").gameObject.SetActive (false);
								this.bundlesContainer.transform.Find ("Special/Bundle1/CostImage/costbg").GetComponent<Image>().color = Helpers.HexToColour ("00000088");

				
				
								// Same prefoffertype-to-card mapping as elsewhere. Only the chosen
								// card gets the badge, the translated upper-case text and the
								// offer colour.
								if (Game.CanHaveSpecialOffer ()) {
										string offer = "Centre/Bundle2";

										if (PlayerPrefs.GetString ("prefoffertype") == "sm19_bundle_1_0") {
												offer = "Left/Bundle1";
										} else if (PlayerPrefs.GetString ("prefoffertype") == "sm19_bundle_3_0") {
												offer = "Right/Bundle3";
										} else if (PlayerPrefs.GetString ("prefoffertype") == "sm19_bundle_4_0") {
												offer = "Special/Bundle1";
										} else {
												offer = "Centre/Bundle2";
										}

										// Add special styles to the card that has the offer
										this.bundlesContainer.transform.Find (offer + "/TitleBox/specialofferbg").gameObject.SetActive (true);
										this.bundlesContainer.transform.Find (offer + "/TitleBox/specialofferbg/text").GetComponent<Text> ().text = Translation.GetText ("special-offer").ToUpper ();
										this.bundlesContainer.transform.Find (offer + "/CostImage/costbg").GetComponent<Image>().color = Helpers.HexToColour ("8630C5FF");
								}

								// Set up the appropriate buttons

								if (PlayerPrefs.GetString ("prefoffertype") == "sm19_bundle_1_0") {
										// Only the card named by prefoffertype is rebound here, to
										// its discounted or regular id depending on whether the
										// offer is still valid. The other cards keep the handlers
										// set by InitShopScreen or by Update's revert.
										this.bundlesContainer.transform.Find ("Left/Bundle1/BuyNowButton").GetComponent<Button> ().onClick.RemoveAllListeners ();
										if (Game.CanHaveSpecialOffer ()) {
												this.bundlesContainer.transform.Find ("Left/Bundle1/BuyNowButton").GetComponent<Button> ().onClick.AddListener (() => {
														Shop.PurchaseInAppProduct ("sm19_bundle_1_0", this.bundlesContainer.transform.Find ("Left/Bundle1/BuyNowButton/Text").gameObject);
												});
										} else {
												this.bundlesContainer.transform.Find ("Left/Bundle1/BuyNowButton").GetComponent<Button> ().onClick.AddListener (() => {
														Shop.PurchaseInAppProduct ("sm19_bundle_1", this.bundlesContainer.transform.Find ("Left/Bundle1/BuyNowButton/Text").gameObject);
												});

										}

								} else if (PlayerPrefs.GetString ("prefoffertype") == "sm19_bundle_3_0") {

										this.bundlesContainer.transform.Find ("Right/Bundle3/BuyNowButton").GetComponent<Button> ().onClick.RemoveAllListeners ();
										if (Game.CanHaveSpecialOffer ()) {
												this.bundlesContainer.transform.Find ("Right/Bundle3/BuyNowButton").GetComponent<Button> ().onClick.AddListener (() => {
														Shop.PurchaseInAppProduct ("sm19_bundle_3_0", this.bundlesContainer.transform.Find ("Right/Bundle3/BuyNowButton/Text").gameObject);
												});
										} else {
												this.bundlesContainer.transform.Find ("Right/Bundle3/BuyNowButton").GetComponent<Button> ().onClick.AddListener (() => {
														Shop.PurchaseInAppProduct ("sm19_bundle_3", this.bundlesContainer.transform.Find ("Right/Bundle3/BuyNowButton/Text").gameObject);
												});

										}

								} else if (PlayerPrefs.GetString ("prefoffertype") == "sm19_bundle_4_0") {

										this.bundlesContainer.transform.Find ("Special/Bundle1/BuyNowButton").GetComponent<Button> ().onClick.RemoveAllListeners ();
										if (Game.CanHaveSpecialOffer ()) {
												this.bundlesContainer.transform.Find ("Special/Bundle1/BuyNowButton").GetComponent<Button> ().onClick.AddListener (() => {
														Shop.PurchaseInAppProduct ("sm19_bundle_4_0", this.bundlesContainer.transform.Find ("Special/Bundle1/BuyNowButton/Text").gameObject);
												});
										} else {
												this.bundlesContainer.transform.Find ("Special/Bundle1/BuyNowButton").GetComponent<Button> ().onClick.AddListener (() => {
														Shop.PurchaseInAppProduct ("sm19_bundle_4", this.bundlesContainer.transform.Find ("Special/Bundle1/BuyNowButton/Text").gameObject);
												});

										}
				
								} else {

										this.bundlesContainer.transform.Find ("Centre/Bundle2/BuyNowButton").GetComponent<Button> ().onClick.RemoveAllListeners ();
										// The fallback binds the centre card to sm19_credits_1_0
										// while the offer is valid, which matches
										// ShowSpecialOffer's fallback.
										if (Game.CanHaveSpecialOffer ()) {
												this.bundlesContainer.transform.Find ("Centre/Bundle2/BuyNowButton").GetComponent<Button> ().onClick.AddListener (() => {
														Shop.PurchaseInAppProduct ("sm19_credits_1_0", this.bundlesContainer.transform.Find ("Centre/Bundle2/BuyNowButton/Text").gameObject);
												});
										} else {
												this.bundlesContainer.transform.Find ("Centre/Bundle2/BuyNowButton").GetComponent<Button> ().onClick.AddListener (() => {
														Shop.PurchaseInAppProduct ("sm19_bundle_2", this.bundlesContainer.transform.Find ("Centre/Bundle2/BuyNowButton/Text").gameObject);
												});
										}
				
								}
			
								// Only the matching card's cost label is rewritten, with the
								// discounted price while the offer lasts and the regular price
								// after. The other labels keep what InitShopScreen wrote.
								if (!Game.instance.IsChinaBuild) {
										var Prices = Shop.GetShopPrices ();
										if (Prices != null && Prices.Count >= 9) {// Check for at least the same number of items that were requested
												if (PlayerPrefs.GetString ("prefoffertype") == "sm19_bundle_1_0") {
														if (Game.CanHaveSpecialOffer ()) {
																this.bundlesContainer.transform.Find ("Left/Bundle1/CostImage/Cost").GetComponent<Text> ().text = Prices ["sm19_bundle_1_0"];
														} else {
																this.bundlesContainer.transform.Find ("Left/Bundle1/CostImage/Cost").GetComponent<Text> ().text = Prices ["sm19_bundle_1"];
														}
												} else if (PlayerPrefs.GetString ("prefoffertype") == "sm19_bundle_3_0") {
														if (Game.CanHaveSpecialOffer ()) {
																this.bundlesContainer.transform.Find ("Right/Bundle3/CostImage/Cost").GetComponent<Text> ().text = Prices ["sm19_bundle_3_0"];
														} else {
																this.bundlesContainer.transform.Find ("Right/Bundle3/CostImage/Cost").GetComponent<Text> ().text = Prices ["sm19_bundle_3"];
														}
												} else if (PlayerPrefs.GetString ("prefoffertype") == "sm19_bundle_4_0") {
														if (Game.CanHaveSpecialOffer ()) {
																this.bundlesContainer.transform.Find ("Special/Bundle1/CostImage/Cost").GetComponent<Text> ().text = Prices ["sm19_bundle_4_0"];
														} else {
																this.bundlesContainer.transform.Find ("Special/Bundle1/CostImage/Cost").GetComponent<Text> ().text = Prices ["sm19_bundle_4"];
														}
												} else {
														if (Game.CanHaveSpecialOffer ()) {
																this.bundlesContainer.transform.Find ("Centre/Bundle2/CostImage/Cost").GetComponent<Text> ().text = Prices ["sm19_credits_1_0"];
														} else {
																this.bundlesContainer.transform.Find ("Centre/Bundle2/CostImage/Cost").GetComponent<Text> ().text = Prices ["sm19_bundle_2"];
														}
												}
										}
								}
				// Logs that the bundle branch reached the end of its price update.
				Game.LogConsole ("#### DrawShopScreen - passed point to draw bundle prices");

								break;
						
						// The remaining sections need no extra drawing: their content was filled
						// once by InitShopScreen, so these cases only switch the container and
						// select the desktop tab.
						case ScreenTypes.Cash:
								this.ShowCash ();
				
								if (Game.isDesktop) {
										this.shopTabs.GetComponent<TabsBlue> ().TabSelectedIndex (3);
								}
								break;
						
						case ScreenTypes.Points:
								this.ShowPoints ();
				
								if (Game.isDesktop) {
										this.shopTabs.GetComponent<TabsBlue> ().TabSelectedIndex (4);
								}
								break;
						
						case ScreenTypes.Credits:
								this.ShowCredits ();
				
								if (Game.isDesktop) {
										this.shopTabs.GetComponent<TabsBlue> ().TabSelectedIndex (2);
								}
								break;
						
						case ScreenTypes.Spotlight:
								// Called with no arguments, so place 0 applies: the player-card
								// container is shown and all three cards plus the special card are
								// filled.
								this.ShowSpotlight ();
				
								if (Game.isDesktop) {
										this.shopTabs.GetComponent<TabsBlue> ().TabSelectedIndex (5);
								}
								break;
						}
				}


				/// <summary>
				/// Picks three spotlight players and one special player, caches their ids in
				/// PlayerPrefs, and draws them in one of three places. Place 0 is the spotlight
				/// section, which is shown first. Place 1 draws into the screen argument, which
				/// must not be null. Place 2 draws into the front page spotlight panel. The picks
				/// are reused until the hour seed, the save slot or an empty cached id forces a
				/// fresh choice.
				/// </summary>
				public void ShowSpotlight (int spotlightPlace = 0, GameObject screen = null)
				{
						// Only place 0 switches containers, so drawing the front page preview or
						// an external screen does not hide what the user is looking at.
						if (spotlightPlace == 0) {
								hideAllContainers ();
								this.playercardscontainer.gameObject.SetActive (true);
						}

						// Define boundaries for same day on changing time from one save to another saving
						var daterandom = ((DateTime.Now.Hour + 1) * DateTime.Now.DayOfYear);
						var spotlightID1 = 0;
						var spotlightID2 = 0;
						var spotlightID3 = 0;
			
						var specialPlayerID = 0;
			
						bool forceRefresh = false;
			
						// daterandom uses local time: (Hour + 1) * DayOfYear. Example: 14:xx on
						// day 40 gives 15 * 40 = 600. A stored seed different from this value
						// means the picks are from another hour.
						if (daterandom != PlayerPrefs.GetInt ("spotlightseed")) {
								forceRefresh = true;
						}
			
						// Picks are tied to the save slot, because the candidates depend on the
						// managed club and the league data of that save.
						if (Save.currentSlot != PlayerPrefs.GetInt ("spotlightsave")) {
								forceRefresh = true;
						}
			
						// PlayerPrefs.GetInt returns 0 for a missing key, so the first run after
						// install reads zeros and falls into the refresh.
						spotlightID1 = PlayerPrefs.GetInt ("spotlight1");
						spotlightID2 = PlayerPrefs.GetInt ("spotlight2");
						spotlightID3 = PlayerPrefs.GetInt ("spotlight3");
						specialPlayerID = PlayerPrefs.GetInt ("spotlightspecial");
			
						// Generet a new one if it's never been set
						if (spotlightID1 == 0 || spotlightID2 == 0 || spotlightID3 == 0 || specialPlayerID == 0) {
								// When no special player is found, -1 is stored for it, not 0, so
								// that outcome alone does not force a refresh every time.
								forceRefresh = true;
						}
			
						if (forceRefresh) {
								var managedClubID = Game.instance.ManagedClub [Game.instance.g_currUser].ClubID;

								// teamRating is the starting rating floor for the regular picks
								// and, after the clamp below, the base for the special pick.
								var teamRating = (int)Shop.AverageTeamRatingForShopPrices ();
				
								// Get some players that are nearer to your rating and are still allowed to be bought
				
								// Get list of valid clubs to buy players from and their associations and filter
								List<int> likelyPlayers = new List<int> ();
								List<int> likelyPlayers2 = new List<int> ();

								// Club ids from every non-null continental competition. Clubs
								// listed there qualify even if their association is not among the
								// chosen countries.
								List<short> speciesCheck = new List<short> ();

								foreach (ContinentalComp spec in Game.instance.g_continentalCompetitions.Values) {
										if (spec != null) {
												speciesCheck.AddRange (spec.clubs);
										}
								}
				
								List<int> associateCheck = Game.instance.ChosenCountries;
								int thresold = teamRating;


								// Scans every club in the allowed associations or competitions
								// except the managed one, collecting players at or above the
								// floor. The floor drops by one after each full pass until at
								// least three entries exist. The list is not cleared between
								// passes, so a player found earlier is added again on each later
								// pass, and duplicate ids can be picked.
								do {
										foreach (short clubID in Game.instance.g_ClubData.Keys) {

												if (associateCheck.Contains ((int)Club.GetAssociationID (clubID)) || speciesCheck.Contains(clubID)) {
														if (clubID != managedClubID) {
							
																var tmpPlayerList = new List<int> ();
																tmpPlayerList = Club.GetPlayers (clubID);
																for (int c = 0; c < tmpPlayerList.Count; c++) {
																		// A candidate must meet the floor, not be on loan,
																		// not belong to the managed club (checked again per
																		// player) and not be transfer-banned.
																		if (Player.GetRating (tmpPlayerList [c]) >= thresold && PlayerData.GetOnLoan (tmpPlayerList [c]) == false && Player.GetClubID (tmpPlayerList [c]) != managedClubID && !Transfers.playerIsTransferBanned (tmpPlayerList [c])) {
																				likelyPlayers.Add (tmpPlayerList [c]);
																		}
																}
														}
												} 
										}
										thresold -= 1;
								} while (likelyPlayers.Count < 3);
				
								// Randomly fill the 3 card spaces
								var random1 = 0;
								var random2 = 0;
								var random3 = 0;
								var random4 = 1;
								// Saves the shared generator's seed and reseeds it with
								// daterandom, so the same hour and candidate list give the same
								// picks. The seed is restored after both draws so that other users
								// of Game.instance.Random continue their own sequence.
								var seed = Game.instance.Random.GetSeed ();
								Game.instance.Random.SetSeed (daterandom);
								likelyPlayers.SeededShuffle<int> ();
    
								// Tries up to Count times to draw three distinct indices. If no
								// distinct triple comes up, the last draws are kept even if they
								// repeat, and the drawing code hides repeated cards.
								for (int i = 0; i < likelyPlayers.Count; ++i) {
										random1 = Game.instance.Random.GetRand () % likelyPlayers.Count;
										random2 = Game.instance.Random.GetRand () % likelyPlayers.Count;
										random3 = Game.instance.Random.GetRand () % likelyPlayers.Count;
										if (random1 != random2 && random2 != random3 && random1 != random3) {
												break;
										}
								}

								// The floor is capped at 90, so the special search below starts no
								// higher than 100.
								if (teamRating > 90)
										teamRating = 90;
				
								// Looks for stronger players first: the floor starts at teamRating
								// + 10 and falls to teamRating + 1. The list holds at most 20
								// distinct ids. Example: teamRating 95 is capped to 90, so passes
								// require 100, then 99, down to 91.
								for (int i = 10; i > 0; i--) {
										for (var c = 0; c < Transfers.g_bigPlayersList.Count; c++) {
												// Besides the rating, a special candidate must have
												// a known name, play for another club, not be
												// transfer-banned and not be on loan.
												if (Player.GetName (Transfers.g_bigPlayersList [c], false) != Translation.GetText ("string-Unknown") && Player.GetClubID (Transfers.g_bigPlayersList [c]) != managedClubID && Player.GetRating (Transfers.g_bigPlayersList [c]) >= teamRating + i && !Transfers.playerIsTransferBanned (Transfers.g_bigPlayersList [c]) && PlayerData.GetOnLoan(Transfers.g_bigPlayersList [c]) == false && (likelyPlayers2.Count < 20 && !likelyPlayers2.Contains (Transfers.g_bigPlayersList [c]))) {
														likelyPlayers2.Add (Transfers.g_bigPlayersList [c]);
												}
										}
								}
								
								// Tries to draw a special player who differs from all three
								// regular picks. If the list is empty the loop never runs and
								// random4 keeps its starting value 1. With one entry, random4
								// becomes 0.
								for (int i = 0; i < likelyPlayers2.Count; ++i) {
										random4 = Game.instance.Random.GetRand () % likelyPlayers2.Count;
										if (likelyPlayers2 [random4] != likelyPlayers [random1] && likelyPlayers [random2] != likelyPlayers2 [random4] && likelyPlayers2 [random4] != likelyPlayers [random3]) {
												break;
										}
								}

								Game.instance.Random.SetSeed (seed);
				
								spotlightID1 = likelyPlayers [random1];
								spotlightID2 = likelyPlayers [random2];
								spotlightID3 = likelyPlayers [random3];
								// An empty special list leaves random4 at 1, and 0 > 1 is false,
								// so -1 marks that there is no special card.
								if (likelyPlayers2.Count > random4) {
										specialPlayerID = likelyPlayers2 [random4];
								} else {
										specialPlayerID = -1;
								}
				
								// Save Random Seeds
								PlayerPrefs.SetInt ("spotlightsave", Save.currentSlot);
								// The seed, the slot and the four ids are stored together, so the
								// next call can reuse them without searching again.
								PlayerPrefs.SetInt ("spotlightseed", daterandom);
								PlayerPrefs.SetInt ("spotlight1", likelyPlayers [random1]);
								PlayerPrefs.SetInt ("spotlight2", likelyPlayers [random2]);
								PlayerPrefs.SetInt ("spotlight3", likelyPlayers [random3]);
								PlayerPrefs.SetInt ("spotlightspecial", specialPlayerID);
						} else {
								// Reloads the cached ids, which were already read above, so the
								// values stay as they were.
								spotlightID1 = PlayerPrefs.GetInt ("spotlight1");
								spotlightID2 = PlayerPrefs.GetInt ("spotlight2");
								spotlightID3 = PlayerPrefs.GetInt ("spotlight3");
								specialPlayerID = PlayerPrefs.GetInt ("spotlightspecial");
						}
			
						// Stays 0 when there is no special player, so no value lookup is made for
						// id -1.
						var valSpecial = 0;
			
						if (specialPlayerID != -1)
								valSpecial = (int)Player.GetCreditPlayerValue (Player.GetValueForShop (specialPlayerID, Game.instance.CurrentDate));
			
						// Credit prices for the three regular picks, derived from each player's
						// shop value on the current game date.
						var val1 = (int)Player.GetCreditPlayerValue (Player.GetValueForShop (spotlightID1, Game.instance.CurrentDate));
						var val2 = (int)Player.GetCreditPlayerValue (Player.GetValueForShop (spotlightID2, Game.instance.CurrentDate));
						var val3 = (int)Player.GetCreditPlayerValue (Player.GetValueForShop (spotlightID3, Game.instance.CurrentDate));
			
						var newval1 = (int)Player.GetNewCreditPlayerValueSpotlight (Player.GetValueForShop (spotlightID1, Game.instance.CurrentDate));
						var newval2 = (int)Player.GetNewCreditPlayerValueSpotlight (Player.GetValueForShop (spotlightID2, Game.instance.CurrentDate));
						var newval3 = (int)Player.GetNewCreditPlayerValueSpotlight (Player.GetValueForShop (spotlightID3, Game.instance.CurrentDate));
			
						// Update the card contents				
						if (spotlightPlace == 1) { // It's from spotlight screen
								// Place 1 fills the cards under the caller's screen object. The
								// Animator OffSet values run 0.8, 0.6, 0.4, 0.2 from the special
								// card through the third card. No card here is hidden because of a
								// repeated id.
								if (spotlightID1 > 0) {
										var spotlightcards = screen.transform.Find ("Rewards/Slots/Spotlight/cards").gameObject;
					
										if (specialPlayerID != -1) {
												spotlightcards.transform.Find ("card").gameObject.SetActive (true);
												spotlightcards.transform.Find ("card/PlayerNameBox/Text").GetComponent<Text> ().text = Player.GetName (specialPlayerID, false);
												spotlightcards.transform.Find ("card").GetComponent<Animator> ().SetFloat ("OffSet", 0.8f);
												spotlightcards.transform.Find ("card").GetComponent<PlayerCard> ().GetPlayerImage (specialPlayerID);
										} else {
												spotlightcards.transform.Find ("card").gameObject.SetActive (false);
										}
					
										spotlightcards.transform.Find ("card (1)/PlayerNameBox/Text").GetComponent<Text> ().text = Player.GetName (spotlightID1, false);
										spotlightcards.transform.Find ("card (1)").GetComponent<Animator> ().SetFloat ("OffSet", 0.6f);
										spotlightcards.transform.Find ("card (1)").GetComponent<PlayerCard> ().GetPlayerImage (spotlightID1);
					
										spotlightcards.transform.Find ("card (2)/PlayerNameBox/Text").GetComponent<Text> ().text = Player.GetName (spotlightID2, false);
										spotlightcards.transform.Find ("card (2)").GetComponent<Animator> ().SetFloat ("OffSet", 0.4f);
										spotlightcards.transform.Find ("card (2)").GetComponent<PlayerCard> ().GetPlayerImage (spotlightID2);
					
										spotlightcards.transform.Find ("card (3)/PlayerNameBox/Text").GetComponent<Text> ().text = Player.GetName (spotlightID3, false);
										spotlightcards.transform.Find ("card (3)").GetComponent<Animator> ().SetFloat ("OffSet", 0.2f);
										spotlightcards.transform.Find ("card (3)").GetComponent<PlayerCard> ().GetPlayerImage (spotlightID3);
					
								} else {
										screen.transform.Find ("Rewards/Slots/Spotlight/Cards").gameObject.SetActive (false);
								}
				
						} else if (spotlightPlace == 2) { // It's from the shop main screen 
								if (spotlightID1 > 0) {
										// Place 2 fills the front page grid. PlayerCard0 holds the
										// special player and PlayerCard1 to PlayerCard3 hold the
										// regular picks; each card's attribute panel is set up
										// before its details and attributes are drawn.
										var spotlightcards = this.frontContainer.transform.Find ("Top/Spotlight/ContentPanel/PlayerCard0").gameObject;
					
										if (specialPlayerID != -1) {
												spotlightcards.SetActive (true);								
												spotlightcards.GetComponent<PlayerCard>().InitAttributesPanel();
												spotlightcards.GetComponent<PlayerCard> ().FillPlayerDetails (specialPlayerID);
												spotlightcards.GetComponent<PlayerCard> ().DrawPlayerMiniAttributes (specialPlayerID, true);
												spotlightcards.GetComponent<PlayerCard> ().GetPlayerImage (specialPlayerID);
										} else {
												spotlightcards.SetActive (false);
										}
					
										spotlightcards = this.frontContainer.transform.Find ("Top/Spotlight/ContentPanel/PlayerCard1").gameObject;
										spotlightcards.GetComponent<PlayerCard>().InitAttributesPanel();
										spotlightcards.GetComponent<PlayerCard> ().FillPlayerDetails (spotlightID1);
										spotlightcards.GetComponent<PlayerCard> ().DrawPlayerMiniAttributes (spotlightID1, true);
										spotlightcards.GetComponent<PlayerCard> ().GetPlayerImage (spotlightID1);
					
										// A repeated id hides the later card, so the same player
										// is never shown twice. This handles the duplicates the
										// candidate loop can produce.
										if (spotlightID1 == spotlightID2) {
												this.frontContainer.transform.Find ("Top/Spotlight/ContentPanel/PlayerCard2").gameObject.SetActive (false);
										} else {
												spotlightcards = this.frontContainer.transform.Find ("Top/Spotlight/ContentPanel/PlayerCard2").gameObject;
												spotlightcards.GetComponent<PlayerCard>().InitAttributesPanel();
												spotlightcards.GetComponent<PlayerCard> ().FillPlayerDetails (spotlightID2);
												spotlightcards.GetComponent<PlayerCard> ().DrawPlayerMiniAttributes (spotlightID2, true);
												spotlightcards.GetComponent<PlayerCard> ().GetPlayerImage (spotlightID2);
										}
					
										if (spotlightID2 == spotlightID3 || spotlightID1 == spotlightID3) {
												this.frontContainer.transform.Find ("Top/Spotlight/ContentPanel/PlayerCard3").gameObject.SetActive (false);
										} else {
												spotlightcards = this.frontContainer.transform.Find ("Top/Spotlight/ContentPanel/PlayerCard3").gameObject;
												spotlightcards.GetComponent<PlayerCard>().InitAttributesPanel();
												spotlightcards.GetComponent<PlayerCard> ().FillPlayerDetails (spotlightID3);
												spotlightcards.GetComponent<PlayerCard> ().DrawPlayerMiniAttributes (spotlightID3, true);
												spotlightcards.GetComponent<PlayerCard> ().GetPlayerImage (spotlightID3);
										}
								} else {
										this.frontContainer.transform.Find ("Top/Spotlight").gameObject.SetActive (false);
								}
						} else {
			
								// Update card 0

								if (spotlightID1 > 0) {
										// Place 0 is the spotlight section. Each card opens the
										// player page when clicked and its button opens a purchase
										// confirmation. Every listener is cleared first, because
										// this runs again on each refresh.
										var spotlightcard = this.playercardscontainer.transform.Find ("Star/Bundle1/PlayerCard").gameObject;
					
										if (specialPlayerID != -1) {
												this.playercardscontainer.transform.Find ("Star/Bundle1").gameObject.SetActive (true);
					
												spotlightcard.GetComponent<Button> ().onClick.RemoveAllListeners ();
												spotlightcard.GetComponent<Button> ().onClick.AddListener (() => {
														UI.GetInstance ().ShowPlayerPage (specialPlayerID);
												});
												this.playercardscontainer.transform.Find ("Star/Bundle1/CostImage/OldCost").GetComponent<Text> ().text = string.Format ("{0:#,###0}", valSpecial);
												// The new price is three quarters of the credit
												// value with integer division applied first.
												// Example: 1000 / 4 * 3 = 750, and 1001 also gives
												// 750 because 1001 / 4 is 250.
												this.playercardscontainer.transform.Find ("Star/Bundle1/NewCost/OldCost").GetComponent<Text> ().text = string.Format ("{0:#,###0}", valSpecial / 4 * 3);
						
												this.playercardscontainer.transform.Find ("Star/Bundle1/BuyNowButton").GetComponent<Button> ().onClick.RemoveAllListeners ();
												this.playercardscontainer.transform.Find ("Star/Bundle1/BuyNowButton").GetComponent<Button> ().onClick.AddListener (() => {
														ModalController.ShowConfirmModalToConfirmPurchase (specialPlayerID, Player.GetClubID (specialPlayerID), 4);
												});
												this.playercardscontainer.transform.Find ("Star/Bundle1/BuyNowButton/Text").GetComponent<Text> ().text = Translation.GetText ("buy-now").ToUpper ();
											
												spotlightcard.GetComponent<PlayerCard>().InitAttributesPanel();
												spotlightcard.GetComponent<PlayerCard> ().FillPlayerDetails (specialPlayerID);
												spotlightcard.GetComponent<PlayerCard> ().DrawPlayerMiniAttributes (specialPlayerID, true);
												spotlightcard.GetComponent<PlayerCard> ().GetPlayerImage (specialPlayerID);
										} else {
												this.playercardscontainer.transform.Find ("Star/Bundle1").gameObject.SetActive (false);
				
										}
					
										spotlightcard = this.playercardscontainer.transform.Find ("Left/Bundle1/PlayerCard").gameObject;
				
										spotlightcard.GetComponent<Button> ().onClick.RemoveAllListeners ();
										spotlightcard.GetComponent<Button> ().onClick.AddListener (() => {
												UI.GetInstance ().ShowPlayerPage (spotlightID1);
										});
										this.playercardscontainer.transform.Find ("Left/Bundle1/CostImage/OldCost").GetComponent<Text> ().text = string.Format ("{0:#,###0}", val1);
										this.playercardscontainer.transform.Find ("Left/Bundle1/NewCost/OldCost").GetComponent<Text> ().text = string.Format ("{0:#,###0}", val1 / 4 * 3);
					
										this.playercardscontainer.transform.Find ("Left/Bundle1/BuyNowButton").GetComponent<Button> ().onClick.RemoveAllListeners ();
										this.playercardscontainer.transform.Find ("Left/Bundle1/BuyNowButton").GetComponent<Button> ().onClick.AddListener (() => {
												ModalController.ShowConfirmModalToConfirmPurchase (spotlightID1, Player.GetClubID (spotlightID1), 4);
										});
										this.playercardscontainer.transform.Find ("Left/Bundle1/BuyNowButton/Text").GetComponent<Text> ().text = Translation.GetText ("buy-now").ToUpper ();
										spotlightcard.GetComponent<PlayerCard>().InitAttributesPanel();
										spotlightcard.GetComponent<PlayerCard> ().FillPlayerDetails (spotlightID1);
										spotlightcard.GetComponent<PlayerCard> ().DrawPlayerMiniAttributes (spotlightID1, true);
										spotlightcard.GetComponent<PlayerCard> ().GetPlayerImage (spotlightID1);
					
					
										// Update card 1
					
										if (spotlightID1 == spotlightID2) {
												// Repeats hide the centre or right column. The
												// non-repeat branch switches the column back on,
												// because an earlier refresh may have hidden it.
												this.playercardscontainer.transform.Find ("Centre").gameObject.SetActive (false);
										} else {
												this.playercardscontainer.transform.Find ("Centre").gameObject.SetActive (true);
												spotlightcard = this.playercardscontainer.transform.Find ("Centre/Bundle1/PlayerCard").gameObject;
						
												spotlightcard.GetComponent<Button> ().onClick.RemoveAllListeners ();
												spotlightcard.GetComponent<Button> ().onClick.AddListener (() => {
														UI.GetInstance ().ShowPlayerPage (spotlightID2);
												});
												this.playercardscontainer.transform.Find ("Centre/Bundle1/CostImage/OldCost").GetComponent<Text> ().text = string.Format ("{0:#,###0}", val2);
												this.playercardscontainer.transform.Find ("Centre/Bundle1/NewCost/OldCost").GetComponent<Text> ().text = string.Format ("{0:#,###0}", val2 / 4 * 3);
												this.playercardscontainer.transform.Find ("Centre/Bundle1/BuyNowButton").GetComponent<Button> ().onClick.RemoveAllListeners ();
												this.playercardscontainer.transform.Find ("Centre/Bundle1/BuyNowButton").GetComponent<Button> ().onClick.AddListener (() => {
														ModalController.ShowConfirmModalToConfirmPurchase (spotlightID2, Player.GetClubID (spotlightID2), 4);
												});
												this.playercardscontainer.transform.Find ("Centre/Bundle1/BuyNowButton/Text").GetComponent<Text> ().text = Translation.GetText ("buy-now").ToUpper ();
												spotlightcard.GetComponent<PlayerCard>().InitAttributesPanel();
												spotlightcard.GetComponent<PlayerCard> ().FillPlayerDetails (spotlightID2);										
												spotlightcard.GetComponent<PlayerCard> ().DrawPlayerMiniAttributes (spotlightID2, true);
												spotlightcard.GetComponent<PlayerCard> ().GetPlayerImage (spotlightID2);
										}
					
										// Update card 2
					
										if (spotlightID2 == spotlightID3 || spotlightID1 == spotlightID3) {
												this.playercardscontainer.transform.Find ("Right").gameObject.SetActive (false);
										} else {
												this.playercardscontainer.transform.Find ("Right").gameObject.SetActive (true);
												spotlightcard = this.playercardscontainer.transform.Find ("Right/Bundle1/PlayerCard").gameObject;
						
												spotlightcard.GetComponent<Button> ().onClick.RemoveAllListeners ();
												spotlightcard.GetComponent<Button> ().onClick.AddListener (() => {
														UI.GetInstance ().ShowPlayerPage (spotlightID3);
												});
												this.playercardscontainer.transform.Find ("Right/Bundle1/CostImage/OldCost").GetComponent<Text> ().text = string.Format ("{0:#,###0}", val3);
												this.playercardscontainer.transform.Find ("Right/Bundle1/NewCost/OldCost").GetComponent<Text> ().text = string.Format ("{0:#,###0}", val3 / 4 * 3);
						
												this.playercardscontainer.transform.Find ("Right/Bundle1/BuyNowButton").GetComponent<Button> ().onClick.RemoveAllListeners ();
												this.playercardscontainer.transform.Find ("Right/Bundle1/BuyNowButton").GetComponent<Button> ().onClick.AddListener (() => {
														ModalController.ShowConfirmModalToConfirmPurchase (spotlightID3, Player.GetClubID (spotlightID3), 4);
												});
												this.playercardscontainer.transform.Find ("Right/Bundle1/BuyNowButton/Text").GetComponent<Text> ().text = Translation.GetText ("buy-now").ToUpper ();
												spotlightcard.GetComponent<PlayerCard>().InitAttributesPanel();
												spotlightcard.GetComponent<PlayerCard> ().FillPlayerDetails (spotlightID3);										
												spotlightcard.GetComponent<PlayerCard> ().DrawPlayerMiniAttributes (spotlightID3, true);
												spotlightcard.GetComponent<PlayerCard> ().GetPlayerImage (spotlightID3);
										}
								} else {
										this.playercardscontainer.transform.Find ("Left").gameObject.SetActive (false);
								}
						}
				}

				/// <summary>
				/// Each Show method hides all content containers through hideAllContainers and then
				/// activates one. They do not touch labels or buttons; DrawShopScreen does that
				/// after calling them.
				/// </summary>
				public void ShowFront ()
				{
						hideAllContainers ();
						this.frontContainer.gameObject.SetActive (true);
				}

				public void ShowBundles ()
				{
						hideAllContainers ();
						this.bundlesContainer.gameObject.SetActive (true);
				}

				public void ShowCash ()
				{
						hideAllContainers ();
						this.cashContainer.gameObject.SetActive (true);
				}

				public void ShowPoints ()
				{
						hideAllContainers ();
						this.clubPointsContainer.gameObject.SetActive (true);
				}

				public void ShowCredits ()
				{
						hideAllContainers ();
						this.creditsContainer.gameObject.SetActive (true);
				}
		}
}
