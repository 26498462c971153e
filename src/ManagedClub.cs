using System;
using System.Collections.Generic;
using UnityEngine.UI;

namespace cyberio
{
	/// <summary>
	/// The state of the club a user manages: finances, budgets, ticket price, shortlist, inbox
	/// and the saved tactics.
	/// </summary>
	public class ManagedClub
	{
		public short ClubID;
		public int AssociationID;

		public double Balance;
		public List<BalanceSheet> BalanceSheet = new List<BalanceSheet>();
		public int CurrentBalanceSheet;

		public double WageBudget;
		public double TransferBudget;
		// Wage share of the combined budget, 0 to 1; 0 means none chosen.
		public float BudgetSplit;

		public int TicketPrice;
		public double TvMoney;
		public int Attendance;
		public LeagueEconomy LeagueEconomy;

		public List<int> PlayerShortlist = new List<int>();
		public List<Message> messages = new List<Message>();
		public Dictionary<int, PlayerStatusInfo> PlayerStatus = new Dictionary<int, PlayerStatusInfo>();
		public cTactics currentTactics;

		public bool sacked;
		public int MatchdayType;
		public DateTime LatestFixturePlayedDate = DateTime.MinValue;

		/// <summary>
		/// Sets mc up as the managed club clubId. A null shortlist or message list keeps the
		/// lists mc already has (new ones when it has none). The finances are the new club's.
		/// </summary>
		public static void Init(ManagedClub mc, short clubId, List<int> playerShortlist, List<Message> playerMessages, bool jobChange)
		{
			DateTime date = Game.instance.CurrentDate;

			mc.ClubID = clubId;
			mc.AssociationID = Club.GetAssociationID(clubId);
			mc.sacked = false;
			mc.MatchdayType = 0;
			mc.LatestFixturePlayedDate = DateTime.MinValue;

			if (playerShortlist != null)
			{
				mc.PlayerShortlist = playerShortlist;
			}
			else if (mc.PlayerShortlist == null)
			{
				mc.PlayerShortlist = new List<int>();
			}

			if (playerMessages != null)
			{
				mc.messages = playerMessages;
			}
			else if (mc.messages == null)
			{
				mc.messages = new List<Message>();
			}

			// The first sheet is open at once, so a match played before the first weekly sheet
			// still has somewhere to be booked.
			mc.BalanceSheet = new List<BalanceSheet>();
			mc.BalanceSheet.Add(new BalanceSheet());
			mc.CurrentBalanceSheet = 0;

			mc.LeagueEconomy = new LeagueEconomy(clubId, date);
			mc.TicketPrice = Economy.CalcClubTicketPrice(clubId, date);
			mc.TvMoney = Economy.CalcWeeklyTvMoney(clubId, date);
			mc.Attendance = Economy.CalcClubAttendance(clubId, date);

			mc.currentTactics = new cTactics();
			mc.currentTactics.inst = new cInstructions();

			RefreshPlayerStatus(mc);

			NewBudgets(mc, true);
		}

		/// <summary>
		/// Sets the season's wage and transfer budgets from the club's economy and clears the
		/// stored split. With newClub the balance starts as the sum of the two budgets.
		/// </summary>
		public static void NewBudgets(ManagedClub mc, bool newClub)
		{
			mc.WageBudget = Economy.GetWageBudget(mc.ClubID, true);
			mc.TransferBudget = Economy.GetTransferBudget(mc.ClubID);
			mc.BudgetSplit = 0;

			if (newClub)
			{
				mc.Balance = mc.WageBudget + mc.TransferBudget;
			}
		}

		/// <summary>
		/// Brings the budgets in line with the club's current state: the squad's status entries
		/// are refreshed and the transfer budget is cut to what the balance holds. With fromScratch
		/// the budgets are worked out anew as at the start of a season.
		/// </summary>
		public static void RecalculateBudgets(ManagedClub mc, bool fromScratch)
		{
			RefreshPlayerStatus(mc);

			if (fromScratch)
			{
				NewBudgets(mc, false);
			}

			if (mc.TransferBudget > mc.Balance)
			{
				mc.TransferBudget = Math.Max(0, mc.Balance);
			}
		}

		/// <summary>
		/// Moves money from the wage budget to the transfer budget until the transfer budget
		/// covers amount. The wage budget never drops below the squad's annual wage bill.
		/// </summary>
		public static void AdjustTransferBudget(ManagedClub mc, double amount, Slider slider)
		{
			double shortfall = amount - mc.TransferBudget;
			if (shortfall > 0)
			{
				double spareWages = mc.WageBudget - (double)Club.GetWages(mc.ClubID) * 52;
				double moved = Math.Min(shortfall, Math.Max(0, spareWages));
				mc.WageBudget -= moved;
				mc.TransferBudget += moved;
			}

			ApplySplit(mc, slider);
		}

		/// <summary>
		/// Moves money from the transfer budget to the wage budget until a week of the budget
		/// covers the current wages plus amount.
		/// </summary>
		public static void AdjustWageBudget(ManagedClub mc, int amount, Slider slider)
		{
			double required = ((double)Club.GetWages(mc.ClubID) + amount) * 52;
			double shortfall = required - mc.WageBudget;
			if (shortfall > 0)
			{
				double moved = Math.Min(shortfall, Math.Max(0, mc.TransferBudget));
				mc.TransferBudget -= moved;
				mc.WageBudget += moved;
			}

			ApplySplit(mc, slider);
		}

		static void ApplySplit(ManagedClub mc, Slider slider)
		{
			double total = mc.WageBudget + mc.TransferBudget;
			mc.BudgetSplit = total > 0 ? (float)(mc.WageBudget / total) : 0;

			if (slider != null && total > 0)
			{
				slider.value = mc.BudgetSplit;
			}
		}

		static void RefreshPlayerStatus(ManagedClub mc)
		{
			// Each player's status is read while the club still holds it.
			Dictionary<int, PlayerStatusInfo> status = new Dictionary<int, PlayerStatusInfo>();
			foreach (int playerId in ClubPlayer.GetPlayers(mc.ClubID))
			{
				status[playerId] = Player.GetStatus(playerId);
			}
			mc.PlayerStatus = status;
		}
	}
}
