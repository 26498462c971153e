using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace cyberio
{
	/// <summary>
	/// A club row of the data file. Fields: 0 index (the id used everywhere in the game), 1 name,
	/// 2 association id, 3 league id, 4 stadium id, 5 reputation, 6 and 7 home shirt and number
	/// colours, 8 and 9 away shirt and number colours (hex RGB), 10 home kit id, 11 away kit id,
	/// 12 logo file, 13 average home attendance, 14 year founded, 15 short name, 16 nickname,
	/// 17 city, 18 external id (the name pack's key). Fields 3 and 14 to 17 are not read.
	/// </summary>
	public class Club
	{
		public short ClubDataID;
		public string Name;
		public string LogoFilename;
		public short AssociationID;
		public short StadiumDataID;
		public short Reputation;
		public int Attendance;
		public Color HomeColour1;
		public Color HomeColour2;
		public Color AwayColour1;
		public Color AwayColour2;
		public byte KitID;
		public byte AwayKitID;
		public List<short> Rivals = new List<short>();

		// Share of the club's games a player is expected to play, by his place in the squad's
		// rating order: the first eleven, the next five, the rest.
		const double EXPECTED_SHARE_STARTER = 0.8;
		const double EXPECTED_SHARE_BENCH = 0.35;
		const double EXPECTED_SHARE_RESERVE = 0.1;

		public Club(string[] row)
		{
			Name = row[1];
			AssociationID = short.Parse(row[2]);
			StadiumDataID = short.Parse(row[4]);
			Reputation = short.Parse(row[5]);
			HomeColour1 = Helpers.HexToColour(row[6]);
			HomeColour2 = Helpers.HexToColour(row[7]);
			AwayColour1 = Helpers.HexToColour(row[8]);
			AwayColour2 = Helpers.HexToColour(row[9]);
			KitID = byte.Parse(row[10]);
			AwayKitID = byte.Parse(row[11]);
			LogoFilename = row[12];
			Attendance = int.Parse(row[13]);
			ClubDataID = short.Parse(row[18]);
		}

		/// <summary>
		/// Name pack club record: field 1 the name, field 2 the logo file.
		/// </summary>
		public void LoadNamePack(string[] data)
		{
			if (data.Length > 1)
			{
				Name = data[1];
			}
			if (data.Length > 2)
			{
				LogoFilename = data[2];
			}
		}

		static Club Get(short clubID)
		{
			Club club;
			if (Game.instance.g_ClubData.TryGetValue(clubID, out club))
			{
				return club;
			}
			return null;
		}

		public static bool Exists(short clubID)
		{
			return Game.instance.g_ClubData.ContainsKey(clubID);
		}

		/// <summary>
		/// The club's players injured on the game's current date.
		/// </summary>
		public static int GetCurrentInjuryCount(short clubID)
		{
			return ClubPlayer.GetPlayers(clubID).Count(id => Player.IsInjured(id, Game.instance.CurrentDate));
		}

		public static string GetName(short clubID)
		{
			Club club = Get(clubID);
			return club != null ? club.Name : string.Empty;
		}

		/// <summary>
		/// Returns 0 for no club (a free agent or an unemployed manager).
		/// </summary>
		public static short GetAssociationID(short clubID)
		{
			Club club = Get(clubID);
			return club != null ? club.AssociationID : (short)0;
		}

		public static int GetCountryDataID(short clubID)
		{
			return GetAssociationID(clubID);
		}

		public static short GetClubDataID(short clubID)
		{
			Club club = Get(clubID);
			return club != null ? club.ClubDataID : (short)0;
		}

		public static short GetStadiumDataID(short clubID)
		{
			Club club = Get(clubID);
			return club != null ? club.StadiumDataID : (short)0;
		}

		public static short GetReputation(short clubID)
		{
			Club club = Get(clubID);
			return club != null ? club.Reputation : (short)0;
		}

		/// <summary>
		/// The average reputation of the clubs in the club's league.
		/// </summary>
		public static short GetClubsLeagueReputation(short clubID)
		{
			return League.GetAverageClubReputation(GetLeagueDataId(clubID));
		}

		public static bool AreRivals(short clubID1, short clubID2)
		{
			Club club = Get(clubID1);
			return club != null && club.Rivals.Contains(clubID2);
		}

		/// <summary>
		/// The club's usual home crowd: its average attendance, at most its stadium's capacity.
		/// </summary>
		public static int GetAttendance(short clubID, DateTime date)
		{
			Club club = Get(clubID);
			if (club == null)
			{
				return 0;
			}
			int capacity = StadiumData.GetSize(club.StadiumDataID);
			if (capacity > 0 && club.Attendance > capacity)
			{
				return capacity;
			}
			return club.Attendance;
		}

		/// <summary>
		/// The id of the manager in charge of the club, or -1. The player's own manager (id 0) is
		/// returned only when no other manager is at the club.
		/// </summary>
		public static int GetManagerID(short clubID)
		{
			bool playerManager = false;
			foreach (var manager in Game.instance.g_ManagerData)
			{
				if (manager.Value.ClubID != clubID)
				{
					continue;
				}
				if (manager.Key != 0)
				{
					return manager.Key;
				}
				playerManager = true;
			}
			return playerManager ? 0 : -1;
		}

		public static List<int> GetPlayers(short clubID)
		{
			return ClubPlayer.GetPlayers(clubID);
		}

		/// <summary>
		/// The players who had joined the club by the date.
		/// </summary>
		public static List<int> GetPlayers(short clubID, DateTime date)
		{
			List<int> result = new List<int>();
			ClubPlayer squad;
			if (Game.instance.g_ClubPlayer.TryGetValue(clubID, out squad))
			{
				for (int i = 0; i < squad.NumPlys; i++)
				{
					if (squad.joined[i] <= date)
					{
						result.Add(squad.players[i]);
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Up to count players of the club, best rated first.
		/// </summary>
		public static List<int> GetTopPlayers(short clubID, int count)
		{
			return GetPlayers(clubID).OrderByDescending(pid => (int)Player.GetRating(pid)).Take(count).ToList();
		}

		static double GetTopRatingAverage(short clubID, int count)
		{
			List<int> top = GetTopPlayers(clubID, count);
			if (top.Count == 0)
			{
				return 0;
			}
			double sum = 0;
			foreach (int pid in top)
			{
				sum += (int)Player.GetRating(pid);
			}
			return sum / top.Count;
		}

		/// <summary>
		/// The average rating of the club's best eleven players.
		/// </summary>
		public static double GetAverageRatingPrecise(short clubID)
		{
			return GetTopRatingAverage(clubID, 11);
		}

		public static byte GetAverageRating(short clubID)
		{
			return (byte)Math.Round(GetAverageRatingPrecise(clubID));
		}

		/// <summary>
		/// The average rating of the club's best fifteen players.
		/// </summary>
		public static int GetTopFifteenTeamRating(short clubID)
		{
			return (int)Math.Round(GetTopRatingAverage(clubID, 15));
		}

		/// <summary>
		/// The weekly wages of the club's players.
		/// </summary>
		public static int GetPlayerWages(short clubID)
		{
			int wages = 0;
			foreach (int pid in GetPlayers(clubID))
			{
				wages += (int)Player.GetWages(pid, clubID, Game.instance.CurrentDate);
			}
			return wages;
		}

		public static int GetWages(short clubID)
		{
			return GetPlayerWages(clubID);
		}

		/// <summary>
		/// The club's profit over a season. With useBalanceSheet, the managed club gets its real
		/// result so far from its balance sheets; every other club gets an estimate from its gate,
		/// television and sponsorship income less wages and running costs.
		/// </summary>
		public static double GetSeasonProfits(short clubID, bool useBalanceSheet)
		{
			ManagedClub managedClub = Game.GetCurrentUserClub(Game.instance.g_currUser);
			if (useBalanceSheet && managedClub != null && managedClub.ClubID == clubID)
			{
				var seasonIncome = Helpers.GetManagedClubIncome(managedClub.BalanceSheet, false);
				var seasonOutgoings = Helpers.GetManagedClubOutgoings(managedClub.BalanceSheet, false);
				return seasonIncome[BalanceType.Season] - seasonOutgoings[BalanceType.Season];
			}

			DateTime date = Game.instance.CurrentDate;
			double weeklyWages = GetPlayerWages(clubID);
			// Running costs are 13% of the annual wage bill.
			double expenses = weeklyWages * 52 * 0.13;
			int ticketPrice = Economy.CalcClubTicketPrice(clubID, date);
			int attendance = GetAttendance(clubID, date);
			int homeGames = CountHomeGames(clubID);
			if (homeGames == 0)
			{
				homeGames = 20;
			}
			double seasonTicketSales = Economy.CalcSeasonTicketSales(clubID, date);
			double otherTicketSales = (double)ticketPrice * attendance * homeGames - seasonTicketSales;
			double tvMoney = Economy.CalcWeeklyTvMoney(clubID, date) * 52;
			double sponsorMoney = Economy.CalcSponsorshipMoney(clubID, date) * 52;
			double promotionIncome = (double)ticketPrice * attendance * (homeGames / 2);
			double merchandiseCosts = (double)ticketPrice * attendance * 0.23 * (homeGames / 2) * 2;
			double income = seasonTicketSales + otherTicketSales + tvMoney + sponsorMoney + promotionIncome;
			double outgoingsTotal = merchandiseCosts + expenses + weeklyWages * 52;
			return income - outgoingsTotal;
		}

		static int CountHomeGames(short clubID)
		{
			int count = 0;
			FixtureSetList schedule = Game.instance.g_season.Schedule.schedule;
			for (int i = 0, n = schedule.Count(); i < n; i++)
			{
				for (int j = 0; j < schedule[i].Fixtures.Count; j++)
				{
					if (schedule[i].Fixtures[j].clubid[0] == clubID)
					{
						count++;
					}
				}
			}
			return count;
		}

		/// <summary>
		/// The club's fixtures this season, played or not, in date order.
		/// </summary>
		public static List<ClubScheduleInfo> GetSchedule(short clubID)
		{
			List<ClubScheduleInfo> result = new List<ClubScheduleInfo>();
			if (Game.instance.g_season == null)
			{
				return result;
			}
			FixtureSetList schedule = Game.instance.g_season.Schedule.schedule;
			for (int i = 0, n = schedule.Count(); i < n; i++)
			{
				for (int j = 0; j < schedule[i].Fixtures.Count; j++)
				{
					Fixture fixture = schedule[i].Fixtures[j];
					if (fixture.clubid[0] == clubID || fixture.clubid[1] == clubID)
					{
						ClubScheduleInfo info = new ClubScheduleInfo();
						info.HomeClubID = fixture.clubid[0];
						result.Add(info);
					}
				}
			}
			return result;
		}

		/// <summary>
		/// The season league the club plays in, or null before the season is set up.
		/// </summary>
		static League GetSeasonLeague(short clubID)
		{
			if (Game.instance.g_season == null || Game.instance.g_season.Leagues == null)
			{
				return null;
			}
			foreach (League league in Game.instance.g_season.Leagues)
			{
				for (int i = 0; i < league.NumClubs; i++)
				{
					if (league.ClubID[i] == clubID)
					{
						return league;
					}
				}
			}
			return null;
		}

		/// <summary>
		/// The league the club plays in this season, or the league the data file puts it in; -1
		/// for a club in no league.
		/// </summary>
		public static int GetLeagueDataId(short clubID)
		{
			League league = GetSeasonLeague(clubID);
			if (league != null)
			{
				return league.LeagueDataID;
			}
			foreach (var leagueData in Game.instance.g_LeagueData)
			{
				if (leagueData.Value.ClubIDs.Contains(clubID))
				{
					return leagueData.Key;
				}
			}
			return -1;
		}

		/// <summary>
		/// The club's division counted from 0 for the top (a league's Division less one), or 0 for a
		/// club in no league.
		/// </summary>
		public static byte GetDivision(short clubID)
		{
			League league = GetSeasonLeague(clubID);
			if (league != null)
			{
				return (byte)Math.Max(0, league.Division - 1);
			}
			LeagueData leagueData;
			if (Game.instance.g_LeagueData.TryGetValue(GetLeagueDataId(clubID), out leagueData))
			{
				return (byte)Math.Max(0, leagueData.Division - 1);
			}
			return 0;
		}

		/// <summary>
		/// The division during the season running at the date. Only the current season is held,
		/// so this is the current division.
		/// </summary>
		public static byte GetDivision(short clubID, DateTime date)
		{
			return GetDivision(clubID);
		}

		/// <summary>
		/// The club's place in its league table, 1 for the top, or 0 outside any league.
		/// </summary>
		public static byte GetLeaguePosition(short clubID)
		{
			League league = GetSeasonLeague(clubID);
			if (league == null)
			{
				return 0;
			}
			for (int pos = 0; pos < league.NumClubs; pos++)
			{
				if (league.ClubID[league.ClubIX[pos]] == clubID)
				{
					return (byte)(pos + 1);
				}
			}
			return 0;
		}

		public static short GetNumberOfLeagueGamesPlayed(short clubID)
		{
			League league = GetSeasonLeague(clubID);
			if (league == null)
			{
				return 0;
			}
			for (int i = 0; i < league.NumClubs; i++)
			{
				if (league.ClubID[i] == clubID)
				{
					return league.GamesPld[i];
				}
			}
			return 0;
		}

		/// <summary>
		/// Calls action for each played fixture of the club dated from start to end (the whole
		/// day), with the club's side (0 home, 1 away).
		/// </summary>
		static void ForEachPlayedFixture(short clubID, DateTime start, DateTime end, Action<Fixture, int> action)
		{
			FixtureSetList schedule = Game.instance.g_season.Schedule.schedule;
			for (int i = 0, n = schedule.Count(); i < n; i++)
			{
				DateTime date = schedule[i].Date;
				if (date < start || date.Date > end.Date)
				{
					continue;
				}
				for (int j = 0; j < schedule[i].Fixtures.Count; j++)
				{
					Fixture fixture = schedule[i].Fixtures[j];
					if (fixture.possession[0] == 0)
					{
						continue;
					}
					if (fixture.clubid[0] == clubID)
					{
						action(fixture, 0);
					}
					else if (fixture.clubid[1] == clubID)
					{
						action(fixture, 1);
					}
				}
			}
		}

		/// <summary>
		/// Games the club played from start to end.
		/// </summary>
		public static int GetNumberOfGames(short clubID, DateTime start, DateTime end)
		{
			int count = 0;
			ForEachPlayedFixture(clubID, start, end, (fixture, side) => count++);
			return count;
		}

		/// <summary>
		/// Per player of the club, the games played from start to end: appearances, the average
		/// performance and the performances in date order (the form).
		/// </summary>
		public static Dictionary<int, PlayerStats> GetCurrentSeasonStats(short clubID, DateTime start, DateTime end)
		{
			Dictionary<int, PlayerStats> result = new Dictionary<int, PlayerStats>();
			Dictionary<int, int> performanceSums = new Dictionary<int, int>();
			ForEachPlayedFixture(clubID, start, end, (fixture, side) =>
			{
				int[] playerIDs = side == 0 ? fixture.tm1_playerid : fixture.tm2_playerid;
				for (int k = 0; k < playerIDs.Length; k++)
				{
					int pid = playerIDs[k];
					bool played = side == 0 ? fixture.tm1_timestarted[k] >= 0 : fixture.tm2_timestarted[k] >= 0;
					if (pid == 0 || !played)
					{
						continue;
					}
					byte performance = side == 0 ? fixture.tm1_performance[k] : fixture.tm2_performance[k];
					if (!result.ContainsKey(pid))
					{
						result.Add(pid, new PlayerStats());
						performanceSums.Add(pid, 0);
					}
					PlayerStats stats = result[pid];
					stats.App++;
					performanceSums[pid] += performance;
					stats.AvP = (float)performanceSums[pid] / stats.App;
					stats.form.Add(performance);
				}
			});
			return result;
		}

		/// <summary>
		/// Counts the club's games this season (all competitions) and the season's played games of
		/// each of its players, from the current season's schedule.
		/// </summary>
		static int CountSeasonGames(short clubID, Dictionary<int, int> appearances)
		{
			int games = 0;
			ForEachPlayedFixture(clubID, DateTime.MinValue, DateTime.MaxValue, (fixture, side) =>
			{
				games++;
				int[] playerIDs = side == 0 ? fixture.tm1_playerid : fixture.tm2_playerid;
				for (int k = 0; k < playerIDs.Length; k++)
				{
					bool played = side == 0 ? fixture.tm1_timestarted[k] >= 0 : fixture.tm2_timestarted[k] >= 0;
					if (playerIDs[k] != 0 && played)
					{
						int count;
						appearances.TryGetValue(playerIDs[k], out count);
						appearances[playerIDs[k]] = count + 1;
					}
				}
			});
			return games;
		}

		/// <summary>
		/// Fills g_playersExpectedGames with the share of the club's games each of its players
		/// expects to play, by his place in the squad's rating order.
		/// </summary>
		public static void CalculateExpectedNumGames(short clubID)
		{
			Dictionary<int, double> expected = new Dictionary<int, double>();
			List<int> ranked = GetTopPlayers(clubID, int.MaxValue);
			for (int i = 0; i < ranked.Count; i++)
			{
				double share = i < 11 ? EXPECTED_SHARE_STARTER : (i < 16 ? EXPECTED_SHARE_BENCH : EXPECTED_SHARE_RESERVE);
				expected[ranked[i]] = share;
			}
			Game.instance.g_playersExpectedGames = expected;
		}

		/// <summary>
		/// Morale for playing time: a player who has played well under his expected share of the
		/// season's games loses a point, one who has played well over it gains one. Nothing changes
		/// before the club has played five games.
		/// </summary>
		public static void ProcessClubMorale(short clubID, List<int> playerIDs)
		{
			if (playerIDs.Count == 0)
			{
				return;
			}
			if (Game.instance.g_playersExpectedGames == null)
			{
				CalculateExpectedNumGames(clubID);
			}
			Dictionary<int, int> appearances = new Dictionary<int, int>();
			int games = CountSeasonGames(clubID, appearances);
			if (games < 5)
			{
				return;
			}
			foreach (int pid in playerIDs)
			{
				double share;
				if (!Game.instance.g_playersExpectedGames.TryGetValue(pid, out share))
				{
					continue;
				}
				int played;
				appearances.TryGetValue(pid, out played);
				double expectedGames = share * games;
				if (played < expectedGames * 0.5)
				{
					Player.ChangeMorale(pid, -1, true);
				}
				else if (played > expectedGames * 1.5 && played > 0)
				{
					Player.ChangeMorale(pid, 1, true);
				}
			}
		}

		/// <summary>
		/// Posts the preview of the managed club's next fixture (message 1009, removed once the
		/// fixture is played): home club, away club, competition type and competition id.
		/// </summary>
		public static void CreatePreviewMatchMessage(Fixture fixture)
		{
			Messages.Add(1009, new object[] { fixture.clubid[0], fixture.clubid[1], fixture.competitiontype, fixture.competitionid });
		}
	}
}
