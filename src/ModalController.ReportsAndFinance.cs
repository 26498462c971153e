/*
 * Builds and shows several modal dialogs: the age-confirmation submit, bug and error reports, a
 * first-team swap picker, a wage/transfer budget split editor and a test viewer for club finances
 * and league ratings. Each Show method loads a prefab, either straight from Resources or through
 * UI.LoadScreenFromAssetBundleOrResources, and hands it to DisplayModal. It then finds child
 * objects by hard-coded hierarchy paths to set translated text and attach listeners, so renaming a
 * prefab child breaks these lookups at runtime. Club state is read from Game.instance.ManagedClub,
 * indexed by g_currUser. The test modal draws through DrawTeamTestFinances, whose league-rating
 * rows call back into it to show one league's clubs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace cyberio {
	public partial class ModalController : MonoBehaviour {

		/// <summary>
		/// Saves the picked date of birth when a picker exists, then posts the flag to the server
		/// with an empty callback, so the response and any failure are ignored. The same "1"/"0"
		/// value is written to PlayerPrefs whatever the server does.
		/// </summary>
		private void SubmitIsOver18(bool isOver18)
		{
			if (DateOfBirthPicker.GetInstance() != null)
				DateOfBirthPicker.GetInstance().SaveDOBToPlayerPrefs();

			AjaxRequest ajax = new AjaxRequest ();
			Dictionary<string, string> dataPost = new Dictionary<string, string> ();
			dataPost.Add ("action", "setIsOver18");
			dataPost.Add ("isover18", isOver18 ? "1" : "0");
			dataPost.Add ("custid", PlayerPrefs.GetString("prefservercid"));

			ajax.Post (dataPost, delegate(WWW wwwRes) {}
			);

			PlayerPrefs.SetString("isover18", isOver18 ? "1" : "0");
		}

		/// <summary>
		/// Returns false when no DateOfBirthPicker instance exists, so a missing picker counts as
		/// under 18.
		/// </summary>
		private bool CalculateIfOver18()
		{
			bool isOver18 = false;
			if (DateOfBirthPicker.GetInstance() != null)
			{
				DateTime birthDate = DateOfBirthPicker.GetInstance().GetSelectedDOB();
				DateTime today = DateTime.Today;
				// The year difference overshoots by one when this year's birthday has not come
				// yet. Example: born in June of year Y, today in March of Y+18. The age starts at
				// 18, today.AddYears(-18) falls in March of Y, the birth date is later, so the age
				// drops to 17 and the result is false.
				int age = today.Year - birthDate.Year;
				if (birthDate > today.AddYears(-age)) age--;

				isOver18 = age >= 18;
			}

			return isOver18;
		}

		/// <summary>
		/// Returns early when DisplayModal yields null. The check is against string.Empty, so a
		/// null message also passes and is forwarded to DefaultToReportBug.
		/// </summary>
		public void ShowSubmitBetaBugModal(string defaultErrorMessage = ""){
			GameObject Modal = Resources.Load<GameObject> ("Modals/SubmitBetaBugReport");
			GameObject newModal = DisplayModal (Modal, Translation.GetText("beta-report"));
			if (newModal == null)
				return;
			if (defaultErrorMessage != string.Empty) {
				newModal.GetComponent<HelpSubmitBetaBugReport> ().DefaultToReportBug (defaultErrorMessage);
			}
		}

		/// <summary>
		/// LoadScreenFromAssetBundleOrResources both fills the ref argument and returns the prefab.
		/// The result is assigned back to Modal either way.
		/// </summary>
		public void showSubmitBugModal(){
			GameObject Modal = null;
			Modal = UI.GetInstance ().LoadScreenFromAssetBundleOrResources (ref Modal, "SubmitBugModal", "Modals");
			GameObject newModal = DisplayModal (Modal, Translation.GetText("bug-report"));
			if (newModal == null)
				return;
			
			newModal.transform.Find ("BottomPanel/HelpMenu/HelpPanel/Panel/Text").GetComponent<Text> ().text = Translation.GetText ("help");
			newModal.transform.Find ("BottomPanel/HelpMenu/HelpPanel/HelpMenuView/HelpInfoPanel/FaqBtn/Text").GetComponent<Text> ().text = Translation.GetText ("frequently-asked-questions");
			// The translated template has its {Number} placeholder filled with "0" before it is
			// shown in the info panel.
			string tempText = Translation.TemplateReplace(Translation.GetText ("enter-bug-description"),new Dictionary<string, string>(){{"Number","0"}});
			newModal.transform.Find ("BottomPanel/ScrollView/InfoPanel/Text").GetComponent<Text> ().text = tempText;
			newModal.transform.Find ("BottomPanel/ScrollView/InfoPanel/InputField/SubmitBtn/Text").GetComponent<Text> ().text = Translation.GetText ("confirm");
			// Help is wired to the submit view, the support-ticket view and the shared HelpModel
			// singleton. All of them must exist at these paths in the prefab.
			newModal.GetComponent<Help>().Init(newModal.transform.Find("BottomPanel/ScrollView").GetComponent<HelpSubmitBugView>(), newModal.transform.Find("BottomPanel/SupportTicketView").GetComponent<HelpSupportTicketView>(), HelpModel.GetInstance());

		}

		/// <summary>
		/// Shows the end-of-season error dialog. Its confirm button sends the stored error log as a
		/// bug report.
		/// </summary>
		public void showSendErrorReportModal() {

			GameObject Modal = null;
			Modal = UI.GetInstance().LoadScreenFromAssetBundleOrResources(ref Modal, "SendErrorReportModal", "Modals");

			GameObject newModal = DisplayModal(Modal, Translation.GetText("bug-report"));


			newModal.transform.Find("BottomPanel/Text1").GetComponent<Text>().text = Translation.GetText("dialog-error");
			newModal.transform.Find("BottomPanel/Text2").GetComponent<Text>().text = Translation.GetText("please-report-bug");


			// Reuses the "send-sm-credits" text as a template by swapping its literal "{SM
			// Credits}" token for the bug-report label.
			newModal.transform.Find("BottomPanel/ConfirmBtn/Text").GetComponent<Text>().text = Translation.GetText("send-sm-credits").Replace("{SM Credits}", Translation.GetText("bug-report"));


			newModal.transform.Find("BottomPanel/ConfirmBtn").GetComponent<Button>().onClick.AddListener(() => {

				Help help = new Help();

				// Game.instance.processEndOfSeasonErrorLogMessage is read when the button is
				// clicked, not when the modal opens. A message set after opening is therefore
				// included.
				help.SubmitBug("EndOfSeasonError: " + Game.instance.processEndOfSeasonErrorLogMessage);

			});
		}

		/// <summary>
		/// Lists the club's first-team players. Picking one moves that player to the reserves and,
		/// only if that succeeds, moves selectedPlayer into the first team.
		/// </summary>
		public void ShowSquadModal(short clubID, int selectedPlayer){
			GameObject Modal = null;
			string prefabName = Game.isDesktop ? "Modals/SquadModal_Desktop" : "Modals/SquadModal";

			Modal = Resources.Load<GameObject>(prefabName);
			GameObject newModal = DisplayModal(Modal, Translation.GetText("move-to-first"));

			// Cleared right after DisplayModal and before the null check, so the flag is reset
			// even when no modal is shown.
			modalPanelActive = false;

			if (newModal == null)
				return;

			GameObject panel = newModal.transform.Find ("BottomPanel/SquadContainer/ScrollView/SquadPanel").gameObject;
			GameObject generalRow = newModal.transform.Find ("BottomPanel/SquadContainer/PlayerGeneralHeaders").gameObject;
			// PlayerRow is a template that is enabled only while rows are cloned from it and
			// disabled again at the end of the method.
			GameObject playerRow = panel.transform.Find ("PlayerRow").gameObject;

			// SquadList needs the club, the modal flag and the panel set before the sorting and
			// the header toggles below use it.
			SquadList sList = newModal.GetComponent<SquadList>();
			sList.SetClubID (clubID);
			sList.SetSquadModalFlag(true);
			sList.SetPanel(panel);

			panel.SetActive (true);
			playerRow.SetActive (true);

			List<int> playerSquad = Club.GetPlayers (clubID);
			List<KeyValuePair<int,List<int>>> posDict;

			// Only the keys of the returned pairs are used, as player IDs, in the sorted order.
			posDict = sList.SortSquadByPosAndRating(playerSquad, true);

			generalRow.transform.Find ("Pos").GetComponent<Text> ().text = Translation.GetText ("Squad-Position");
			generalRow.transform.Find ("Nat").GetComponent<Text> ().text = Translation.GetText ("Squad-Nat");
			generalRow.transform.Find ("Name").GetComponent<Text> ().text = Translation.GetText ("Squad-Name");
			generalRow.transform.Find ("Info").GetComponent<Text> ().text = Translation.GetText ("Squad-Info");
			generalRow.transform.Find ("Age").GetComponent<Text> ().text = Translation.GetText ("Squad-Age");
			generalRow.transform.Find ("Wage").GetComponent<Text> ().text = Translation.GetText ("wages");
			generalRow.transform.Find ("Value").GetComponent<Text> ().text = Translation.GetText ("Squad-Value");
			generalRow.transform.Find ("Condition").GetComponent<Text> ().text = Translation.GetText ("Squad-Con");
			generalRow.transform.Find ("PlayerMoral").GetComponent<Text> ().text = Translation.GetText ("Squad-Mor");
			generalRow.transform.Find ("Rating").GetComponent<Text> ().text = Translation.GetText ("Squad-Rating");

			int childCount = generalRow.transform.childCount;
			// Each header child that has a ToggleButton sorts the rows by its own object name.
			// Because child is declared inside the loop, each closure keeps its own header.
			for (int i = 0; i < childCount; ++i) {
				GameObject child = generalRow.transform.GetChild (i).gameObject;
				if (child.GetComponent<ToggleButton>() != null) {
					child.GetComponent<ToggleButton> ().onClick.AddListener (delegate (bool arg0) {
						sList.SortPlayerRows(child.GetComponent<ToggleButton>(), child.transform.name);
					});
				}
			}
				

			for (int i = 0; i < posDict.Count; i++) {
				
				int playerID = posDict [i].Key;
				// Rows are named "Player<id>", so an ID whose row already exists is skipped
				// instead of drawn twice.
				if (panel.transform.Find ("Player" + playerID) == null) {

					// Reserve players are left out. Only first-team players can be swapped out.
					if (Player.GetFirstTeam (playerID) == false) {
						continue;
					}

					GameObject row = Instantiate (playerRow, panel.transform, false);
					// The clone copies the template's local scale so that parenting with
					// worldPositionStays false keeps the template's size.
					row.transform.localScale = playerRow.transform.localScale;

					DateTime currdate = Game.instance.CurrentDate;
					Color col = Player.GetPositionColour (playerID);
					PlayerAttributes playerAttr = Attributes.GetAttributesForDisplay(playerID, null);
					int playerRating = 0;

					if (playerAttr.isKeeper) {
						playerRating = playerAttr.groupedAttrs [0];
					} else {
						playerRating = playerAttr.groupedAttrs [0];
					}
						
					row.name = "Player" + playerID;
					row.GetComponent<PlayerRow> ().onLoan = PlayerData.GetOnLoan (playerID);
					row.GetComponent<PlayerRow> ().playerPosition = Player.GetPosition (playerID);
					row.GetComponent<PlayerRow> ().playerID = playerID;


					row.transform.Find ("PlayerContent/POSImage").GetComponent<Image> ().color = col;
					row.transform.Find ("PlayerContent/PlayerPos").GetComponent<Text> ().color = col;

					row.transform.Find ("PlayerContent/PlayerPos").GetComponent<Text> ().text = Helpers.GetPlayerPositionString (Player.GetPosition (playerID, true));
					row.transform.Find ("PlayerContent/PlayerName").GetComponent<Text> ().text = Player.GetName (playerID, false);
					row.transform.Find ("PlayerContent/PlayerCondition").GetComponent<Text> ().text = Player.GetFitness (playerID, currdate) + "%";
					row.transform.Find ("PlayerContent/PlayerNation").GetComponent<Image> ().sprite = ImageController.GetCountryFlag(CountryData.GetCode(PlayerData.GetCountryDataID(playerID)));
					row.transform.Find ("PlayerContent/PlayerAge").GetComponent<Text> ().text = Player.GetAge (playerID).ToString ();
					row.transform.Find ("PlayerContent/PlayerMoral").GetComponent<Image> ().sprite = UI.GetInstance().GetMoralSprite(Player.GetMorale (playerID, currdate));
					row.transform.Find ("PlayerContent/PlayerWage").GetComponent<Text> ().text = Helpers.GetValueText(Player.GetWages(playerID, clubID, currdate), true);
					row.transform.Find ("PlayerContent/PlayerValue").GetComponent<Text> ().text = Helpers.GetValueText((int)Player.GetValue (playerID, false, currdate), true);

					// A rating of -1 is shown as "??" instead of a number.
					if (playerRating == -1) {
						row.transform.Find ("PlayerContent/PlayerRating/Image/Num").GetComponent<Text> ().text = "??";
					} else {
						row.transform.Find ("PlayerContent/PlayerRating/Image/Num").GetComponent<Text> ().text = playerRating.ToString();
					}

					row.transform.Find ("PlayerContent/Button/Text").GetComponent<Text> ().text = Translation.GetText ("select");
					row.transform.Find ("PlayerContent/Button").GetComponent<Button> ().onClick.AddListener (delegate {
						
						// The swap is ordered: the listed player must move to the reserves first,
						// and selectedPlayer is promoted only when that call returns true.
						bool movePlayerToFirst = Player.MoveToReserveTeamNewPlayer (playerID, false);
						if (movePlayerToFirst) {
							
							Player.MoveToFirstTeamNewPlayer(selectedPlayer);
							// The bool cast uses Unity's object truthiness, so it is false for a
							// null or destroyed screen. Setting firstDraw and redrawing the squad
							// refresh whichever of these screens exist.
							if ((bool)UI.GetInstance().tacticsScreen) {
								UI.GetInstance().tacticsScreen.firstDraw = true;
							}
							
							if ((bool)UI.GetInstance().squadScreen) {
								UI.GetInstance().squadScreen.DrawSquad(clubID);
							}
						}
					});
					// GetPlayerInfoString gets the finished row and the club to fill in the row's
					// info column.
					Player.GetPlayerInfoString (playerID, clubID, row);

				}

			}

			// A vertical normalized position of 0 scrolls the list to its bottom.
			newModal.transform.Find("BottomPanel/SquadContainer/ScrollView").GetComponent<ScrollRect>().verticalNormalizedPosition = 0;
			playerRow.SetActive (false);
		}

		/// <summary>
		/// With transfer true, amount is shown as the player value and auto-adjust changes the
		/// transfer budget. Otherwise amount is shown as wages, the signing fee and transfer bid
		/// are shown too, and auto-adjust changes the wage budget. inst, when given, is refreshed
		/// on every slider move.
		/// </summary>
		public void ShowBudgetModal(bool transfer, double amount, double signFee = 0, double transferBid = 0, PlayerProfileContractScreen inst = null){

			GameObject Modal = null;
			string prefabName = Game.isDesktop ? "BudgetModal_Desktop" : "BudgetModal";
			Modal = UI.GetInstance().LoadScreenFromAssetBundleOrResources(ref Modal, prefabName, "Modals");


			GameObject newModal = DisplayModal (Modal, Translation.GetText("adjust-budgets"));
			GameObject panel = newModal.transform.Find ("BottomPanel").gameObject;

			Slider slider = panel.transform.Find ("Slider").GetComponent<Slider> ();
			Button autoAdjustBtn = panel.transform.Find ("AutoAdjustBtn").GetComponent<Button> ();
			Button buyNowBtn = panel.transform.Find ("BuyNowButton").GetComponent<Button> ();
			// Clears any listeners added at runtime before adding the shop redirect, which also
			// closes every modal.
			buyNowBtn.onClick.RemoveAllListeners ();
			buyNowBtn.onClick.AddListener (delegate {
				UI.GetInstance().ChangeScreen(8, ShopScreen.ScreenTypes.Cash);
				CloseAllModals();
			});

			// The base budgets are captured once when the modal opens. Every slider change
			// recomputes from these values, not from the live club values.
			short clubID = Game.instance.ManagedClub [Game.instance.g_currUser].ClubID;
			double baseWageBudget = Game.instance.ManagedClub[Game.instance.g_currUser].WageBudget;
			double baseTransferBudget = Game.instance.ManagedClub[Game.instance.g_currUser].TransferBudget;

			//Handling wage bill
			double playerWages = Club.GetWages (clubID);

			// The slider runs from 0 to 1 and gives the wage side's share of the combined budget.
			slider.minValue = 0;
			slider.maxValue = 1;


			panel.transform.Find ("Balance/CurrentTitle").GetComponent<Text> ().text = Translation.GetText ("current-balance");
			panel.transform.Find ("Balance/CurrentValue").GetComponent<Text> ().text = Helpers.GetLongValueText (Game.instance.ManagedClub [Game.instance.g_currUser].Balance, true);

			panel.transform.Find ("WageBill/CurrentTitle").GetComponent<Text> ().text = Translation.GetText ("wage-bill");
			panel.transform.Find ("WageBill/CurrentValue").GetComponent<Text> ().text = Helpers.GetValueText (playerWages, true);



			panel.transform.Find ("WageBudget/CurrentTitle").GetComponent<Text> ().text = Translation.GetText ("wage-budget");
			panel.transform.Find ("TransferBudget/CurrentTitle").GetComponent<Text> ().text = Translation.GetText ("transfer-budget");
			panel.transform.Find ("AutoAdjustBtn/Text").GetComponent<Text> ().text = Translation.GetText ("auto-adjust");
			panel.transform.Find ("BuyNowButton/Text").GetComponent<Text> ().text = Translation.GetText ("cash-injection");

			if (transfer) {
				panel.transform.Find ("SigningFee").gameObject.SetActive (false);
				panel.transform.Find ("TransferBid").gameObject.SetActive (true);

				panel.transform.Find ("PlayerValue/CurrentTitle").GetComponent<Text> ().text = Translation.GetText ("player-value");

				autoAdjustBtn.onClick.AddListener(delegate
					{
						ManagedClub.AdjustTransferBudget(Game.instance.ManagedClub[Game.instance.g_currUser], amount, slider);
					});

			} else {
				panel.transform.Find ("SigningFee").gameObject.SetActive (true);
				panel.transform.Find ("TransferBid").gameObject.SetActive (true);

				panel.transform.Find ("SigningFee/CurrentTitle").GetComponent<Text> ().text = Translation.GetText ("signing-on-fee");
				panel.transform.Find ("SigningFee/CurrentValue").GetComponent<Text>().text = Helpers.GetLongValueText (signFee, true);
				panel.transform.Find ("TransferBid/CurrentTitle").GetComponent<Text>().text = Translation.GetText ("transfer-bid");
				// A transfer bid of zero shows the "not-applicable" text instead of a value.
				panel.transform.Find ("TransferBid/CurrentValue").GetComponent<Text>().text = transferBid != 0 ? Helpers.GetLongValueText (transferBid, true) : Translation.GetText ("not-applicable");
				panel.transform.Find ("PlayerValue/CurrentTitle").GetComponent<Text> ().text = Translation.GetText ("wages");

				//disable auto adjust for wages and transfer budget
				if (amount == 0 || (Game.instance.ManagedClub [Game.instance.g_currUser].WageBudget / 52f) >= (playerWages + amount)) {
					autoAdjustBtn.interactable = false;
				}


				autoAdjustBtn.onClick.AddListener(delegate
					{
						// amount is cast to int here, so any fractional part is dropped before the
						// wage budget is adjusted.
						ManagedClub.AdjustWageBudget(Game.instance.ManagedClub[Game.instance.g_currUser], (int)amount, slider);
						//disable after used once
						autoAdjustBtn.interactable = false;

					if (amount == 0 || (Game.instance.ManagedClub[Game.instance.g_currUser].WageBudget / 52f) >= (playerWages + amount))
					{
						autoAdjustBtn.interactable = false;
					}
				});


			}

			panel.transform.Find ("PlayerValue/CurrentValue").GetComponent<Text> ().text = Helpers.GetLongValueText (amount, true);

			// On every move, the budgets are recomputed with transferBid + signFee as the
			// committed cost, and the contract panel is refreshed if one was passed. In the wage
			// case, the same zero-amount and WageBudget / 52 test is then re-run against the
			// club's current WageBudget to enable or disable auto-adjust.
			slider.onValueChanged.AddListener(delegate(float a) {
					
					FinanceScreen.ChangeBudgets(slider, panel, baseWageBudget,  baseTransferBudget, playerWages, transferBid + signFee);

				if (inst != null)
					inst.RefreshContractWageDemandsPanel();

					if (!transfer)
					{
						if (amount == 0 || (Game.instance.ManagedClub[Game.instance.g_currUser].WageBudget / 52f) >= (playerWages + amount))
						{
							autoAdjustBtn.interactable = false;
						}
						else
						{
							autoAdjustBtn.interactable = true;
						}
					}
			});

			// A stored non-zero BudgetSplit restores the previous split. This listener is already
			// attached, so a changed slider value also fires it.
			if (Game.instance.ManagedClub [Game.instance.g_currUser].BudgetSplit != 0) {

				slider.value = Game.instance.ManagedClub [Game.instance.g_currUser].BudgetSplit;
				FinanceScreen.ChangeBudgets(slider, panel, baseWageBudget,  baseTransferBudget, playerWages, transferBid + signFee);

			} else {

				// Otherwise the first position is the wage share of the combined budgets. Example:
				// a wage budget of 3,000,000 and a transfer budget of 1,000,000 give 0.75.
				double balance = baseWageBudget + baseTransferBudget;
				slider.value = (float)(baseWageBudget / balance);
			}
		}

		/// <summary>
		/// Closes every open modal before opening the test viewer. It has a league dropdown that
		/// lists one league's clubs, and continent and tier dropdowns whose search button lists
		/// league ratings.
		/// </summary>
		public void ShowFinanceTestModal(){
			CloseAllModals();

			//set modal to resources asset and then show
			GameObject Modal = null;
			Modal = UI.GetInstance().LoadScreenFromAssetBundleOrResources(ref Modal, "FinancesTestModal", "Modals");
			GameObject modal = DisplayModal (Modal, "Test Finances");
			modal.transform.GetComponent<RectTransform>().sizeDelta = new Vector2(2000,1200);

			Dictionary<int, LeagueData> ld = Game.instance.g_LeagueData;
			// Sorting by key makes the dropdown list leagues in ascending ID order.
			ld = ld.OrderBy(kpv => kpv.Key).ToDictionary(kpv => kpv.Key, kpv => kpv.Value);

			Dropdown dropdown = modal.transform.Find("BottomPanel/Clubs/Dropdown").GetComponent<Dropdown>();
			dropdown.ClearOptions();
				
			Dictionary<int,string> dropdownOptions = new Dictionary<int, string> ();
			List<string> options = new List<string> ();
			foreach(int key in ld.Keys){
				
				string country = CountryData.GetCode(Club.GetCountryDataID(League.GetCurrentTopClub(key)));
				short clubid = League.GetClubsByValue (key).First();
				string clubName = Club.GetName(clubid);
				int countryid = Club.GetCountryDataID (clubid);
				string shortname = CountryData.GetCode (countryid);
				// dropdownOptions maps each league ID to its label ("code:  name"). The reverse
				// lookup below depends on these labels matching the dropdown text exactly.
				dropdownOptions.Add(key, shortname + ":  " +LeagueData.GetName(key));
				options.Add (shortname + ":  " +LeagueData.GetName(key));
			}

			dropdown.AddOptions (options);

			// Finds the league ID by matching the selected label text. It defaults to 1 when
			// nothing matches, and takes the last match when labels repeat.
			string sel = dropdown.options [dropdown.value].text;
			int league = 1;
			//Get the key from string of selected option
			for (int i = 0; i < dropdownOptions.Count; i++) {
				if (dropdownOptions.Values.ElementAt (i) == sel) {
					league = dropdownOptions.Keys.ElementAt (i);
				}
			}

			DrawTeamTestFinances (modal, league, true);

			// Repeats the label-to-ID lookup on each selection and redraws the club finances for
			// that league.
			dropdown.onValueChanged.AddListener (delegate(int arg0) {
				sel = dropdown.options [dropdown.value].text;
				league = 1;

				for (int i = 0; i < dropdownOptions.Count; i++) {
					if (dropdownOptions.Values.ElementAt (i) == sel) {
						league = dropdownOptions.Keys.ElementAt (i);
					}
				}

				DrawTeamTestFinances (modal, league, true);
			});

			List<int> continentIDs = Game.instance.GetAllContinents ();

			Dictionary<int, List<int>> continentDict = new Dictionary<int, List<int>> ();

			//Create dict of continents and their countries
			foreach (int cont in continentIDs) {
				// continentDict is filled here from Game.instance.GetCountriesFromContinent for
				// each continent ID.
				continentDict.Add (cont, Game.instance.GetCountriesFromContinent (cont));
			}

			Dropdown countryDropdown = modal.transform.Find ("BottomPanel/Clubs/CountryDropdown").GetComponent<Dropdown> ();
			countryDropdown.ClearOptions ();

			// Six fixed continent names. Only the selected index is used later.
			List<string> contOptions = new List<string> { "Europe", "South America", "North America", "Asia", "Africa", "Australia" };
			countryDropdown.AddOptions(contOptions);

			//setup tier options dropdown
			Dropdown tierDropdown = modal.transform.Find ("BottomPanel/Clubs/TierDropdown").GetComponent<Dropdown> ();
			tierDropdown.ClearOptions ();

			List<string> tierOptions = new List<string> { "1", "2", "3", "4", "5" };
			tierDropdown.AddOptions(tierOptions);


			modal.transform.Find ("BottomPanel/Clubs/ContSearchBtn").GetComponent<Button> ().onClick.AddListener (delegate {

				// The continent index is passed negated, so DrawTeamTestFinances takes its
				// continent branch. Index 0 gives 0, which is not above zero, so it takes that
				// branch too. Example: index 3 becomes -3, which maps back to continent 4.
				DrawTeamTestFinances(modal, countryDropdown.value * -1, false);
			});

			modalPanelActive = false;
		}

		/// <summary>
		/// Clears old rows, then builds a map from ID to rating. A positive leagueid gives club ID
		/// to average rating for that league. Any other value gives league ID to league rating for
		/// every league of the chosen tier in the continent's countries. The map is sorted and
		/// drawn as club finance rows or league rating rows.
		/// </summary>
		private void DrawTeamTestFinances(GameObject modal, int leagueid, bool isFinances)
		{
			GameObject panel = modal.transform.Find ("BottomPanel/Clubs/Rows").gameObject;
			GameObject panelRatings = modal.transform.Find ("BottomPanel/Clubs/Ratings").gameObject;

			GameObject row = modal.transform.Find ("BottomPanel/Clubs/Rows/Container").gameObject;
			row.SetActive (false);

			// Instantiate names its copies "Container(Clone)", so only rows cloned earlier are
			// destroyed and the templates stay.
			foreach (Transform child in panel.transform) {

				if (child.name == "Container(Clone)") {
					Destroy (child.gameObject);
				}
			}

			foreach (Transform child in panelRatings.transform) {

				if (child.name == "Container(Clone)") {
					Destroy (child.gameObject);
				}
			}

			List <short> clubIDs = new List<short>();
			Dictionary<int, int> clubRatings = new Dictionary<int,int> ();


			if (leagueid > 0) {
				
				clubIDs = League.GetClubsByValue (leagueid);

				foreach (short clubID in clubIDs) {
					clubRatings.Add ((int)clubID, (int)Club.GetAverageRating (clubID));
				}

			} else {

				// Undoes the negation and the offset: -leagueid + 1 turns a dropdown index into a
				// continent ID, for example 0 into 1.
				leagueid = (leagueid * -1) + 1;

				List<int> countries = Game.instance.GetCountriesFromContinent (leagueid);

				// The tier dropdown index is zero-based, while Division is compared from 1 upward.
				int tier = modal.transform.Find ("BottomPanel/Clubs/TierDropdown").GetComponent<Dropdown> ().value + 1;
				foreach (int countryID in countries) {
					foreach (int leagueData in Game.instance.g_LeagueData.Keys) {
						if (Game.instance.g_LeagueData [leagueData].AssociationID == countryID && Game.instance.g_LeagueData [leagueData].Division == tier) {
							clubRatings.Add((int)Game.instance.g_LeagueData[leagueData].LeagueID, LeagueData.GetRating(Game.instance.g_LeagueData[leagueData].LeagueID));
						}
					}
				}
			}

			// Orders entries by rating, highest first, before the rows are drawn.
			clubRatings = clubRatings.OrderByDescending (kpv => kpv.Value).ToDictionary (kpv => kpv.Key, kpv => kpv.Value);

			foreach (short key in clubRatings.Keys) {

				// In finance mode, the league rating label is shown and each key is treated as a
				// club ID. Otherwise the label is hidden and each key is treated as a league ID
				// for a rating row.
				if (isFinances) {
					
					modal.transform.Find ("BottomPanel/Clubs/LeagueRating").gameObject.SetActive (true);

					modal.transform.Find ("BottomPanel/Clubs/LeagueRating").GetComponent<Text> ().text = "League rating: " + LeagueData.GetRating (leagueid).ToString ();

					drawClubTestFinances (modal, row, panel, key);
				} else {
					
					modal.transform.Find ("BottomPanel/Clubs/LeagueRating").gameObject.SetActive (false);

					drawLeagueRatings (modal, key);
				}

			}
		}

		/// <summary>
		/// Swaps the view to the ratings panel and adds one cloned row with the country code,
		/// league name and rating.
		/// </summary>
		private void drawLeagueRatings(GameObject modal, int leagueid) {

			modal.transform.Find ("BottomPanel/Clubs/Rows").gameObject.SetActive (false);


			GameObject panel = modal.transform.Find ("BottomPanel/Clubs/Ratings").gameObject;
			panel.SetActive(true);
			GameObject row = modal.transform.Find ("BottomPanel/Clubs/Ratings/Container").gameObject;
			row.SetActive (false);

			GameObject curRow = GameObject.Instantiate(row, panel.transform, false);
			curRow.SetActive (true);

			curRow.transform.Find ("LeagueName").GetComponent<Text> ().text = LeagueData.GetName (leagueid);

			// The league's AssociationID is used as the country ID for the code prefix.
			int countryid = Game.instance.g_LeagueData [leagueid].AssociationID;



			curRow.transform.Find ("LeagueName").GetComponent<Text> ().text = CountryData.GetCode(countryid) + ": " +LeagueData.GetName (leagueid);
			curRow.transform.Find ("Rating").GetComponent<Text> ().text = LeagueData.GetRating (leagueid).ToString ();


			// The button captures this row's leagueid. Clicking it calls DrawTeamTestFinances in
			// finance mode, which lists that league's clubs.
			curRow.transform.Find ("FinanceBtn").GetComponent<Button> ().onClick.AddListener (delegate{

				DrawTeamTestFinances(modal, leagueid, true);
			});
		}


	}
}
