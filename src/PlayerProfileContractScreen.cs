using System;
using UnityEngine;
using UnityEngine.UI;

namespace cyberio
{
	/// <summary>
	/// The contract offer page of the player profile: the player is the one the profile
	/// (PlayerProfileScreen) shows. For another club's player it makes the managed club's offer.
	/// </summary>
	public class PlayerProfileContractScreen : MonoBehaviour
	{
		private static readonly Color ShortColour = Color.red;
		private static readonly Color EnoughColour = Color.white;

		/// <summary>
		/// The wage demands panel against the managed club's weekly wage budget as it now stands
		/// (the budget modal moves it): the player's asking wage, the room the budget leaves after
		/// the rest of the wage bill, and a warning when the demand does not fit.
		/// </summary>
		public void RefreshContractWageDemandsPanel()
		{
			ManagedClub managedClub = Game.GetCurrentUserClub(Game.instance.g_currUser);
			if (managedClub == null || managedClub.ClubID == 0)
			{
				return;
			}

			short clubID = managedClub.ClubID;
			DateTime date = Game.instance.CurrentDate;
			PlayerProfileScreen profile = GetComponentInParent<PlayerProfileScreen>();
			int playerID = profile != null ? profile.PlayerID : 0;
			double room = WageRoom(managedClub, playerID);
			int demand = playerID > 0 ? Player.CalcWages(playerID, clubID, date) : 0;
			bool fits = demand <= room;

			Transform panel = transform.Find("WageDemandsPanel");
			panel.Find("WageDemand/Title").GetComponent<Text>().text = Translation.GetText("wage-demand");
			Text demandText = panel.Find("WageDemand/Value").GetComponent<Text>();
			demandText.text = Helpers.GetValueText(demand, true);
			demandText.color = fits ? EnoughColour : ShortColour;

			panel.Find("WageBudget/Title").GetComponent<Text>().text = Translation.GetText("wage-budget");
			Text roomText = panel.Find("WageBudget/Value").GetComponent<Text>();
			roomText.text = Helpers.GetValueText(room, true);
			roomText.color = room < 0 ? ShortColour : EnoughColour;

			GameObject warning = panel.Find("Warning").gameObject;
			warning.SetActive(!fits);
			warning.GetComponent<Text>().text = fits ? string.Empty : Translation.GetText("wage-budget-exceeded");
		}

		// The weekly wage the budget leaves after the rest of the wage bill; a player of the club
		// renegotiates, so his present wage leaves the bill.
		static double WageRoom(ManagedClub managedClub, int playerID)
		{
			double wageBill = Club.GetWages(managedClub.ClubID);
			if (playerID > 0 && Player.GetClubID(playerID) == managedClub.ClubID)
			{
				wageBill -= Player.GetWages(playerID, managedClub.ClubID, Game.instance.CurrentDate);
			}
			// Rounded, as the budget modal's adjustment leaves a fraction below the whole wage.
			return Math.Round(managedClub.WageBudget / 52d - wageBill);
		}

		/// <summary>
		/// The offer for another club's player: the fee (his value to start with), the weekly wage
		/// (his demand) and the signing-on fee, the budget modal to make room, and the offer,
		/// which his club answers on a later day.
		/// </summary>
		public void DrawOffer()
		{
			int playerID = GetComponentInParent<PlayerProfileScreen>().PlayerID;
			DateTime date = Game.instance.CurrentDate;
			transform.Find("Title").GetComponent<Text>().text = Translation.GetText("contract-offer");
			InputField fee = Field("TransferBid", "transfer-bid", Player.GetValue(playerID, false, date));
			InputField wage = Field("Wage", "weekly-wage", Player.CalcWages(playerID, Game.GetCurrentUserClubID(), date));
			InputField signingFee = Field("SigningFee", "signing-on-fee", 0);

			Button budgets = transform.Find("BudgetBtn").GetComponent<Button>();
			budgets.transform.Find("Text").GetComponent<Text>().text = Translation.GetText("adjust-budgets");
			budgets.onClick.RemoveAllListeners();
			budgets.onClick.AddListener(() => ModalController.Instance().ShowBudgetModal(false, Value(wage), Value(signingFee), Value(fee), this));

			Button offer = transform.Find("OfferBtn").GetComponent<Button>();
			offer.transform.Find("Text").GetComponent<Text>().text = Translation.GetText("make-offer");
			offer.onClick.RemoveAllListeners();
			offer.onClick.AddListener(() => MakeOffer(playerID, Value(fee), (int)Value(wage), Value(signingFee)));
			RefreshContractWageDemandsPanel();
		}

		InputField Field(string name, string title, double value)
		{
			transform.Find(name + "/Title").GetComponent<Text>().text = Translation.GetText(title);
			InputField field = transform.Find(name + "/InputField").GetComponent<InputField>();
			field.text = ((long)value).ToString();
			return field;
		}

		static double Value(InputField field)
		{
			double value;
			return double.TryParse(field.text, out value) ? Math.Max(0, value) : 0;
		}

		// Made only while the window is open and within the budgets.
		static void MakeOffer(int playerID, double fee, int wage, double signingFee)
		{
			ManagedClub managedClub = Game.GetCurrentUserClub(Game.instance.g_currUser);
			if (!Transfers.IsTransferWindowOpen(managedClub.AssociationID, Game.instance.CurrentDate))
			{
				Helpers.ShowToast(Translation.GetText("transfer-window-closed"));
			}
			else if (fee + signingFee > managedClub.TransferBudget)
			{
				Helpers.ShowToast(Translation.GetText("transfer-budget-exceeded"));
			}
			else if (wage > WageRoom(managedClub, playerID))
			{
				Helpers.ShowToast(Translation.GetText("wage-budget-exceeded"));
			}
			else
			{
				Transfers.MakeOffer(playerID, fee, wage, signingFee);
				Helpers.ShowToast(Translation.GetText("offer-made"));
				ModalController.Instance().CloseModal();
			}
		}
	}
}
