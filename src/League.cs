using System.Collections.Generic;
using System;
using System.Linq;
using UnityEngine;

namespace cyberio {

	/// <summary>
	/// Season league table: parallel per-slot arrays sized for at most 24 clubs, with ClubIX
	/// holding the standings order.
	/// </summary>
	[Serializable]
	public class League {
		public struct ChangeFixtureDayInfo {
			public int Offset;
			public bool NeedDiffDay;
			public int KickOffHour;
		}

		public short Round = 1;
		public byte NumClubs;
		public short AssocID;
		public short[] ClubID = new short[24];
		public byte[] ClubIX = new byte[24];
		public byte[] GamesPld = new byte[24];
		public byte[] GamesWon = new byte[24];
		public byte[] GamesDrawn = new byte[24];
		public short[] GoalsFor = new short[24];
		public short[] GoalsAgainst = new short[24];
		public string[] Form = new string[24];
		public short LeagueDataID;
		public byte Division;

		/// <summary>
		/// Form strings start empty rather than null so later appends and reads need no null check.
		/// </summary>
		public League() {
			for (int i = 0; i < 24; i++) {
				Form[i] = string.Empty;
			}
		}

		/// <summary>
		/// Bubble sort over ClubIX only; the per-club stat arrays stay in slot order and are
		/// reached through the index.
		/// </summary>
		public static void SortLeagueTables (League league) {

			/* bubble sort club indicies */
			for (byte n = league.NumClubs, m = 0; m < n; m++) {
				// Helpers.SortLeagueTables returning true for (i + 1, i) swaps the two entries, so
				// the comparison decides the table order.
				for (byte i = 0; i < (n - 1); i++) {
					if (Helpers.SortLeagueTables(league, (i + 1), i) == true) {
						/* swap the indicies */
						byte temp = league.ClubIX[i + 1];
						league.ClubIX[i + 1] = league.ClubIX[i];
						league.ClubIX[i] = temp;
					}
				}
			}
		}

		/// <summary>
		/// Builds or reuses this league's table and schedules every league turn, then the promotion
		/// and relegation play-offs, around cup rounds, the mid-season break and Christmas Day.
		/// </summary>
		public static void Init (int leagueIndex, DateTime startdate, bool useInitialClubIDs, string seasonID) {

			/* get calendar functions */
			System.Globalization.DateTimeFormatInfo theDateTimeFormatInfo = System.Globalization.DateTimeFormatInfo.CurrentInfo;
			System.Globalization.Calendar theCalendar = theDateTimeFormatInfo.Calendar;

			int fixtures;
			byte numClubs;
			byte numRounds;

			/* get static leaguedata */
			numRounds = Game.instance.g_LeagueData[leagueIndex].NumRounds;
			numClubs = Game.instance.g_LeagueData[leagueIndex].NumTeams;

			// The last four characters of seasonID are read as the starting year, e.g. "2019"
			// gives 2019; Parse throws if they are not digits.
			var seasonStart = Int16.Parse(seasonID.Substring(seasonID.Length -4));
			if (Game.instance.g_LeagueData[leagueIndex].Honours.ContainsKey(seasonStart)) {
				Game.instance.g_LeagueData[leagueIndex].Honours.Remove(seasonStart); 
			}

			/* create my new league table */
			League newLeague = null;
			// Remembers the slot after the last league of the same association, so a new division
			// is inserted beside its siblings rather than appended.
			short order = -1;
			List<League> leagues = Game.instance.g_season.Leagues;
			for (short i = 0; i < leagues.Count; i++)
			{
				if (leagues[i].AssocID == Game.instance.g_LeagueData[leagueIndex].AssociationID)
				{
					if (leagues[i].Division == Game.instance.g_LeagueData[leagueIndex].Division)
					{
						newLeague = leagues[i];
						break;
					} else
					{
						order = (short)(i + 1);
					}
				}
			}
			
			// An existing league for this association and division is reused; the schedule itself
			// is always generated again below.
			if (newLeague == null)
			{
				 newLeague = new League();
				if (order != -1)
				{
					Game.instance.g_season.Leagues.Insert(order, newLeague);
				}
				else
				{
					Game.instance.g_season.Leagues.Add(newLeague);
				}
			}
			
			newLeague.Division = Game.instance.g_LeagueData[leagueIndex].Division;
			newLeague.AssocID = Game.instance.g_LeagueData[leagueIndex].AssociationID;

			// Set up the mid-season break
			var seasonOneBreak = Math.Min(Game.instance.g_LeagueData[leagueIndex].SeasonOneBreakLength, (byte)8); // Max is 8 weeks
			var seasonOneBreakStart = Game.instance.g_LeagueData[leagueIndex].SeasonOneBreak;

			bool isInOneBreak = false;
			bool breakHasHappened = false;

			if (seasonOneBreak > 0)
			{
				isInOneBreak = true;
			}

			// An odd club count is only logged, and numClubs / 2 then drops one club from each
			// turn.
			if (0 != numClubs % 2)
			{
				Debug.LogError("LEAGUE_init() - ERROR - League :" + leagueIndex + " has " + numClubs + " teams!!");
			}

			// Shuffled 0..numClubs-1 indices give the table a random initial order.
			List<byte> cl = Helpers.CreateRangedList(numClubs);
			cl.Shuffle();

			/* populate clubids */
			cl.CopyTo(newLeague.ClubIX);			
			if (useInitialClubIDs) {
				/* use initial ID's */
				for (int n = 0; n < numClubs; n++) {
					newLeague.ClubID[n] = Game.instance.g_LeagueData[leagueIndex].ClubIDs[n];
				}
			}			

			/* set real number of clubs */
			newLeague.NumClubs = numClubs;

			/* copy actual club id's according to club indicies */
			short[] r = new short[newLeague.ClubID.Length];
			// Reorders the club ids by their shuffled index, so fixture slot k maps to the club
			// that drew index k.
			for (byte n = 0; n < numClubs; n++) {
				r[newLeague.ClubIX[n]] = newLeague.ClubID[n];
			}

			/* get fixture array */
			int[][][] fa = Fixture.GetFixtureArray(numClubs, numRounds);

			/* number of fixtures to be generated */
			fixtures = ((numClubs - (1)) * numRounds) + 3;

			/* fixtures per turn */
			var numFixturesInTurn = numClubs / 2;

			/* start on the start date at 3pm */
			DateTime d1Time = startdate.AddHours(15);

			// Rotating markers: each turn the club at these slots gets its own kick-off day, so
			// the displaced club changes week by week.
			byte homeTeamIndex = 0;
			byte awayTeamFirstIndex = 1;

			int saturdayFixtures = 0;
			int sundayFixtures = 0;
			int mondayFixtures = 0;

			byte promotionPlayoffround = 0;

			// Kick-off is the start date plus 21 days, at 3pm.
			d1Time = d1Time.AddDays(21);
			// Add 3 weeks after internationals before the start of the league season.

			bool lastTurn = false;
			int playoffFixtures = 0;

			/* count the clubs of this association to get the number of main cup rounds */
			int numAssocClubs = 0;
			foreach (KeyValuePair<int, LeagueData> leagueDataEntry in Game.instance.g_LeagueData)
			{
				if (leagueDataEntry.Value.AssociationID == Game.instance.g_LeagueData[leagueIndex].AssociationID)
				{
					numAssocClubs += leagueDataEntry.Value.ClubIDs.Count;
				}
			}
			// Cup rounds needed for a knockout of every club in the association, rounded up; e.g.
			// 92 clubs gives ceil(log2 92) = 7.
			int numCupRounds = (int)Math.Ceiling(Math.Log(numAssocClubs) / Math.Log(2));

			/* collect the main cup round dates */
			DateTime firstCupRoundDate = Cup.GetMainCupFirstRoundDate(Game.instance.g_LeagueData[leagueIndex].AssociationID, numCupRounds);
			List<DateTime> cupDates = new List<DateTime> { firstCupRoundDate.Date };
			for (int cupRound = cupDates.Count; cupRound < numCupRounds; cupRound++)
			{
				cupDates.Add(Cup.GetMainCupNextRoundDate(cupDates[cupRound - 1]).Date);
			}

			/* create a schedule of fixtures */
			for (int turn = 3; turn < fixtures; turn++) {

				// The final turn is moved to Sunday at 4pm below, with no Saturday spreading.
				if (turn == fixtures - 1) {
					lastTurn = true;
				}

				/* skip weeks that clash with main cup rounds */
				while (cupDates.Contains(d1Time.Date))
				{
					d1Time = d1Time.AddDays(7);
				}

				/* reset the kick off to 3pm */
				d1Time = new DateTime(d1Time.Year, d1Time.Month, d1Time.Day, 15, 0, 0);

				// Reset the values for teams to play on certain days. Blends in with the below checks for teams that need them
				saturdayFixtures = 0;
				mondayFixtures = 0;
				sundayFixtures = 0;

				// Each turn
				for (int fixtureInTurn = 0; fixtureInTurn < numFixturesInTurn; fixtureInTurn++) {
					/* create a try fixture */
					Fixture f = new Fixture();
					f.countryid = newLeague.AssocID;
					f.possession[0] = 0;
					f.possession[1] = 0;
					f.dateoffset = turn + 1;
					f.competitiontype = (int)Fixture.CompetitionTypes.LeagueFixture;
					f.competitionid = leagueIndex;
					f.clubid[0] = r[fa[turn - 3][fixtureInTurn][0]];
					f.clubid[1] = r[fa[turn - 3][fixtureInTurn][1]];
					f.injury = new List<Injury> ();
					f.red = new List<GameEvent> ();
					f.yellow = new List<GameEvent> ();
					f.sub = new List<Sub> ();
					f.assist = new List<Assist> ();
					f.goal = new List<Goal> ();

					f.Time = d1Time;

					if (lastTurn)
					{
						f.Time = d1Time.AddDays(1).AddHours(1);
					}
					// Some countries spread their Saturday fixtures over Saturday, Sunday and Monday.
					else if (d1Time.DayOfWeek == DayOfWeek.Saturday)
					{
						// Country rules can spread a Saturday round over Saturday, Sunday and
						// Monday; the counters feed each next choice.
						var changeFixtureDayInfo = ChangeFixtureDay(Game.instance.g_CountryData[newLeague.AssocID].Code, saturdayFixtures, sundayFixtures, mondayFixtures);
						if (changeFixtureDayInfo.NeedDiffDay)
						{
							// The kick-off hour is applied relative to the 3pm base, hence the
							// -15.
							f.Time = d1Time.AddDays(changeFixtureDayInfo.Offset).AddHours(changeFixtureDayInfo.KickOffHour - 15);
							switch (changeFixtureDayInfo.Offset)
							{
								case 0:
									saturdayFixtures++;
									break;
								case 1:
									sundayFixtures++;
									break;
								case 2:
									mondayFixtures++;
									break;
								default: break;
							}
						}
						// Make sure team #1 and #2 are on their own days
						else if (d1Time.DayOfWeek == DayOfWeek.Saturday)
						{
							// Without country rules, the home marker's club and rival pairs go to
							// Sunday 4pm and the away marker's club to Monday 8pm.
							if (f.clubid[0] == newLeague.ClubID[homeTeamIndex] || f.clubid[1] == newLeague.ClubID[homeTeamIndex] || (Club.AreRivals(f.clubid[0], f.clubid[1]) && d1Time.DayOfWeek == DayOfWeek.Saturday))
							{
								f.Time = d1Time.AddDays(1).AddHours(1);
							}
							else if (f.clubid[0] == newLeague.ClubID[awayTeamFirstIndex] || f.clubid[1] == newLeague.ClubID[awayTeamFirstIndex])
							{
								f.Time = d1Time.AddDays(2).AddHours(5);
							}
						}
					}
					else if (d1Time.DayOfWeek == DayOfWeek.Wednesday)
					{
						// Midweek rounds kick off at 8pm.
						f.Time = f.Time.AddHours(5);
					}

					f.stadiumid = Club.GetStadiumDataID (f.clubid[0]);

					// Nothing is played on 25 December: weekend games move to the other weekend
					// day at that country's kick-off time.
					if (f.Time.Month == 12 && f.Time.Day == 25)
					{
						int currentKickoff = 0;
						int newKickoff = 0;

						// Move all games away from Xmas Day
						if (f.Time.DayOfWeek == DayOfWeek.Saturday)
						{
							// If it's a Saturday, move to Sunday at the same time as normal league fixtures
							currentKickoff = f.Time.Hour;
							newKickoff = Game.instance.g_season.Schedule.getCountryKickOffTime(f.countryid, DayOfWeek.Sunday);

							f.Time = f.Time.AddDays(1).AddHours(newKickoff - currentKickoff);
						}
						// Pull Sunday back to the Saturday
						else if (f.Time.DayOfWeek == DayOfWeek.Sunday)
						{
							currentKickoff = f.Time.Hour;
							newKickoff = Game.instance.g_season.Schedule.getCountryKickOffTime(f.countryid, DayOfWeek.Saturday);
							f.Time = f.Time.AddDays(-1).AddHours(newKickoff - currentKickoff);
						}
						// There shouldn't be Monday fixtures on Xmas Day, but just in case here's some preventative code
						else if (f.Time.DayOfWeek == DayOfWeek.Monday)
						{
							currentKickoff = f.Time.Hour;
							newKickoff = Game.instance.g_season.Schedule.getCountryKickOffTime(f.countryid, DayOfWeek.Saturday);
							f.Time = f.Time.AddDays(-2).AddHours(newKickoff - currentKickoff);
						}
						// Move a Wednesday game to the next day
						else if (f.Time.DayOfWeek == DayOfWeek.Wednesday)
						{
							// A Wednesday game on Christmas Day goes to the next day at the same
							// time.
							f.Time = f.Time.AddDays(1);
						}
					}

					// add the fixture
					Game.instance.g_season.Schedule.AddFixture(f, f.Time, true);
				}

				/* inc */
				if (++awayTeamFirstIndex == numClubs) {
					awayTeamFirstIndex = 0;
				}

				if (++homeTeamIndex == numClubs) {
					homeTeamIndex = 0;
				}

				// Break start is matched by calendar week number under the current culture's week
				// rule.
				int d1JavaWeek = theCalendar.GetWeekOfYear(d1Time, theDateTimeFormatInfo.CalendarWeekRule, theDateTimeFormatInfo.FirstDayOfWeek);

				// The break is applied at most once, and is capped at 8 weeks above.
				if (seasonOneBreak > 0 && isInOneBreak && breakHasHappened == false)
				{
					if (d1JavaWeek == seasonOneBreakStart)
					{
						d1Time = d1Time.AddDays(seasonOneBreak * 7);
						breakHasHappened = true;
					}
				}

				/* does this league have promotion playoffs? */
				if (newLeague.Division > 0)
				{
					/* last fixture was a mid-week game */
					if (playoffFixtures == 1) {
						playoffFixtures = 0;
						d1Time = d1Time.AddDays(3);							
						continue;
					}

					int playoffRounds = 1;

					// Longer calendars get more midweek rounds; e.g. fixtures 41 with no break
					// gives 2, and 47 or more gives 3.
					if (fixtures + seasonOneBreak >= 41 + 6)
					{
						playoffRounds = 3;
					}
					else if(fixtures + seasonOneBreak >= 41 + 0)
					{
						playoffRounds = 2;
					}
					else
					{
						playoffRounds = 1;
					}

					// Midweek rounds only start after the first 1/playoffRounds share of the
					// turns.
					if(turn > (fixtures / playoffRounds))
					{
						DateTime comingWednesday = d1Time;
						while(comingWednesday.DayOfWeek != DayOfWeek.Wednesday)
						{
							comingWednesday = comingWednesday.AddDays(1);
						}
						DateTime firstWednesdayOfMonth = Helpers.GetNthDayOfMonth(1, DayOfWeek.Wednesday, comingWednesday.Month, comingWednesday.Year);
						DateTime fourthWednesdayOfMonth = Helpers.GetNthDayOfMonth(4, DayOfWeek.Wednesday, comingWednesday.Month, comingWednesday.Year);
						// Check if the coming Wednesday is the first (or fourth) Wednesday of the month
						if (firstWednesdayOfMonth.Date == comingWednesday.Date || (fourthWednesdayOfMonth.Date == comingWednesday.Date && Game.instance.g_LeagueData[leagueIndex].Division != 1 && playoffRounds == 3))
						{
							// The last two turns always stay on a weekend.
							if (turn >= fixtures - 2)
							{
								// On the last week of turns, play a Saturday fixture.
								d1Time = d1Time.AddDays(7);
							}
							else
							{
								// Do a mid-week game for the number of teams to be promoted/relegated
								// Find the next wednesday
								while(d1Time.DayOfWeek != DayOfWeek.Wednesday)
								{
									d1Time = d1Time.AddDays(1);
								}
								// Wednesday games are set at 8pm here.
								d1Time = new DateTime(d1Time.Year, d1Time.Month, d1Time.Day, 20, 0, 0);
								playoffFixtures++;
								promotionPlayoffround++;
							}
						}
						else
						{
							d1Time = d1Time.AddDays(7);
						}
					}
					else
					{
						d1Time = d1Time.AddDays(7);
					}
				}
				else
				{
					d1Time = d1Time.AddDays(7);
				}
			}

			// Both play-off sets are dated from the day after the last league turn.
			CreatePromotionPlayoffGames(Game.instance.g_LeagueData[leagueIndex], newLeague, numFixturesInTurn, d1Time);
			CreateRelegationPlayoffGames(Game.instance.g_LeagueData[leagueIndex], newLeague, numFixturesInTurn, d1Time);

			newLeague.LeagueDataID = (short)leagueIndex;
		}

		/// <summary>
		/// Creates two-leg semi-finals only when four clubs enter the play-off; two legs at +3 days
		/// 8pm, two more four days later.
		/// </summary>
		static void CreatePromotionPlayoffGames(LeagueData leagueData, League league, int numfix4turn, DateTime fixdate) {
			/* generate promotion playoff */

			DateTime runningPlayoffFixtureDate = fixdate;
			if (leagueData.NumPlayoffPromoted == 4)
			{
				if (leagueData.LeagueID == (short) LeaguesController.Leagues.FRA2) {
					// This league's play-offs start 35 days later.
					runningPlayoffFixtureDate = runningPlayoffFixtureDate.AddDays (35);
				}

				for (int i = 0; i < (int) leagueData.NumPlayoffPromoted; i++)
				{
					if (i == 2)
					{
						runningPlayoffFixtureDate = runningPlayoffFixtureDate.AddDays(4);
					}
					/* create a try fixture */
					Fixture f = new Fixture();
					f.countryid = league.AssocID;
					f.possession[0] = 0;
					f.possession[1] = 0;
					// dateoffset uses the turn size, not the league turn number.
					f.dateoffset = numfix4turn + 1;
					f.competitiontype = (int)Fixture.CompetitionTypes.PromotionFixture;
					f.competitionid = leagueData.LeagueID;
					f.injury = new List<Injury>();
					f.red = new List<GameEvent>();
					f.yellow = new List<GameEvent>();
					f.sub = new List<Sub>();
					f.assist = new List<Assist>();
					f.goal = new List<Goal>();

					f.Time = runningPlayoffFixtureDate.AddDays(3);

					// The first pair of games get an 8pm kick-off.
					if (i < 2)
					{
						f.Time = f.Time.AddHours(5);
					}

					/* add the fixture */
					Game.instance.g_season.Schedule.AddFixture(f, f.Time, true);
				}
			}
		}

		/// <summary>
		/// Only two-club relegation play-offs are scheduled: a midweek 8pm first leg and a second
		/// leg a week after the last turn.
		/// </summary>
		static void CreateRelegationPlayoffGames(LeagueData leagueData, League league, int numfix4turn, DateTime fixdate) {
			if (leagueData.NumPlayoffRelegated == 2)
			{
				for (int i = 0; i < leagueData.NumPlayoffRelegated; i++)
				{
					/* create a try fixture */
					Fixture f = new Fixture();
					f.countryid = league.AssocID;
					f.possession[0] = 0;
					f.possession[1] = 0;
					f.dateoffset = numfix4turn + 1;
					f.competitiontype = (int)Fixture.CompetitionTypes.RelegationFixture;
					f.competitionid = leagueData.LeagueID;
					f.injury = new List<Injury>();
					f.red = new List<GameEvent>();
					f.yellow = new List<GameEvent>();
					f.sub = new List<Sub>();
					f.assist = new List<Assist>();
					f.goal = new List<Goal>();

					if (i == 0)
					{
						f.Time = fixdate.AddDays(3);
						f.Time = f.Time.AddHours(5);
					} else
					{
						f.Time = fixdate.AddDays(7);
					}

					/* add the fixture */
					Game.instance.g_season.Schedule.AddFixture(f, f.Time, true);
				}
			}
		}

		/* Returns the team with the best Aggregate score */
		public static short GetPromotionPlayoffAggWinner(int leagueID, short[] clubIDs) {

			/* get played fixtures */
			List<Fixture> ff = Game.instance.g_season.Schedule.GetPromotionPlayoffPlayedLegs(leagueID, clubIDs[0]);

			byte aggTeamARes;
			byte aggTeamBRes;
			short promotedClub = 0;

			/* clubA aggregate */
			aggTeamARes = (byte)(ff[0].score[0] + ff[1].score[1]);

			/* clubB aggregate */
			aggTeamBRes = (byte)(ff[0].score[1] + ff[1].score[0]);

			if (aggTeamARes > aggTeamBRes) {
				promotedClub = ff[0].clubid[0];
			} else if (aggTeamARes < aggTeamBRes) {
				promotedClub = ff[0].clubid[1];
			} else if (ff[1].score[1] > ff[0].score[1]) {
				/* more goals away */
				promotedClub = ff[1].clubid[1];
			} else if (ff[1].score[1] < ff[0].score[1]) {
				/* more goals away */
				promotedClub = ff[0].clubid[1];
			} else if (ff[1].pen[0] > ff[1].pen[1]) {
				/* more penalties at home in leg 2 */
				promotedClub = ff[1].clubid[0];
			} else {
				/* more penalties away in leg 2 */
				promotedClub = ff[1].clubid[1];
			}

			return promotedClub;
		}

		/* Returns the team with the worst Aggregate score */
		public static short GetRelegationPlayoffAggLoser(int leagueID, short[] clubIDs) {

			/* get played fixtures */
			List<Fixture> ff = Game.instance.g_season.Schedule.GetRelegationPlayoffPlayedLegs(leagueID, clubIDs[0]);

			byte aggTeamARes;
			byte aggTeamBRes;
			short relegatedClub = 0;

			/* clubA aggregate */
			aggTeamARes = (byte)(ff[0].score[0] + ff[1].score[1]);

			/* clubB aggregate */
			aggTeamBRes = (byte)(ff[0].score[1] + ff[1].score[0]);

			if (aggTeamARes > aggTeamBRes) {
				relegatedClub = ff[0].clubid[1];
			} else if (aggTeamARes < aggTeamBRes) {
				relegatedClub = ff[0].clubid[0];
			} else if (ff[1].score[1] > ff[0].score[1]) {
				/* more goals away - so club A won the tie */
				relegatedClub = ff[0].clubid[1];
			} else if (ff[1].score[1] < ff[0].score[1]) {
				/* more goals away - so club B won the tie */
				relegatedClub = ff[1].clubid[1];
			} else if (ff[1].pen[0] > ff[1].pen[1]) {
				/* more penalties at home in leg 2 */
				relegatedClub = ff[1].clubid[1];
			} else {
				/* more penalties away in leg 2 */
				relegatedClub = ff[1].clubid[0];
			}

			return relegatedClub;
		}

		/// <summary>
		/// Only ITA and ESP spread Saturday games; other codes return NeedDiffDay false.
		/// </summary>
		public static ChangeFixtureDayInfo ChangeFixtureDay(string countryCode, int numSatFix, int numSunFix, int numMonFix)
		{
			var info = new ChangeFixtureDayInfo();
			info.Offset = 0;
			info.NeedDiffDay = false;

			switch (countryCode)
			{
				case "ITA":
					// ITA: the first two games Saturday 5pm, the rest Sunday 3pm.
					if (numSatFix < 2)
					{
						info.Offset = 0;
						info.KickOffHour = 17;
					}
					else
					{
						info.Offset = 1;
						info.KickOffHour = 15;
					}

					info.NeedDiffDay = true;
					break;
				case "ESP":
					// ESP: two Monday 8pm games first, then four Saturday ones alternating 4pm and
					// 8pm, then Sunday alternating noon and 8pm.
					if (numMonFix < 2)
					{
						info.Offset = 2;
						info.KickOffHour = 20;
					}
					else if (numSatFix < 4)
					{
						info.Offset = 0;
						info.KickOffHour = numSatFix % 2 == 0 ? 16 : 20;
					}
					else
					{
						info.Offset = 1;
						info.KickOffHour = numSunFix % 2 == 0 ? 12 : 20;
					}

					info.NeedDiffDay = true;
					break;
				default:
					break;

			}

			return info;
		}

		/// <summary>
		/// Returns 0 when no league matches; ClubIX[0] is the leader only after sorting.
		/// </summary>
		public static short GetCurrentTopClub (int leagueID) {

			short retClub = 0;

			/* get the top club for this league section */
			foreach (League league in Game.instance.g_season.Leagues) {

				/* our league */
				if (league.LeagueDataID == leagueID) {
					retClub = league.ClubID[league.ClubIX[0]];
				}

			}

			return retClub;
		}

		/// <summary>
		/// pos is a 0-based table position, not range-checked.
		/// </summary>
		public static short GetClubAtPos (int leagueID, int pos) {
			
			short retClub = 0;
			
			/* get the club at the position for this league section */
			foreach (League league in Game.instance.g_season.Leagues) {
				
				/* our league */
				if (league.LeagueDataID == leagueID) {
					retClub = league.ClubID[league.ClubIX[pos]];
				}
				
			}
			
			return retClub;
		}

		/// <summary>
		/// Profits sorted high to low; the ordering relies on dictionary insertion order.
		/// </summary>
		public static LeagueFinances GetClubsByProfits (int leagueID) 
		{

			Dictionary<short, double> financesPerClub = new Dictionary<short, double>();

			var clubsInLeague = Game.instance.g_LeagueData[leagueID].ClubIDs;

			foreach (var clubID in clubsInLeague)
			{
				// Add throws if a club id appears twice.
				financesPerClub.Add(clubID, Club.GetSeasonProfits (clubID, false));
			}

			var sorted = financesPerClub.OrderByDescending(kpv => kpv.Value).ToDictionary(kpv => kpv.Key, kpv => kpv.Value);

			return new LeagueFinances {keyValues = sorted};
		}

		public struct ClubValue
		{
			public short ClubID;
			public int Value;
		}

		/// <summary>
		/// Takes association clubs whose current division equals this league's Division - 1, ranked
		/// by the summed player values.
		/// </summary>
		public static List<short> GetClubsByValue (int leagueID) 
		{
			List<ClubValue> tempList = new List<ClubValue>();

			var leagueAssoc = Game.instance.g_LeagueData[leagueID].AssociationID;
			var clubsInLeague = Association.GetClubList(leagueAssoc);
			List<short> clubsInAssoc = new List<short>();

			foreach (var clubID in clubsInLeague)
			{
				if (Club.GetDivision(clubID, Game.instance.CurrentDate) == Game.instance.g_LeagueData[leagueID].Division - 1)
				{
					clubsInAssoc.Add(clubID);
				}
			}

			for (int i = 0; i < clubsInAssoc.Count; i++)
			{
				int clubValue = 0;

				List<int> players = Club.GetPlayers(clubsInAssoc[i]);

				foreach (var pID in players)
				{
					clubValue += (int)Player.GetValue(pID, false, Game.instance.CurrentDate);
				}

				tempList.Add(new ClubValue{ ClubID = clubsInAssoc[i], Value = clubValue});

			}

			tempList.Sort(CustomSort.ClubSortByValue);

			List<short> sortedClubIDsByCash = new List<short>();
			foreach (var pp in tempList)
			{
				sortedClubIDsByCash.Add(pp.ClubID);
			}

			return sortedClubIDsByCash;
		}

		public static short GetAverageClubReputation(int leagueId)
		{
			var leagueInfo = Game.instance.g_LeagueData;

			short avg = 0;
			if (leagueInfo.ContainsKey(leagueId))
			{
				foreach (var clubInLeague in leagueInfo[leagueId].ClubIDs)
				{
					// The short sum can overflow on large leagues; an empty club list divides by
					// zero to NaN.
					avg += Club.GetReputation(clubInLeague);
				}
				return (short)System.Math.Round(avg / (double)leagueInfo[leagueId].ClubIDs.Count);
			}

			return 0;
		}

		public static List<short> GetPromotionPlayoffTeams(int leagueId)
		{
			List<short> playoffTeams = new List<short>();

			var leagueInfo = Game.instance.g_LeagueData;
			List<League> leagues = Game.instance.g_season.Leagues;

			//look up season league that matches player league id
			League leagueFromData = null;
			foreach (var league in leagues)
			{
				if (league.LeagueDataID == leagueInfo[leagueId].LeagueID)
				{
					leagueFromData = league;
					break;
				}
			}

			// Play-off places start at index NumPromoted - 1; leagueFromData is null if no season
			// league matches.
			int startingPos = leagueInfo[leagueId].NumPromoted - 1;

			for (int i = 0; i < leagueInfo[leagueId].NumPlayoffPromoted; i++)
			{
				playoffTeams.Add(leagueFromData.ClubID[leagueFromData.ClubIX[startingPos + i]]);
			}
			
			return playoffTeams;
		}

		public static List<short> GetRelegationPlayoffTeams(int leagueId)
		{
			List<short> playoffTeams = new List<short>();

			var leagueInfo = Game.instance.g_LeagueData;
			List<League> leagues = Game.instance.g_season.Leagues;

			//look up season league that matches player league id
			League leagueFromData = null;
			foreach (var league in leagues)
			{
				if (league.LeagueDataID == leagueInfo[leagueId].LeagueID)
				{
					leagueFromData = league;
					break;
				}
			}

			// E.g. 24 teams with 3 relegated gives starting index 20.
			int startingPos = leagueInfo[leagueId].NumTeams - (leagueInfo[leagueId].NumRelegated + 1); // -1 for 0-23 array

			for (int i = 0; i < leagueInfo[leagueId].NumPlayoffRelegated; i++)
			{
				playoffTeams.Add(leagueFromData.ClubID[leagueFromData.ClubIX[startingPos + i]]);
			}

			return playoffTeams;
		}
	}
}
