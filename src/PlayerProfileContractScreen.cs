using System;
using UnityEngine;
using UnityEngine.UI;

namespace cyberio
{
	/// <summary>
	/// The contract offer page of the player profile: the player is the one the profile
	/// (PlayerProfileScreen) shows.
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

			// A player of the club renegotiates: his present wage leaves the bill.
			double wageBill = Club.GetWages(clubID);
			if (playerID > 0 && Player.GetClubID(playerID) == clubID)
			{
				wageBill -= Player.GetWages(playerID, clubID, date);
			}
			double room = managedClub.WageBudget / 52d - wageBill;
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
	}
}
