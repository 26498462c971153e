/*
 * Fills a club finance comparison row and a player list inside a modal, and runs the bonus pack
 * flow. drawClubTestFinances estimates a club's annual income and outgoings from wages, ticket
 * price, attendance, home games, TV and sponsor money. It writes them into a cloned row whose
 * button opens DrawPlayerStats. ShowFreeBonusModal checks the free pack state, shows the bonus
 * modal and calls openPack, which posts a buypack request and sets waitingForAjaxRequest.
 * openPackCallback applies the server's reward, updates pack dates and the server time offset, and
 * starts OpenBall, which animates the topmost modal; OpenBall and a ten-second watchdog coroutine
 * both clear the waiting flag.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;

namespace cyberio
{
	public partial class ModalController : MonoBehaviour {

		/// <summary>
		/// Adds one row for club id under rows, using container as the template; each call appends
		/// another row, so calling it once per club builds the comparison table.
		/// </summary>
		void drawClubTestFinances(GameObject modal, GameObject container, GameObject rows, short id)
		{
			// Shows the rows list and hides the ratings view in the Clubs panel.
			modal.transform.Find("BottomPanel/Clubs/Rows").gameObject.SetActive(true);
			modal.transform.Find("BottomPanel/Clubs/Ratings").gameObject.SetActive(false);

			GameObject newClubRow = GameObject.Instantiate(container, rows.transform, false);
			newClubRow.SetActive(true);

			// This is a weekly figure; annual values multiply it by 52, so 10,000 a week shows as
			// 520,000 a year.
			int wagesAllPlayers = Club.GetPlayerWages(id);

			newClubRow.transform.Find("ClubName").GetComponent<Text>().text = Club.GetName(id);
			newClubRow.transform.Find("WeeklyText").GetComponent<Text>().text = Helpers.GetValueText(wagesAllPlayers, true);
			newClubRow.transform.Find("AnnualText").GetComponent<Text>().text = Helpers.GetValueText(wagesAllPlayers * 52, true);

			// The five rates sum to 13% of weekly wages, and 52 weeks of that make expenses 6.76
			// times weekly wages; for 10,000 that is 67,600.
			double expenses = ((wagesAllPlayers * 0.02) * 52) + ((wagesAllPlayers * 0.01) * 52) + ((wagesAllPlayers * 0.02) * 52) + ((wagesAllPlayers * 0.05) * 52) + ((wagesAllPlayers * 0.03) * 52);

			int ticketCost = Economy.CalcClubTicketPrice(id, Game.instance.CurrentDate);
			int attendance = Club.GetAttendance(id, Game.instance.CurrentDate);
			List<ClubScheduleInfo> clubScheduleInfo = Club.GetSchedule(id);

			//num home games
			int numHomeGames = 0;
			// Counts the fixtures in the schedule where this club is the home side.
			foreach (ClubScheduleInfo cs in clubScheduleInfo)
			{
				if (cs.HomeClubID == id)
				{
					numHomeGames++;
				}
			}
			// With no home fixtures found, 20 home games are assumed so the ticket, merchandise
			// and promotion estimates aren't zero.
			if (numHomeGames == 0) numHomeGames = 20;
			double seasonTicketSales = Economy.CalcSeasonTicketSales(id, Game.instance.CurrentDate);
			// Gate money for all home games less season ticket sales gives the other ticket
			// income; price 20, attendance 1,000 and 19 games give 380,000 before the season
			// ticket amount is subtracted.
			double otherTicketSales = (ticketCost * attendance * numHomeGames) - seasonTicketSales;
			double annualTelevisionViewsMoney = Economy.CalcWeeklyTvMoney(id, Game.instance.CurrentDate) * 52;
			double annualSponsorMoney = Economy.CalcSponsorshipMoney(id, Game.instance.CurrentDate) * 52;

			//our rating stuff
			newClubRow.transform.Find("Rating").GetComponent<Text>().text = Club.GetAverageRating(id).ToString();
			newClubRow.transform.Find("Rating").GetComponent<Text>().text = System.Math.Round(Club.GetAverageRatingPrecise(id),2).ToString();

			//promotion and merch income
			double merchIncome = ticketCost * attendance * 0.23 * (numHomeGames/2) * 2;
			// numHomeGames/2 is integer division, so 19 games count as 9; with price 20 and
			// attendance 1,000 this gives 180,000 here, and 0.23 × 180,000 × 2 = 82,800 for
			// merchIncome.
			double promotionIncome = ticketCost * attendance * (numHomeGames/2);

			//rating stuff
			newClubRow.transform.Find("Rating").GetComponent<Text>().text = System.Math.Round(Club.GetAverageRatingPrecise(id),2).ToString();

			newClubRow.transform.Find("Expenses").GetComponent<Text>().text = Helpers.GetValueText(expenses, true);
			newClubRow.transform.Find("Merch").GetComponent<Text>().text = Helpers.GetValueText(promotionIncome, true);
			newClubRow.transform.Find("GroundMaintainance").GetComponent<Text>().text = Helpers.GetValueText(merchIncome, true);
			newClubRow.transform.Find("SeasonTickets").GetComponent<Text>().text = Helpers.GetValueText(seasonTicketSales, true);
			newClubRow.transform.Find("Tickets").GetComponent<Text>().text = Helpers.GetValueText(otherTicketSales, true);
			newClubRow.transform.Find("TVMoney").GetComponent<Text>().text = Helpers.GetValueText(annualTelevisionViewsMoney, true);
			newClubRow.transform.Find("Sponsor").GetComponent<Text>().text = Helpers.GetValueText(annualSponsorMoney, true);

			// Income sums season tickets, other tickets, TV, sponsorship and promotionIncome;
			// merchIncome is not in this sum but is added to the outgoings below.
			double annualIncome = seasonTicketSales + otherTicketSales + annualTelevisionViewsMoney + annualSponsorMoney + promotionIncome;
			newClubRow.transform.Find("ExpectedIncome").GetComponent<Text>().text = Helpers.GetValueText(annualIncome, true);

			// Outgoings are merchIncome, the 13% expense estimate and a year of wages.
			double annualOutgoings = merchIncome + expenses + (wagesAllPlayers * 52);
			newClubRow.transform.Find("ExpectedOutgoings").GetComponent<Text>().text = Helpers.GetValueText(annualOutgoings, true);

			double annualProfitLoss = annualIncome - annualOutgoings;
			newClubRow.transform.Find("ProfitLoss").GetComponent<Text>().text = Helpers.GetValueText(annualProfitLoss, true);

			// Annual wages are shown as a percentage of annualIncome with at most two decimals;
			// 10,000 a week against an income of 1,040,000 gives 520,000 / 1,040,000 × 100, shown
			// as "50%".
			newClubRow.transform.Find("WagePercentage").GetComponent<Text>().text = (((wagesAllPlayers * 52) / annualIncome ) * 100).ToString("#.##") + "%";
			newClubRow.transform.Find("WageBudget").GetComponent<Text>().text = Helpers.GetValueText(Economy.GetWageBudget(id, true), true);
			newClubRow.transform.Find("TransferBudget").GetComponent<Text>().text = Helpers.GetValueText(Economy.GetTransferBudget(id), true);

			// The lambda captures modal and id, so this row's button opens the player list for
			// this club.
			newClubRow.transform.Find("PlayersBtn").GetComponent<Button>().onClick.AddListener(() => DrawPlayerStats(modal, id));

			print(Club.GetName(id) + ": " + ticketCost);
		}

		/// <summary>
		/// Swaps the Clubs view for a fresh copy of the Players screen with one row per player of
		/// clubid; the copy's back button restores the Clubs view and removes the copy.
		/// </summary>
		void DrawPlayerStats(GameObject modal, short clubid)
		{
			modal.transform.Find("BottomPanel/Clubs").gameObject.SetActive(false);

			GameObject screen = modal.transform.Find("BottomPanel/Players").gameObject;
			// The Players screen is copied as a sibling under BottomPanel, and the user sees the
			// copy; the screen it was copied from stays in place for the next call.
			GameObject clone = (GameObject) GameObject.Instantiate(screen, modal.transform.Find("BottomPanel").transform, false);
			clone.SetActive(true);

			//Delete old rows
			GameObject rows = modal.transform.Find("BottomPanel/Players/ScrollView/Viewport/Rows").gameObject;
			GameObject row = modal.transform.Find("BottomPanel/Players/ScrollView/Viewport/Rows/Container").gameObject;
			row.SetActive(false);
			// Removes rows left in the template screen by earlier fills; Unity's Destroy takes
			// effect at the end of the frame, so removing children while iterating the transform
			// doesn't disturb the loop.
			foreach (Transform child in rows.transform)
			{
				if (child.name == "Container(Clone)")
					Destroy(child.gameObject);
			}

			// Going back shows the Clubs panel again and destroys this copy, so each visit to the
			// list creates one copy and removes it.
			clone.transform.Find("ScrollView/Viewport/Rows/Header/BackBtn").GetComponent<Button>().onClick.AddListener(() => 
			{
				modal.transform.Find("BottomPanel/Clubs").gameObject.SetActive(true);
				Destroy(clone);
			});

			//ADD NEW ROWS
			//Loop through players
			rows = modal.transform.Find("BottomPanel/Players(Clone)/ScrollView/Viewport/Rows").gameObject;
			// The copy is found by Unity's "(Clone)" name suffix, and its Container child is the
			// template for each player row.
			row = modal.transform.Find("BottomPanel/Players(Clone)/ScrollView/Viewport/Rows/Container").gameObject;
			foreach (int pid in Club.GetPlayers(clubid)) {
				GameObject playerRow = GameObject.Instantiate(row, rows.transform, false);
				playerRow.SetActive(true);

				playerRow.transform.Find("PlayerName").GetComponent<Text>().text = Player.GetName(pid, false);
				playerRow.transform.Find("Rating").GetComponent<Text>().text = Player.GetRating(pid).ToString();
				playerRow.transform.Find("Potential").GetComponent<Text>().text = PlayerData.GetPotential(pid).ToString();
				// Reads the InDecline flag straight from the global player data, indexed by player
				// id.
				playerRow.transform.Find("Peaked").GetComponent<Text>().text = Game.instance.g_PlayerData[pid].InDecline.ToString();
				playerRow.transform.Find("Age").GetComponent<Text>().text = Player.GetAge(pid).ToString();

				playerRow.transform.Find("Value").GetComponent<Text>().text = Helpers.GetValueText (Player.GetValue(pid, false, Game.instance.CurrentDate), true);
				playerRow.transform.Find("Value").GetComponent<Text>().text = Helpers.GetValueText (Player.GetValue(pid, false, Game.instance.CurrentDate), true);

				// The wage is computed for the club the player is currently at, then shown weekly
				// and, multiplied by 52, yearly.
				int wage = Player.CalcWages(pid, Player.GetClubID(pid), Game.instance.CurrentDate);
				playerRow.transform.Find("WagesWeekly").GetComponent<Text>().text = Helpers.GetValueText(wage, true);
				playerRow.transform.Find("WagesAnnual").GetComponent<Text>().text = Helpers.GetValueText(wage*52, true);
			}
		}

		/// <summary>
		/// Entry point for the bonus pack; packID defaults to 1, and pack 3 is let through even
		/// during the cooldown.
		/// </summary>
		public void ShowFreeBonusModal(int packID = 1)
		{
			CloseAllModals();

			bool exec = false;
			if (Game.instance.freePackState == Game.PackState.Offline)
			{
				// When offline, only the initial data is requested; no modal opens in this call.
				Game.instance.GetInitialData();
			}
			else if (Game.instance.freePackState == Game.PackState.PackAvailable)
			{
				exec = true;
			}
			else if (Game.instance.freePackState == Game.PackState.Cooldown)
			{
				if (packID == 3)
				{
					exec = true;
				}
				else
				{
					// During the cooldown any pack other than 3 only shows a toast, with "{n}" in
					// the translated text replaced by 4.
					string timeLeft = Translation.GetText("freepack-time"); 
					timeLeft = timeLeft.Replace("{n}", "4"); 
					Helpers.ShowToast(timeLeft);
				}
			}

			if (exec)
			{
				GameObject screen = null;
				screen = UI.GetInstance().LoadScreenFromAssetBundleOrResources(ref screen, "BonusModal", "Modals");
				GameObject modal = DisplayModal(screen, Translation.GetText("free-bonus"));
				// DisplayModal can return null, and then no pack is requested.
				if (modal == null)
				{
					return;
				}
				// China builds swap the club point and cash icons for sprites from Resources
				// before the pack opens.
				if (Game.instance.IsChinaBuild)
				{
					modal.transform.Find ("BottomPanel/Panel/ClubPoints/Image").GetComponent<Image> ().sprite = Resources.Load<Sprite> ("ChinaShop/clubpoint");
					modal.transform.Find ("BottomPanel/Panel/Cash/Image").GetComponent<Image> ().sprite = Resources.Load<Sprite> ("ChinaShop/greencash1");
				}

				// The modal must be on screen before this, because the callback and OpenBall both
				// work on the topmost active modal.
				openPack(packID);
			}
		}

		public void openPack(int packID)
		{
			// A new AjaxRequest component is added to this object for each request;
			// openPackCallback handles the reply.
			AjaxRequest ajax = gameObject.AddComponent<AjaxRequest>();

			Dictionary<string, string> postParams = new Dictionary<string, string>();
			postParams.Add("action", "buypack");
			postParams.Add("packid", packID.ToString());

			// Marks a request as in progress and restarts the watchdog so only one timer runs; the
			// flag is cleared by OpenBall or, at the latest, ten seconds later by
			// ForceAjaxFinished.
			waitingForAjaxRequest = true;
			if (ajaxWaitOverride != null)
			{
				StopCoroutine(ajaxWaitOverride);
			}
			ajaxWaitOverride = StartCoroutine(ForceAjaxFinished());

			ajax.Post(postParams, openPackCallback);
		}

		/// <summary>
		/// Clears waitingForAjaxRequest after 10 seconds in case neither the reply nor the
		/// animation does.
		/// </summary>
		IEnumerator ForceAjaxFinished()
		{
			yield return new WaitForSeconds(10);
			waitingForAjaxRequest = false;
		}

		/// <summary>
		/// Handles the reply to a buypack request. On failure it only shows an error toast. On
		/// success it updates gift or free pack state and grants the reward by type (1 credits, 2
		/// club points, 3 cash). It then sends tracking events, refreshes the bars, changes screen
		/// and saves.
		/// </summary>
		public void openPackCallback(WWW response)
		{
			SimpleJSON.JSONNode packInfo = SimpleJSON.JSONClass.Parse(response.text);
			// Player fields such as Credits, GiftsWaiting and the pack dates come from
			// CustomerSPData, while success, gift, Reward, credits and st sit at the top level of
			// the reply.
			var resp = packInfo["CustomerSPData"];
			bool success = packInfo["success"].AsBool;
			bool isGift = packInfo["gift"].AsBool;

			int type = packInfo["Reward"].AsInt;
			GameObject activeModal = null;

			if(success)
			{
					//prepare for AF tracking
					string afStr = "giftpack";
					string valueStr = string.Empty;

					if (isGift)
					{
							// The reward is shown on the topmost modal, read as
							// activeModals[numModals - 1], so numModals must match the list; with
							// no modal open the reward is still granted but nothing is animated.
							if (activeModals.Count > 0)
							{
									activeModal = activeModals[numModals - 1];
									activeModal.transform.Find("BottomPanel/Panel/LoadSpin").gameObject.SetActive(false);
									StartCoroutine(OpenBall(type));
							}
							afStr = "giftpack";
							valueStr = string.Empty;
							// A gift pack updates only the count of waiting gifts; the free pack
							// dates and the time offset are left as they were.
							Game.instance.GiftsWaiting = Convert.ToInt32((string)resp["GiftsWaiting"]);
					}
					else
					{
							
							// A free pack schedules the next free pack notification and stores the
							// new free pack date.
							NotificationController.ScheduleFreePack();
                						
							Game.instance.freePackDate = Convert.ToInt32((string)resp["FreePackDate"]);
							// The reward video date is stored only when its text has no "-"; any
							// other value leaves the stored date unchanged.
							if (!resp["RewardVideoFreePackDate"].ToString().Contains("-"))
							{
								Game.instance.RewardVideoFreePackDate = Convert.ToInt32((string)resp["RewardVideoFreePackDate"]);
							}
							DateTime epochStart = DateTime.UtcNow;
							int iCurrentTime = (int)(epochStart - Game.instance.epochStart).TotalSeconds; 
							// This is the offset between the server time "st" and the local
							// seconds since Game.instance.epochStart; st 1,000,010 against a local
							// count of 1,000,000 gives 10.
							int serverTimeDifference = Convert.ToInt32((string)packInfo["st"]) - iCurrentTime;
							Game.instance.serverTimeDifference = serverTimeDifference;

							if (activeModals.Count > 0)
							{
									activeModal = activeModals[numModals - 1];
									activeModal.transform.Find("BottomPanel/Panel/LoadSpin").gameObject.SetActive(false);
									StartCoroutine(OpenBall(type));
							}
							afStr = "freepack";
							valueStr = string.Empty;
					}

					// valueStr stays empty when no modal was shown, because the tracking text is
					// set only inside the activeModal branches.
					switch (type)
					{
					case 1:
						// The credit balance is taken from the server's total, not added
						// locally, even when no modal is shown.
						Game.instance.SaveSMCreditValue(Convert.ToInt32((string)resp["Credits"]));
						if (activeModal != null)
						{
							// VIP players see the credits split over two tiles, the original and a
							// clone, each showing half of the top-level "credits" value.
							if (Game.instance.VIP == 1)
							{
								activeModal.transform.Find ("BottomPanel/Panel/Credits").gameObject.SetActive (true);
								activeModal.transform.Find ("BottomPanel/Panel/Credits/Text").GetComponent<Text> ().text =  "+" + packInfo["credits"].AsInt/2;
								GameObject clone = (GameObject) GameObject.Instantiate(activeModal.transform.Find("BottomPanel/Panel/Credits").gameObject, activeModal.transform.Find("BottomPanel/Panel"));
								clone.transform.Find ("Text").GetComponent<Text>().text = "+" + packInfo["credits"].AsInt/2;
							}
							else
							{
								activeModal.transform.Find("BottomPanel/Panel/Credits").gameObject.SetActive(true);
								activeModal.transform.Find("BottomPanel/Panel/Credits/Text").GetComponent<Text>().text = "+"+(string)packInfo["credits"];
							}

							afStr += "-cred";
							valueStr = resp["Credits"].ToString();
						}
						break;
					case 2:
						int clubpts = 1;
						// VIP doubles the club points to 2, shown as two tiles of +1 each, since
						// 2/2 is 1.
						if (Game.instance.VIP == 1)
						{
							clubpts += 1;
						}
						Game.instance.AddClubPoints(clubpts);
						if (activeModal != null)
						{
							if (Game.instance.VIP == 1)
							{
								activeModal.transform.Find ("BottomPanel/Panel/ClubPoints").gameObject.SetActive (true);
								activeModal.transform.Find ("BottomPanel/Panel/ClubPoints/Text").GetComponent<Text> ().text =  "+" + (clubpts/2).ToString();
								GameObject clone = (GameObject) GameObject.Instantiate(activeModal.transform.Find("BottomPanel/Panel/ClubPoints").gameObject, activeModal.transform.Find("BottomPanel/Panel"));
								clone.transform.Find ("Text").GetComponent<Text>().text = "+" + (clubpts/2).ToString();
							}
							else
							{
								activeModal.transform.Find("BottomPanel/Panel/ClubPoints").gameObject.SetActive(true);
								activeModal.transform.Find("BottomPanel/Panel/ClubPoints/Text").GetComponent<Text>().text = "+"+clubpts.ToString();
							}
							afStr += "-clubpoints";
							valueStr = clubpts.ToString();
						}
						break;
					case 3:
						// The cash is a fiftieth of GetCashAmount(40000000), or a twenty-fifth for
						// VIP; if that call returns 40,000,000 the grant is 800,000, or 1,600,000
						// for VIP, shown as two tiles of 800,000.
						float cash = Game.instance.GetCashAmount(40000000) / 50f;
						if (Game.instance.VIP == 1)
						{
							cash = Game.instance.GetCashAmount(40000000) / 25f;
						}
						// The cash is recorded as other income on the current balance sheet
						// and also added to the budgets, even when no modal is shown.
						Game.instance.ManagedClub[Game.instance.g_currUser].BalanceSheet[Game.instance.ManagedClub[Game.instance.g_currUser].CurrentBalanceSheet].OtherIncome += cash;
						Helpers.AddToBudgets(cash);
						if (activeModal != null)
						{
							if (Game.instance.VIP == 1)
							{
								activeModal.transform.Find("BottomPanel/Panel/Cash").gameObject.SetActive(true);
								activeModal.transform.Find("BottomPanel/Panel/Cash/Text").GetComponent<Text>().text = "+" +Helpers.GetValueText(cash/2f, true);
								
								GameObject clone = (GameObject) GameObject.Instantiate(activeModal.transform.Find("BottomPanel/Panel/Cash").gameObject, activeModal.transform.Find("BottomPanel/Panel"));
								clone.transform.Find("Text").GetComponent<Text>().text = "+" +Helpers.GetValueText(cash/2f, true);
							}
							else
							{
								activeModal.transform.Find("BottomPanel/Panel/Cash").gameObject.SetActive(true);
								activeModal.transform.Find("BottomPanel/Panel/Cash/Text").GetComponent<Text>().text = "+" +Helpers.GetValueText(cash, true);
							}
							afStr += "-cash";
							valueStr = cash.ToString();
						}
						break;
					};

					// The same event name, such as "freepack-cash", and the same parameters go to
					// three analytics services.
					AppsFlyerPluginWrapper.TrackRichEvent(afStr,
																					new Dictionary<string, string>() {
							{ "Amount", valueStr },
							{ "ClubDataID", Club.GetClubDataID(Game.GetCurrentUserClubID()).ToString() }
					});

							UnityEngine.Analytics.Analytics.CustomEvent(afStr,
										new Dictionary<string, object> {
								{ "Amount", valueStr }
							 ,{ "ClubDataID", Club.GetClubDataID(Game.GetCurrentUserClubID()).ToString() }
					});

					FacebookManager.CustomEvent(afStr,
																			new Dictionary<string, object>() {
							{ "Amount", valueStr },
							{ "ClubDataID", Club.GetClubDataID(Game.GetCurrentUserClubID()).ToString() }
					});

					// After the reward, the top and bottom bars are refreshed, screen 4 is shown
					// and the game is saved to the current slot so the grant persists.
					UI.GetInstance().UpdateTopBar();
					UI.GetInstance().updateBottomBar();
					UI.GetInstance().ChangeScreen(4, false);
					Save.SaveData(Save.currentSlot, true);
			}
			else
			{
				// On failure nothing is granted and no dates change; the waiting flag is left for
				// the watchdog to clear.
				Helpers.ShowToast(Translation.GetText("error-server"));
			}
				
		}

		/// <summary>
		/// Plays the pack opening on the topmost modal: after 0.5 s it triggers "Open", after 1.5 s
		/// more the flying effect for the reward type, and after 2 s more it clears
		/// waitingForAjaxRequest, about 4 s in all.
		/// </summary>
		IEnumerator OpenBall(int type)
		{
			yield return new WaitForSeconds(0.5f);
			GameObject activeModal = activeModals[numModals-1];
			// Unity's null check is also true for a destroyed object, so a modal that was closed
			// during the delay skips the animation.
			if (activeModal != null)
			{
				activeModal.transform.Find("BottomPanel").GetComponent<Animator>().SetTrigger("Open");
			}

			yield return new WaitForSeconds(1.5f);
			if (activeModal != null)
			{
				switch (type)
				{
					case 1:
						UI.GetInstance().DrawCreditsFlying (activeModal.transform.Find("BottomPanel").gameObject);
						break;
					case 2:
						UI.GetInstance().DrawTokensFlying (activeModal.transform.Find("BottomPanel").gameObject);
						break;
					case 3:
						UI.GetInstance().DrawCashFlying (activeModal.transform.Find("BottomPanel").gameObject);
						break;
				};
			}

			yield return new WaitForSeconds(2f);
			waitingForAjaxRequest = false;
		}
	}
}
