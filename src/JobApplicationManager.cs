using System;
using System.Collections.Generic;
using System.Linq;

namespace cyberio
{
	/// <summary>
	/// Opens managerial vacancies at other clubs as a career goes on. Every four weeks from the
	/// career's start, once a quarter of a league's games are played, the board of its bottom
	/// club may sack its manager (one chance in three); the club then has a vacancy. The next
	/// round fills each vacancy with a manager out of work, the best-known first. The player's
	/// own club is never part of it.
	/// </summary>
	public class JobApplicationManager
	{
		const int DAYS_BETWEEN_ROUNDS = 28;
		const int SACKING_CHANCE = 3;

		public DateTime StartDate;
		public DateTime LastVacancyRound;
		// Clubs of the chosen countries whose managers were sacked and not yet replaced.
		public List<short> Vacancies = new List<short>();

		// For a saved career being loaded.
		public JobApplicationManager()
		{
		}

		public JobApplicationManager(DateTime startDate)
		{
			StartDate = startDate;
			LastVacancyRound = startDate;
		}

		public bool ShouldGenerateVacancies()
		{
			return Game.instance.CurrentDate >= LastVacancyRound.AddDays(DAYS_BETWEEN_ROUNDS);
		}

		public void GenerateVacancies(List<int> chosenCountries)
		{
			Game game = Game.instance;
			LastVacancyRound = game.CurrentDate;
			short managedClubID = Game.GetCurrentUserClubID();

			FillVacancies(managedClubID);

			foreach (League league in game.g_season.Leagues)
			{
				if (!chosenCountries.Contains(league.AssocID) || league.NumClubs < 2)
				{
					continue;
				}
				int gamesInSeason = (league.NumClubs - 1) * Math.Max(1, (int)GetNumRounds(league));
				int gamesPlayed = league.GamesPld[league.ClubIX[league.NumClubs - 1]];
				if (gamesPlayed * 4 < gamesInSeason)
				{
					continue;
				}

				short bottomClubID = league.ClubID[league.ClubIX[league.NumClubs - 1]];
				int managerID = Club.GetManagerID(bottomClubID);
				if (bottomClubID == managedClubID || managerID <= 0 || Vacancies.Contains(bottomClubID))
				{
					continue;
				}
				if (game.Random.GetRand(SACKING_CHANCE - 1) != 0)
				{
					continue;
				}
				Game.MoveManager(managerID, 0);
				Vacancies.Add(bottomClubID);
			}
		}

		// Each club still without a manager takes the unemployed manager with the best
		// reputation; a club the player now manages no longer has a vacancy.
		void FillVacancies(short managedClubID)
		{
			Game game = Game.instance;
			Vacancies.RemoveAll(clubID => clubID == managedClubID || Club.GetManagerID(clubID) > 0);
			foreach (short clubID in Vacancies.ToList())
			{
				KeyValuePair<int, ManagerData> free = game.g_ManagerData
					.Where(m => m.Key != 0 && m.Value.ClubID == 0)
					.OrderByDescending(m => m.Value.Reputation)
					.FirstOrDefault();
				if (free.Value == null)
				{
					return;
				}
				free.Value.ClubID = clubID;
				Vacancies.Remove(clubID);
			}
		}

		static byte GetNumRounds(League league)
		{
			LeagueData leagueData;
			return Game.instance.g_LeagueData.TryGetValue(league.LeagueDataID, out leagueData) ? leagueData.NumRounds : (byte)1;
		}
	}
}
