using System;

namespace cyberio
{
	/// <summary>
	/// Club money: ticket prices, crowds, TV and sponsor money, and the budgets a board allows.
	/// Weekly rates follow those the Continue loop books (season tickets 5% and sponsorship 30%
	/// of a week's gate).
	/// </summary>
	public static class Economy
	{
		const int MinTicketPrice = 5;
		const double TopDivisionWeeklyTvMoney = 250000;
		const double SeasonTicketWeeklyRate = 0.05;
		const double SponsorWeeklyRate = 0.3;
		const double WageBudgetHeadroom = 1.1;
		// Running costs as a share of the annual wage bill (training, youth, admin, overheads).
		const double RunningCostRate = 0.13;

		/// <summary>
		/// Half the mean of the club's and its league's squad rating, less a quarter per division
		/// below the top: rating 60 gives 30 in the top division and 24 one below.
		/// </summary>
		public static int CalcClubTicketPrice(short clubId, DateTime date)
		{
			LeagueEconomy leagueEconomy = new LeagueEconomy(clubId, date);
			double rating = (Club.GetAverageRating(clubId) + leagueEconomy.AverageRating) / 2.0;
			double price = rating * 0.5 / (1 + 0.25 * (leagueEconomy.Division - 1));

			return Math.Max(MinTicketPrice, (int)Math.Round(price));
		}

		/// <summary>
		/// The club's usual crowd at its stadium. For the managed club the seats added to the
		/// stadium fill at the ground's current rate.
		/// </summary>
		public static int CalcClubAttendance(short clubId, DateTime date)
		{
			int attendance = Club.GetAttendance(clubId, date);
			int stadiumId = Club.GetStadiumDataID(clubId);
			int capacity = StadiumData.GetSize(stadiumId);

			if (clubId == Game.GetCurrentUserClubID() && Game.instance.g_AddedStadiumSeats > 0)
			{
				double fillRate = capacity > 0 ? Math.Min(1.0, attendance / (double)capacity) : 1.0;
				attendance += (int)(Game.instance.g_AddedStadiumSeats * fillRate);
				capacity += Game.instance.g_AddedStadiumSeats;
			}

			if (capacity > 0 && attendance > capacity)
			{
				attendance = capacity;
			}

			return attendance;
		}

		/// <summary>
		/// The home club's crowd plus a twentieth of the away club's, and a tenth more for a
		/// derby. The caller caps it at the stadium's size.
		/// </summary>
		public static int CalcMatchAttendance(short homeClubId, short awayClubId, DateTime date)
		{
			ManagedClub managedClub = Game.GetCurrentUserClub(Game.instance.g_currUser);
			int attendance;
			if (managedClub != null && managedClub.ClubID == homeClubId && managedClub.Attendance > 0)
			{
				attendance = managedClub.Attendance;
			}
			else
			{
				attendance = CalcClubAttendance(homeClubId, date);
			}

			attendance += Club.GetAttendance(awayClubId, date) / 20;

			if (Club.AreRivals(homeClubId, awayClubId))
			{
				attendance += attendance / 10;
			}

			return attendance;
		}

		public static double CalcSeasonTicketSales(short clubId, DateTime date)
		{
			return (double)CalcClubAttendance(clubId, date) * CalcClubTicketPrice(clubId, date) * SeasonTicketWeeklyRate * 52;
		}

		/// <summary>
		/// The weekly TV share: the top-division amount for a league rated 70, scaled by the
		/// square of the league's rating and divided by the square of its division.
		/// </summary>
		public static double CalcWeeklyTvMoney(short clubId, DateTime date)
		{
			LeagueEconomy leagueEconomy = new LeagueEconomy(clubId, date);
			double ratingFactor = leagueEconomy.AverageRating / 70.0;

			return TopDivisionWeeklyTvMoney * ratingFactor * ratingFactor / (leagueEconomy.Division * leagueEconomy.Division);
		}

		public static double CalcSponsorshipMoney(short clubId, DateTime date)
		{
			return (double)CalcClubAttendance(clubId, date) * CalcClubTicketPrice(clubId, date) * SponsorWeeklyRate;
		}

		/// <summary>
		/// The current wage bill with a tenth on top, per season when annual, else per week.
		/// </summary>
		public static double GetWageBudget(short clubId, bool annual)
		{
			double weekly = Club.GetWages(clubId) * WageBudgetHeadroom;

			return annual ? weekly * 52 : weekly;
		}

		/// <summary>
		/// Half of what a season's income is expected to leave after wages and running costs,
		/// and never less than a twentieth of that income.
		/// </summary>
		public static double GetTransferBudget(short clubId)
		{
			DateTime date = Game.instance.CurrentDate;
			LeagueEconomy leagueEconomy = new LeagueEconomy(clubId, date);
			int homeGames = Math.Max(1, leagueEconomy.NumClubs - 1);

			double gate = (double)CalcClubAttendance(clubId, date) * CalcClubTicketPrice(clubId, date) * homeGames;
			double income = gate + CalcSeasonTicketSales(clubId, date) + (CalcWeeklyTvMoney(clubId, date) + CalcSponsorshipMoney(clubId, date)) * 52;
			double wages = GetWageBudget(clubId, true);
			double costs = wages + (double)Club.GetWages(clubId) * 52 * RunningCostRate;

			return Math.Max(income * 0.05, (income - costs) * 0.5);
		}
	}
}
