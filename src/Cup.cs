using System;
using System.Collections.Generic;

namespace cyberio
{
	/// <summary>
	/// A domestic knockout competition for one season. CompetitionID is the g_CupData slot: 0 the
	/// main cup (drawn on Sundays, played on Saturdays), 1 the second cup (drawn on Thursdays,
	/// played on Tuesday evenings), 2 the shield (last champion against the cup winner), 3 the
	/// super cup. CurrentRound is 1-based and indexes Turn; InCup holds the clubs still in.
	/// </summary>
	[Serializable]
	public class Cup
	{
		public const int MAIN_CUP = 0;
		public const int SECOND_CUP = 1;
		public const int SHIELD = 2;
		public const int SUPER_CUP = 3;

		const int MAIN_CUP_ROUND_GAP_DAYS = 35;
		const int MAIN_CUP_LAST_ROUND_WEEK = 40;
		const int SECOND_CUP_ROUND_GAP_DAYS = 28;

		[Serializable]
		public class CupTurn
		{
			public DateTime Date;

			public CupTurn()
			{
			}

			public CupTurn(DateTime date)
			{
				Date = date;
			}
		}

		public int AssocID;
		public int CompetitionID;
		public string SeasonID;
		public string Name;
		public string LogoFilename;
		public List<short> InCup = new List<short>();
		public List<CupTurn> Turn = new List<CupTurn>();
		public int CurrentRound = 1;
		public bool DrawIsDue;

		/// <summary>
		/// Rounds needed to bring the clubs down to one winner.
		/// </summary>
		static int GetNumRounds(int numClubs)
		{
			if (numClubs < 2)
			{
				return 0;
			}
			return (int)Math.Ceiling(Math.Log(numClubs) / Math.Log(2));
		}

		/// <summary>
		/// The main cup's first round, on the league's match day (the day League.Init plays on),
		/// counted back from a final in the 40th week of the association's current season, five
		/// weeks per round and never before the 3rd week.
		/// </summary>
		public static DateTime GetMainCupFirstRoundDate(int associd, int numRounds)
		{
			DateTime start = GetCurrentSeasonStart(associd);
			int firstWeek = MAIN_CUP_LAST_ROUND_WEEK - (MAIN_CUP_ROUND_GAP_DAYS / 7) * Math.Max(numRounds - 1, 0);
			firstWeek = Math.Max(firstWeek, 3);
			return LeagueDay(start).AddDays(firstWeek * 7).AddHours(15);
		}

		static DateTime GetCurrentSeasonStart(int associd)
		{
			Association association;
			if (Game.instance.g_association.TryGetValue(associd, out association) && association.CurrentSeasonStart != DateTime.MinValue)
			{
				return association.CurrentSeasonStart;
			}
			return Association.GetSeasonStartDate(associd, Association.GetCurrentSeasonID(associd));
		}

		/// <summary>
		/// The weekday League.Init gives the league turns: the day of the season start plus 15
		/// hours.
		/// </summary>
		static DateTime LeagueDay(DateTime seasonStart)
		{
			return seasonStart.AddHours(15).Date;
		}

		public static DateTime GetMainCupNextRoundDate(DateTime previousRound)
		{
			return previousRound.AddDays(MAIN_CUP_ROUND_GAP_DAYS);
		}

		/// <summary>
		/// Builds the association's cup for the season from its g_CupData slot: entrants, round
		/// dates and whether its first draw is due.
		/// </summary>
		public static Cup Create(int associd, int competitionid, CupData cupData, string seasonid, DateTime seasonStart)
		{
			Cup cup = new Cup();
			cup.AssocID = associd;
			cup.CompetitionID = competitionid;
			cup.SeasonID = seasonid;
			cup.Name = cupData.Name;
			cup.LogoFilename = cupData.LogoFilename;

			List<short> clubs = Association.GetClubList(associd);
			int numRounds = GetNumRounds(clubs.Count);
			switch (competitionid)
			{
				case MAIN_CUP:
					cup.InCup.AddRange(clubs);
					if (numRounds > 0)
					{
						DateTime date = GetMainCupFirstRoundDate(associd, numRounds);
						for (int i = 0; i < numRounds; i++)
						{
							cup.Turn.Add(new CupTurn(date));
							date = GetMainCupNextRoundDate(date);
						}
					}
					break;
				case SECOND_CUP:
					cup.InCup.AddRange(clubs);
					DateTime tuesday = LeagueDay(seasonStart).AddDays(10);
					while (tuesday.DayOfWeek != DayOfWeek.Tuesday)
					{
						tuesday = tuesday.AddDays(1);
					}
					tuesday = tuesday.AddHours(20);
					for (int i = 0; i < numRounds; i++)
					{
						cup.Turn.Add(new CupTurn(tuesday.AddDays(i * SECOND_CUP_ROUND_GAP_DAYS)));
					}
					break;
				case SHIELD:
					cup.InCup.AddRange(GetShieldEntrants(associd, seasonid));
					if (cup.InCup.Count == 2)
					{
						cup.Turn.Add(new CupTurn(LeagueDay(seasonStart).AddDays(8).AddHours(16)));
					}
					break;
			}
			cup.DrawIsDue = cup.InCup.Count >= 2 && cup.Turn.Count > 0;
			return cup;
		}

		/// <summary>
		/// Last season's division 1 champion and main cup winner; the runner-up stands in when one
		/// club won both. Empty when last season has no log.
		/// </summary>
		static List<short> GetShieldEntrants(int associd, string seasonid)
		{
			List<short> entrants = new List<short>();
			string previousID = Season.GetPreviousSeasonID(seasonid);
			if (!Season.SeasonLogExists(associd, previousID))
			{
				return entrants;
			}
			SeasonLog log = Season.CreateOrGetSeasonLog(associd, previousID);
			if (log.Leagues.Count == 0 || log.Leagues[0].FinalTable.Length < 2)
			{
				return entrants;
			}
			short[] table = log.Leagues[0].FinalTable;
			entrants.Add(table[0]);
			short cupWinner;
			if (log.CupWinners.TryGetValue(MAIN_CUP, out cupWinner) && cupWinner != 0 && cupWinner != table[0])
			{
				entrants.Add(cupWinner);
			}
			else
			{
				entrants.Add(table[1]);
			}
			return entrants;
		}

		/// <summary>
		/// Draws the cup's due round at random. When the clubs left are not a power of two, only
		/// enough of them play to bring the next round down to one, and the rest go through. The
		/// final is played at the cup's own ground when it has one.
		/// </summary>
		public static void DrawNextRound(int associd, Season season, Cup cup)
		{
			if (cup == null || !cup.DrawIsDue)
			{
				return;
			}
			cup.DrawIsDue = false;
			int numClubs = cup.InCup.Count;
			if (numClubs < 2)
			{
				return;
			}

			DateTime now = Game.instance.CurrentDate;
			int roundIndex = cup.CurrentRound - 1;
			DateTime date;
			if (roundIndex >= 0 && roundIndex < cup.Turn.Count)
			{
				date = cup.Turn[roundIndex].Date;
			}
			else
			{
				date = cup.Turn.Count > 0 ? cup.Turn[cup.Turn.Count - 1].Date : now.Date.AddHours(15);
			}
			while (date <= now)
			{
				date = date.AddDays(7);
			}

			List<short> clubs = new List<short>(cup.InCup);
			Shuffle(clubs);

			int roundSize = 1;
			while (roundSize * 2 <= numClubs)
			{
				roundSize *= 2;
			}
			int numPlaying = roundSize == numClubs ? numClubs : 2 * (numClubs - roundSize);
			bool isFinal = numClubs == 2;
			int cupStadium = isFinal ? GetCupStadium(associd, cup.CompetitionID) : 0;

			for (int i = 0; i + 1 < numPlaying; i += 2)
			{
				Fixture fixture = new Fixture();
				fixture.countryid = associd;
				fixture.competitiontype = (int)Fixture.CompetitionTypes.CupFixture;
				fixture.competitionid = cup.CompetitionID;
				fixture.clubid[0] = clubs[i];
				fixture.clubid[1] = clubs[i + 1];
				fixture.dateoffset = cup.CurrentRound;
				fixture.stadiumid = cupStadium != 0 ? cupStadium : Club.GetStadiumDataID(clubs[i]);
				fixture.Time = date;
				season.Schedule.AddFixture(fixture, date, true);
			}
		}

		/// <summary>
		/// Knocks the loser out. Level after penalties, the home club goes through. Once the
		/// round has no unplayed tie left, the next draw falls due, or the winner is logged.
		/// </summary>
		public static void PostFixture(Fixture fixture, DateTime fixturetime, bool replay)
		{
			Cup cup = Game.instance.g_season.GetCup(fixture.countryid, fixture.competitionid);
			if (cup == null)
			{
				return;
			}

			int home = fixture.score[0] + Math.Max((int)fixture.pen[0], 0);
			int away = fixture.score[1] + Math.Max((int)fixture.pen[1], 0);
			short loser = away > home ? fixture.clubid[0] : fixture.clubid[1];
			cup.InCup.Remove(loser);

			foreach (FixtureSet set in Game.instance.g_season.Schedule.schedule)
			{
				foreach (Fixture other in set.Fixtures)
				{
					if (other.competitiontype == fixture.competitiontype && other.competitionid == cup.CompetitionID && other.countryid == cup.AssocID && other.possession[0] == 0)
					{
						return;
					}
				}
			}

			if (cup.InCup.Count <= 1)
			{
				if (cup.InCup.Count == 1 && !string.IsNullOrEmpty(cup.SeasonID))
				{
					Season.CreateOrGetSeasonLog(cup.AssocID, cup.SeasonID).CupWinners[cup.CompetitionID] = cup.InCup[0];
					Game.instance.RecordTrophy(cup.Name, cup.InCup[0], Association.GetSeasonStartDate(cup.AssocID, cup.SeasonID).Year);
				}
				return;
			}
			if (!cup.DrawIsDue)
			{
				cup.CurrentRound++;
				cup.DrawIsDue = true;
			}
		}

		static int GetCupStadium(int associd, int competitionid)
		{
			string code = CountryData.GetCode(associd);
			CupData[] cupData;
			if (code == null || !Game.instance.g_CupData.TryGetValue(code, out cupData))
			{
				return 0;
			}
			if (competitionid < 0 || competitionid >= cupData.Length || cupData[competitionid] == null || cupData[competitionid].stadiumID == null || cupData[competitionid].stadiumID.Count == 0)
			{
				return 0;
			}
			return cupData[competitionid].stadiumID[0];
		}

		static void Shuffle(List<short> clubs)
		{
			for (int i = clubs.Count - 1; i > 0; i--)
			{
				int j = (int)(Game.instance.Random.GetRand(0d, 1d) * (i + 1));
				if (j > i)
				{
					j = i;
				}
				short temp = clubs[i];
				clubs[i] = clubs[j];
				clubs[j] = temp;
			}
		}
	}
}
