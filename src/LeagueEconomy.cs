using System;

namespace cyberio
{
	/// <summary>
	/// The economy of a club's league at a date: its division and the clubs' mean squad rating,
	/// which set ticket prices and TV money.
	/// </summary>
	public class LeagueEconomy
	{
		public int LeagueDataID;
		public int Division = 1;
		public int NumClubs;
		public double AverageRating;

		// For loading a save.
		public LeagueEconomy()
		{
		}

		public LeagueEconomy(short clubId, DateTime date)
		{
			LeagueDataID = Club.GetLeagueDataId(clubId);

			if (Game.instance.g_LeagueData.ContainsKey(LeagueDataID))
			{
				LeagueData leagueData = Game.instance.g_LeagueData[LeagueDataID];
				Division = Math.Max(1, (int)leagueData.Division);
				NumClubs = leagueData.ClubIDs.Count;

				double total = 0;
				foreach (short leagueClubId in leagueData.ClubIDs)
				{
					total += Club.GetAverageRating(leagueClubId);
				}
				AverageRating = NumClubs > 0 ? total / NumClubs : Club.GetAverageRating(clubId);
			}
			else
			{
				Division = Club.GetDivision(clubId) + 1;
				AverageRating = Club.GetAverageRating(clubId);
			}
		}
	}
}
