using System;
using System.Collections.Generic;

namespace cyberio
{
	/// <summary>
	/// The running season of every chosen association: league tables, domestic cups and one
	/// shared calendar. SeasonID is the managed association's season. Associations whose league
	/// season has ended but whose next season has not begun are in CountriesBetweenSeasons.
	/// </summary>
	[Serializable]
	public class Season
	{
		public string SeasonID = string.Empty;
		public List<League> Leagues = new List<League>();
		public List<Cup> Cups = new List<Cup>();
		public Schedule Schedule = new Schedule();
		public List<int> CountriesBetweenSeasons = new List<int>();

		public Cup GetCup(int associd, int competitionid)
		{
			foreach (Cup cup in Cups)
			{
				if (cup.AssocID == associd && cup.CompetitionID == competitionid)
				{
					return cup;
				}
			}
			return null;
		}

		/// <summary>
		/// The next season's id; the first season when there is none before it.
		/// </summary>
		public static string GetNextSeasonID(string seasonid)
		{
			int year;
			if (string.IsNullOrEmpty(seasonid) || seasonid.Length < 4 || !int.TryParse(seasonid.Substring(seasonid.Length - 4), out year))
			{
				return Association.FIRST_SEASON_YEAR.ToString();
			}
			return seasonid.Substring(0, seasonid.Length - 4) + (year + 1);
		}

		public static string GetPreviousSeasonID(string seasonid)
		{
			int year;
			if (string.IsNullOrEmpty(seasonid) || seasonid.Length < 4 || !int.TryParse(seasonid.Substring(seasonid.Length - 4), out year))
			{
				return string.Empty;
			}
			return seasonid.Substring(0, seasonid.Length - 4) + (year - 1);
		}

		/// <summary>
		/// The set dated exactly at the time given, else the first set on that day; null if none.
		/// </summary>
		public static FixtureSet FindFixturesForDate(FixtureSetList schedule, DateTime date)
		{
			if (schedule == null)
			{
				return null;
			}
			FixtureSet sameDay = null;
			foreach (FixtureSet set in schedule)
			{
				if (set.Date == date)
				{
					return set;
				}
				if (sameDay == null && set.Date.Date == date.Date)
				{
					sameDay = set;
				}
			}
			return sameDay;
		}

		public static bool SeasonLogExists(int associd, string seasonid)
		{
			AssociationSeasonLogList logs;
			return Game.instance.g_association_seasonlog.TryGetValue(associd, out logs) && logs.Find(seasonid) != null;
		}

		/// <summary>
		/// The association's log for the season, created with one entry per division (top first)
		/// sized by the leagues' promotion and relegation places.
		/// </summary>
		public static SeasonLog CreateOrGetSeasonLog(int associd, string seasonid)
		{
			AssociationSeasonLogList logs;
			if (!Game.instance.g_association_seasonlog.TryGetValue(associd, out logs))
			{
				logs = new AssociationSeasonLogList();
				Game.instance.g_association_seasonlog.Add(associd, logs);
			}
			SeasonLog log = logs.Find(seasonid);
			if (log != null)
			{
				return log;
			}

			log = new SeasonLog();
			log.AssocID = associd;
			log.SeasonID = seasonid;
			List<int> leagueDataIDs = Association.GetLeagueDataIDs(associd);
			for (int i = 0; i < leagueDataIDs.Count; i++)
			{
				LeagueData leagueData = Game.instance.g_LeagueData[leagueDataIDs[i]];
				SeasonLog.LeagueLog leagueLog = new SeasonLog.LeagueLog();
				leagueLog.LeagueDataID = leagueDataIDs[i];
				leagueLog.Division = leagueData.Division;
				leagueLog.PromotedClubs = new short[Math.Max((int)leagueData.NumPromoted, 0)];
				leagueLog.RelegatedClubs = new short[Math.Max((int)leagueData.NumRelegated, 0)];
				log.Leagues.Add(leagueLog);
			}
			logs.List.Add(log);
			return log;
		}

		/// <summary>
		/// Starts the association's season: its id becomes current, last season's domestic
		/// fixtures move to g_oldSeason, every league gets a fresh table and calendar (League.Init)
		/// and the domestic cups are set up. With useInitialClubIDs the leagues take the clubs of
		/// the static data, otherwise they keep their clubs as last season's log left them.
		/// </summary>
		public static void Init(string seasonid, Season season, int associd, DateTime startdate, bool useInitialClubIDs)
		{
			Game game = Game.instance;
			Association association;
			if (!game.g_association.TryGetValue(associd, out association))
			{
				association = new Association(associd);
				game.g_association.Add(associd, association);
			}
			association.CurrentSeason = seasonid;
			association.CurrentSeasonStart = startdate;
			if (string.IsNullOrEmpty(season.SeasonID) || associd == GetManagedAssociationID())
			{
				season.SeasonID = seasonid;
			}
			season.CountriesBetweenSeasons.Remove(associd);

			List<Fixture> oldFixtures = season.Schedule.RemoveFixtures(f => f.countryid == associd && f.competitiontype != (int)Fixture.CompetitionTypes.ContinentalFixture);
			if (season == game.g_season && game.g_oldSeason != null && oldFixtures.Count > 0)
			{
				game.g_oldSeason.Schedule.RemoveFixtures(f => f.countryid == associd);
				foreach (Fixture fixture in oldFixtures)
				{
					game.g_oldSeason.Schedule.AddFixture(fixture, fixture.Time, true);
				}
			}

			foreach (int leagueDataID in Association.GetLeagueDataIDs(associd))
			{
				LeagueData leagueData = game.g_LeagueData[leagueDataID];
				League existing = null;
				foreach (League league in season.Leagues)
				{
					if (league.AssocID == associd && league.Division == leagueData.Division)
					{
						existing = league;
						break;
					}
				}
				if (existing != null)
				{
					ResetTable(existing);
				}
				League.Init(leagueDataID, startdate, useInitialClubIDs || existing == null, seasonid);
			}

			season.Cups.RemoveAll(c => c.AssocID == associd);
			string code = CountryData.GetCode(associd);
			CupData[] cupData;
			if (code != null && game.g_CupData.TryGetValue(code, out cupData))
			{
				for (int i = 0; i < cupData.Length; i++)
				{
					if (cupData[i] == null)
					{
						continue;
					}
					Cup cup = Cup.Create(associd, i, cupData[i], seasonid, startdate);
					season.Cups.Add(cup);
					if (i == Cup.SHIELD)
					{
						Cup.DrawNextRound(associd, season, cup);
					}
				}
			}
		}

		/// <summary>
		/// At a new game: the managed association's season becomes the current one and is
		/// started if no association set-up has done so yet.
		/// </summary>
		public static void processNewSeasonManagedClub(string seasonid, Season season, int associd, DateTime date)
		{
			season.SeasonID = seasonid;
			foreach (League league in season.Leagues)
			{
				if (league.AssocID == associd)
				{
					return;
				}
			}
			Init(seasonid, season, associd, Association.GetSeasonStartDate(associd, seasonid), true);
		}

		/// <summary>
		/// Closes the association's league season: final tables into the season log, champions
		/// into the leagues' honours, automatic promotion and relegation places filled, the
		/// play-off fixtures given their clubs, and the association marked as between seasons.
		/// </summary>
		public static void ProcessEndOfSeason(int associd)
		{
			Game game = Game.instance;
			Season season = game.g_season;
			string seasonid = Association.GetCurrentSeasonID(associd);
			SeasonLog log = CreateOrGetSeasonLog(associd, seasonid);
			short startYear = (short)Association.GetSeasonStartDate(associd, seasonid).Year;

			foreach (League league in season.Leagues)
			{
				if (league.AssocID != associd || league.Division < 1 || league.Division > log.Leagues.Count)
				{
					continue;
				}
				League.SortLeagueTables(league);
				SeasonLog.LeagueLog leagueLog = log.Leagues[league.Division - 1];
				int leagueDataID = leagueLog.LeagueDataID;
				LeagueData leagueData = game.g_LeagueData[leagueDataID];

				short[] table = new short[league.NumClubs];
				for (int i = 0; i < league.NumClubs; i++)
				{
					table[i] = league.ClubID[league.ClubIX[i]];
				}
				leagueLog.FinalTable = table;
				if (table.Length == 0)
				{
					continue;
				}
				leagueData.Honours[startYear] = table[0];
				game.RecordTrophy(leagueData.Name, table[0], startYear);

				bool hasUpper = league.Division > 1;
				bool hasLower = league.Division < log.Leagues.Count;
				bool promotionPlayoff = hasUpper && leagueData.NumPlayoffPromoted == 4;
				int automaticUp = !hasUpper ? 0 : leagueLog.PromotedClubs.Length - (promotionPlayoff && leagueLog.PromotedClubs.Length > 0 ? 1 : 0);
				for (int i = 0; i < automaticUp && i < table.Length; i++)
				{
					leagueLog.PromotedClubs[i] = table[i];
				}
				if (leagueLog.PromotedClubs.Length > 0 && promotionPlayoff)
				{
					SetPromotionPlayoffClubs(leagueDataID, leagueData);
				}

				bool relegationPlayoff = hasLower && leagueData.NumPlayoffRelegated == 2;
				int automaticDown = !hasLower ? 0 : leagueLog.RelegatedClubs.Length - (relegationPlayoff && leagueLog.RelegatedClubs.Length > 0 ? 1 : 0);
				for (int i = 0; i < automaticDown && i < table.Length; i++)
				{
					leagueLog.RelegatedClubs[i] = table[table.Length - 1 - i];
				}
				if (leagueLog.RelegatedClubs.Length > 0 && relegationPlayoff)
				{
					SetRelegationPlayoffClubs(leagueDataID, leagueData);
				}
			}

			if (!season.CountriesBetweenSeasons.Contains(associd))
			{
				season.CountriesBetweenSeasons.Add(associd);
			}
		}

		/// <summary>
		/// Semi-finals over two legs: the first play-off place against the fourth and the second
		/// against the third, the lower-placed club at home first.
		/// </summary>
		static void SetPromotionPlayoffClubs(int leagueDataID, LeagueData leagueData)
		{
			List<Fixture> fixtures = Game.instance.g_season.Schedule.GetAllPromotionPlayoffUnplayedFixtures(leagueData.LeagueID);
			if (fixtures.Count != 4 || fixtures[0].clubid[0] != 0)
			{
				return;
			}
			List<short> clubs = League.GetPromotionPlayoffTeams(leagueDataID);
			if (clubs.Count < 4)
			{
				return;
			}
			SetClubs(fixtures[0], clubs[3], clubs[0]);
			SetClubs(fixtures[1], clubs[2], clubs[1]);
			SetClubs(fixtures[2], clubs[0], clubs[3]);
			SetClubs(fixtures[3], clubs[1], clubs[2]);
		}

		static void SetRelegationPlayoffClubs(int leagueDataID, LeagueData leagueData)
		{
			List<Fixture> fixtures = Game.instance.g_season.Schedule.GetRelegationPlayoffUnplayedFixtures(leagueData.LeagueID);
			if (fixtures.Count != 2 || fixtures[0].clubid[0] != 0)
			{
				return;
			}
			List<short> clubs = League.GetRelegationPlayoffTeams(leagueDataID);
			if (clubs.Count < 2)
			{
				return;
			}
			SetClubs(fixtures[0], clubs[1], clubs[0]);
			SetClubs(fixtures[1], clubs[0], clubs[1]);
		}

		static void SetClubs(Fixture fixture, short home, short away)
		{
			fixture.clubid[0] = home;
			fixture.clubid[1] = away;
			fixture.stadiumid = Club.GetStadiumDataID(home);
		}

		/// <summary>
		/// Carries out the log's promotions and relegations between neighbouring divisions: each
		/// club going down swaps places with a club coming up, in the season's league tables and
		/// in the static league data. A log is applied once.
		/// </summary>
		public static void ProcessSeasonLog(int associd, SeasonLog log)
		{
			if (log == null || log.Processed)
			{
				return;
			}
			Game game = Game.instance;
			for (int d = 0; d + 1 < log.Leagues.Count; d++)
			{
				SeasonLog.LeagueLog upper = log.Leagues[d];
				SeasonLog.LeagueLog lower = log.Leagues[d + 1];
				League upperLeague = FindLeague(game.g_season, associd, upper.Division);
				League lowerLeague = FindLeague(game.g_season, associd, lower.Division);
				int swaps = Math.Min(upper.RelegatedClubs.Length, lower.PromotedClubs.Length);
				for (int i = 0; i < swaps; i++)
				{
					short down = upper.RelegatedClubs[i];
					short up = lower.PromotedClubs[i];
					if (down == 0 || up == 0 || down == up)
					{
						continue;
					}
					SwapClub(game.g_LeagueData[upper.LeagueDataID].ClubIDs, down, up);
					SwapClub(game.g_LeagueData[lower.LeagueDataID].ClubIDs, up, down);
					if (upperLeague != null)
					{
						SwapClub(upperLeague, down, up);
					}
					if (lowerLeague != null)
					{
						SwapClub(lowerLeague, up, down);
					}
				}
			}
			log.Processed = true;
		}

		static League FindLeague(Season season, int associd, byte division)
		{
			foreach (League league in season.Leagues)
			{
				if (league.AssocID == associd && league.Division == division)
				{
					return league;
				}
			}
			return null;
		}

		static void SwapClub(List<short> clubIDs, short oldClub, short newClub)
		{
			int index = clubIDs.IndexOf(oldClub);
			if (index >= 0)
			{
				clubIDs[index] = newClub;
			}
		}

		static void SwapClub(League league, short oldClub, short newClub)
		{
			for (int i = 0; i < league.NumClubs; i++)
			{
				if (league.ClubID[i] == oldClub)
				{
					league.ClubID[i] = newClub;
					return;
				}
			}
		}

		static void ResetTable(League league)
		{
			league.Round = 1;
			for (int i = 0; i < league.ClubIX.Length; i++)
			{
				league.GamesPld[i] = 0;
				league.GamesWon[i] = 0;
				league.GamesDrawn[i] = 0;
				league.GoalsFor[i] = 0;
				league.GoalsAgainst[i] = 0;
				league.Form[i] = string.Empty;
			}
		}

		static int GetManagedAssociationID()
		{
			Game game = Game.instance;
			if (game.ManagedClub == null || game.g_currUser < 0 || game.g_currUser >= game.ManagedClub.Length || game.ManagedClub[game.g_currUser] == null)
			{
				return -1;
			}
			return game.ManagedClub[game.g_currUser].AssociationID;
		}
	}
}
