using System;
using System.Collections.Generic;
using System.Linq;

namespace cyberio
{
	/// <summary>
	/// A continental competition: a group stage (each group a double round robin on Tuesday
	/// evenings a fortnight apart from startmonth), then knockout rounds of two legs between the
	/// group winners and runners-up, and a one-off final at one of its final stadiums.
	/// </summary>
	public class ContinentalComp
	{
		public int competitionid;
		public string name;
		public string LogoFilename;
		public int numclubs;
		public int numgroups;
		public int startmonth = 9;
		public List<int> continents = new List<int>();
		public List<ContinentalCompAssocInfo> associations = new List<ContinentalCompAssocInfo>();
		// This season's entrants; before the first season, the data file's default entrants.
		public List<short> clubs = new List<short>();
		public List<short> playoffAutoQualifyClubs = new List<short>();
		public Cup qualifiers = new Cup();
		public List<int> stadiums = new List<int>();
		public ContinentalCompStatus Status = ContinentalCompStatus.NotInitialised;
		/// <summary>
		/// The clubs drawn into one group.
		/// </summary>
		public class Group : List<short>
		{
			public int numclubs { get { return Count; } }
		}

		public string SeasonID = string.Empty;
		public int CurrentCupTurnID;
		// Player id to the matches of a ban still to serve in this competition.
		public Dictionary<int, int> matchban = new Dictionary<int, int>();
		public List<Group> groups = new List<Group>();
		public DateTime GroupStageEnd = DateTime.MinValue;
		// The clubs of the current knockout round, paired in order (0 v 1, 2 v 3, ...), and the
		// day the round's first games are played.
		public List<short> cupClubs = new List<short>();
		public DateTime CurrentRoundStart = DateTime.MinValue;

		const int KICK_OFF_HOUR = 20;
		const int FIRST_GROUP_DAY = 10;
		const int DAYS_BETWEEN_GROUP_GAMES = 14;
		const int DAYS_BEFORE_KNOCKOUT_ROUND = 21;
		const int DAYS_BEFORE_PLAYOFF_ROUND = 7;
		// CurrentCupTurnID while the play-off round before the group stage is played.
		const int PLAYOFF_TURN = -1;

		/// <summary>
		/// Name pack cup record: field 1 the name, field 2 the logo file.
		/// </summary>
		public void LoadNamePack(string[] data)
		{
			if (data.Length > 1)
			{
				name = data[1];
			}
			if (data.Length > 2)
			{
				LogoFilename = data[2];
			}
		}

		/// <summary>
		/// Sets the competition up for the season: picks the entrants, draws the groups and
		/// schedules the group games. A season already set up is left alone. For a season that has
		/// not started yet, a finished competition is marked not initialised, and the set-up follows
		/// (Continue, hour 20) once that season is the current one.
		/// </summary>
		public void Init(string seasonid)
		{
			if (SeasonID == seasonid)
			{
				return;
			}
			if (Game.instance.g_season.SeasonID != seasonid)
			{
				if (Status == ContinentalCompStatus.Complete)
				{
					Status = ContinentalCompStatus.NotInitialised;
				}
				return;
			}
			StartSeason(seasonid);
			SetUpGroupStage(seasonid);
		}

		/// <summary>
		/// The season's entrants: the data file's default entrants in the first season (those of
		/// the played countries), then the clubs PickEntrants finds.
		/// </summary>
		void StartSeason(string seasonid)
		{
			bool firstSeason = SeasonID == string.Empty;
			SeasonID = seasonid;
			matchban.Clear();
			groups.Clear();
			cupClubs.Clear();
			CurrentCupTurnID = 0;
			if (!firstSeason || clubs.Count == 0)
			{
				PickEntrants();
			}
			else if (Game.instance.ChosenCountries.Count > 0)
			{
				clubs.RemoveAll(c => !Game.instance.ChosenCountries.Contains(Club.GetAssociationID(c)));
			}
		}

		/// <summary>
		/// Draws the entrants into the groups and schedules the group games; too few entrants end
		/// the competition for the season.
		/// </summary>
		void SetUpGroupStage(string seasonid)
		{
			int numGroups = Math.Max(numgroups, 1);
			if (clubs.Count < numGroups * 2)
			{
				Status = ContinentalCompStatus.Complete;
				return;
			}
			DrawGroups(numGroups);
			ScheduleGroupGames(seasonid);
			Status = ContinentalCompStatus.GroupStage;
		}

		/// <summary>
		/// For each association, its minteams clubs placed highest in its top league (by rating
		/// before any game is played).
		/// </summary>
		void PickEntrants()
		{
			clubs.Clear();
			foreach (ContinentalCompAssocInfo assocInfo in associations)
			{
				if (!Game.instance.ChosenCountries.Contains(assocInfo.associd))
				{
					continue;
				}
				List<short> candidates = new List<short>();
				foreach (League league in Game.instance.g_season.Leagues)
				{
					if (league.AssocID == assocInfo.associd && league.Division == 1)
					{
						bool played = false;
						for (int i = 0; i < league.NumClubs; i++)
						{
							played = played || league.GamesPld[i] > 0;
						}
						for (int pos = 0; pos < league.NumClubs; pos++)
						{
							candidates.Add(league.ClubID[league.ClubIX[pos]]);
						}
						if (!played)
						{
							candidates = candidates.OrderByDescending(c => Club.GetAverageRatingPrecise(c)).ToList();
						}
					}
				}
				clubs.AddRange(candidates.Take(assocInfo.minteams));
			}
			if (numclubs > 0 && clubs.Count > numclubs)
			{
				clubs.RemoveRange(numclubs, clubs.Count - numclubs);
			}
		}

		/// <summary>
		/// Deals the shuffled entrants into the groups, keeping clubs of one association apart
		/// where the numbers allow.
		/// </summary>
		void DrawGroups(int numGroups)
		{
			List<short> pot = new List<short>(clubs);
			for (int i = pot.Count - 1; i > 0; i--)
			{
				int j = Game.instance.Random.GetRand() % (i + 1);
				short temp = pot[i];
				pot[i] = pot[j];
				pot[j] = temp;
			}
			pot = pot.OrderBy(c => Club.GetAssociationID(c)).ToList();
			for (int g = 0; g < numGroups; g++)
			{
				groups.Add(new Group());
			}
			for (int i = 0; i < pot.Count; i++)
			{
				groups[i % numGroups].Add(pot[i]);
			}
		}

		static DateTime NextDay(DateTime date, DayOfWeek day)
		{
			while (date.DayOfWeek != day)
			{
				date = date.AddDays(1);
			}
			return date;
		}

		void ScheduleGroupGames(string seasonid)
		{
			int seasonYear = int.Parse(seasonid.Substring(seasonid.Length - 4));
			int year = startmonth >= 7 ? seasonYear : seasonYear + 1;
			DateTime first = NextDay(new DateTime(year, startmonth, FIRST_GROUP_DAY), DayOfWeek.Tuesday);
			DateTime earliest = NextDay(Game.instance.CurrentDate.Date.AddDays(DAYS_BETWEEN_GROUP_GAMES), DayOfWeek.Tuesday);
			if (first < earliest)
			{
				first = earliest;
			}
			GroupStageEnd = first;
			foreach (List<short> group in groups)
			{
				List<short> slots = new List<short>(group);
				// A bye slot (0) evens out an odd group.
				if (slots.Count % 2 != 0)
				{
					slots.Add(0);
				}
				int n = slots.Count;
				int turns = n - 1;
				for (int leg = 0; leg < 2; leg++)
				{
					for (int turn = 0; turn < turns; turn++)
					{
						DateTime date = first.AddDays(DAYS_BETWEEN_GROUP_GAMES * (leg * turns + turn)).AddHours(KICK_OFF_HOUR);
						if (date > GroupStageEnd)
						{
							GroupStageEnd = date;
						}
						// Circle method: slot 0 stays, the others rotate one place per turn.
						for (int k = 0; k < n / 2; k++)
						{
							int a = k == 0 ? 0 : (turn + k - 1) % (n - 1) + 1;
							int b = (turn + n - 2 - k) % (n - 1) + 1;
							short home = slots[a];
							short away = slots[b];
							if ((turn + k) % 2 == 1)
							{
								home = slots[b];
								away = slots[a];
							}
							if (leg == 1)
							{
								short temp = home;
								home = away;
								away = temp;
							}
							if (home != 0 && away != 0)
							{
								AddFixture(home, away, date, Club.GetStadiumDataID(home), leg * turns + turn + 1);
							}
						}
					}
				}
			}
		}

		void AddFixture(short home, short away, DateTime date, short stadiumID, int round)
		{
			Fixture f = new Fixture();
			f.countryid = Club.GetAssociationID(home);
			f.dateoffset = round;
			f.competitiontype = Constants.COMPETITION_TYPE_CONTINENTAL;
			f.competitionid = competitionid;
			f.clubid[0] = home;
			f.clubid[1] = away;
			f.Time = date;
			f.stadiumid = stadiumID;
			Game.instance.g_season.Schedule.AddFixture(f, f.Time, true);
		}

		/// <summary>
		/// This competition's fixtures in the current season's schedule dated from start to end.
		/// </summary>
		List<Fixture> GetFixtures(DateTime start, DateTime end)
		{
			List<Fixture> result = new List<Fixture>();
			FixtureSetList schedule = Game.instance.g_season.Schedule.schedule;
			for (int i = 0, n = schedule.Count(); i < n; i++)
			{
				if (schedule[i].Date < start || schedule[i].Date > end)
				{
					continue;
				}
				for (int j = 0; j < schedule[i].Fixtures.Count; j++)
				{
					Fixture f = schedule[i].Fixtures[j];
					if (f.competitiontype == Constants.COMPETITION_TYPE_CONTINENTAL && f.competitionid == competitionid)
					{
						result.Add(f);
					}
				}
			}
			return result;
		}

		static bool AllPlayed(List<Fixture> fixtures)
		{
			foreach (Fixture f in fixtures)
			{
				if (f.possession[0] == 0)
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// After a game of a continental competition: marks the group stage or the knockout round
		/// finished once all its games are played.
		/// </summary>
		public static void PostFixture(Fixture fixture, DateTime fixturetime)
		{
			ContinentalComp comp;
			if (!Game.instance.g_continentalCompetitions.TryGetValue(fixture.competitionid, out comp))
			{
				return;
			}
			if (comp.Status == ContinentalCompStatus.GroupStage)
			{
				if (AllPlayed(comp.GetFixtures(DateTime.MinValue, comp.GroupStageEnd)))
				{
					comp.Status = ContinentalCompStatus.GroupStageComplete;
				}
			}
			else if (comp.Status == ContinentalCompStatus.CupStage)
			{
				if (AllPlayed(comp.GetFixtures(comp.CurrentRoundStart, DateTime.MaxValue)))
				{
					if (comp.CurrentCupTurnID == PLAYOFF_TURN)
					{
						comp.FinishPlayoffRound();
					}
					else if (comp.cupClubs.Count <= 2)
					{
						comp.Status = ContinentalCompStatus.Complete;
					}
					else
					{
						comp.CurrentCupTurnID++;
						comp.Status = ContinentalCompStatus.AwaitingCupDraw;
					}
				}
			}
		}

		/// <summary>
		/// The group's clubs in table order: points, goal difference, goals scored.
		/// </summary>
		List<short> GetGroupTable(List<short> group, List<Fixture> fixtures)
		{
			Dictionary<short, int> points = new Dictionary<short, int>();
			Dictionary<short, int> goalDifference = new Dictionary<short, int>();
			Dictionary<short, int> goalsFor = new Dictionary<short, int>();
			foreach (short club in group)
			{
				points[club] = 0;
				goalDifference[club] = 0;
				goalsFor[club] = 0;
			}
			foreach (Fixture f in fixtures)
			{
				short home = f.clubid[0];
				short away = f.clubid[1];
				if (!points.ContainsKey(home) || !points.ContainsKey(away) || f.possession[0] == 0)
				{
					continue;
				}
				int homeGoals = f.score[0];
				int awayGoals = f.score[1];
				goalsFor[home] += homeGoals;
				goalsFor[away] += awayGoals;
				goalDifference[home] += homeGoals - awayGoals;
				goalDifference[away] += awayGoals - homeGoals;
				if (homeGoals > awayGoals)
				{
					points[home] += 3;
				}
				else if (homeGoals < awayGoals)
				{
					points[away] += 3;
				}
				else
				{
					points[home]++;
					points[away]++;
				}
			}
			return group.OrderByDescending(c => points[c]).ThenByDescending(c => goalDifference[c]).ThenByDescending(c => goalsFor[c]).ToList();
		}

		/// <summary>
		/// Builds the first knockout round: each group winner meets the runner-up of the next
		/// group (with one group, its top two meet in the final).
		/// </summary>
		public static void DrawCupFromGroups(int compid)
		{
			ContinentalComp comp = Game.instance.g_continentalCompetitions[compid];
			List<Fixture> fixtures = comp.GetFixtures(DateTime.MinValue, comp.GroupStageEnd);
			List<List<short>> tables = new List<List<short>>();
			foreach (List<short> group in comp.groups)
			{
				tables.Add(comp.GetGroupTable(group, fixtures));
			}
			comp.cupClubs.Clear();
			for (int g = 0; g < tables.Count; g++)
			{
				comp.cupClubs.Add(tables[g][0]);
				comp.cupClubs.Add(tables[(g + 1) % tables.Count][1]);
			}
			comp.CurrentCupTurnID = 0;
			comp.ScheduleKnockoutRound();
		}

		/// <summary>
		/// Draws the next knockout round from the winners of the last one.
		/// </summary>
		public static void DrawNextRound(int compid, string seasonid, int turnID)
		{
			ContinentalComp comp = Game.instance.g_continentalCompetitions[compid];
			List<Fixture> fixtures = comp.GetFixtures(comp.CurrentRoundStart, DateTime.MaxValue);
			List<short> winners = new List<short>();
			for (int i = 0; i + 1 < comp.cupClubs.Count; i += 2)
			{
				winners.Add(GetTieWinner(comp.cupClubs[i], comp.cupClubs[i + 1], fixtures));
			}
			for (int i = winners.Count - 1; i > 0; i--)
			{
				int j = Game.instance.Random.GetRand() % (i + 1);
				short temp = winners[i];
				winners[i] = winners[j];
				winners[j] = temp;
			}
			comp.cupClubs = winners;
			comp.CurrentCupTurnID = turnID;
			if (winners.Count < 2)
			{
				comp.Status = ContinentalCompStatus.Complete;
				if (winners.Count == 1)
				{
					Game.instance.RecordTrophy(comp.name, winners[0], int.Parse(seasonid.Substring(seasonid.Length - 4)));
				}
				return;
			}
			comp.ScheduleKnockoutRound();
		}

		/// <summary>
		/// Two legs a week apart for each pair, or the final as one game at a final stadium.
		/// </summary>
		void ScheduleKnockoutRound()
		{
			DateTime date = NextDay(Game.instance.CurrentDate.Date.AddDays(DAYS_BEFORE_KNOCKOUT_ROUND), DayOfWeek.Tuesday).AddHours(KICK_OFF_HOUR);
			CurrentRoundStart = date.Date;
			if (cupClubs.Count == 2)
			{
				short stadiumID = stadiums.Count > 0 ? (short)stadiums[0] : Club.GetStadiumDataID(cupClubs[0]);
				AddFixture(cupClubs[0], cupClubs[1], date, stadiumID, CurrentCupTurnID + 1);
			}
			else
			{
				for (int i = 0; i + 1 < cupClubs.Count; i += 2)
				{
					AddFixture(cupClubs[i], cupClubs[i + 1], date, Club.GetStadiumDataID(cupClubs[i]), CurrentCupTurnID + 1);
					AddFixture(cupClubs[i + 1], cupClubs[i], date.AddDays(7), Club.GetStadiumDataID(cupClubs[i + 1]), CurrentCupTurnID + 1);
				}
			}
			Status = ContinentalCompStatus.CupStage;
		}

		/// <summary>
		/// The winner of a tie: on aggregate, then away goals, then the penalties of the last game,
		/// then the better rated club.
		/// </summary>
		static short GetTieWinner(short clubA, short clubB, List<Fixture> fixtures)
		{
			Fixture first = null;
			Fixture second = null;
			foreach (Fixture f in fixtures)
			{
				if (f.clubid[0] == clubA && f.clubid[1] == clubB)
				{
					first = f;
				}
				else if (f.clubid[0] == clubB && f.clubid[1] == clubA)
				{
					second = f;
				}
			}
			if (first == null)
			{
				return clubA;
			}
			int goalsA = first.score[0];
			int goalsB = first.score[1];
			int awayGoalsA = 0;
			int awayGoalsB = first.score[1];
			Fixture last = first;
			if (second != null)
			{
				goalsA += second.score[1];
				goalsB += second.score[0];
				awayGoalsA = second.score[1];
				last = second;
			}
			if (goalsA != goalsB)
			{
				return goalsA > goalsB ? clubA : clubB;
			}
			if (second != null && awayGoalsA != awayGoalsB)
			{
				return awayGoalsA > awayGoalsB ? clubA : clubB;
			}
			if (last.pen[0] != last.pen[1])
			{
				return last.pen[0] > last.pen[1] ? last.clubid[0] : last.clubid[1];
			}
			return Club.GetAverageRatingPrecise(clubB) > Club.GetAverageRatingPrecise(clubA) ? clubB : clubA;
		}

		/// <summary>
		/// The knockout play-off between the qualifying-round winners and the auto-qualified
		/// clubs (qualifiers.InCup, playoffAutoQualifyClubs), before the group stage: the season's
		/// direct entrants are picked as Init picks them, the ties are two legs a week apart (their
		/// dates join qualifiers.Turn), and once they are played the winners join the entrants and
		/// the groups are drawn (PostFixture).
		/// </summary>
		public void DrawPlayoffRound(string seasonid)
		{
			if (Status != ContinentalCompStatus.AwaitingPlayoffDraw)
			{
				return;
			}
			StartSeason(seasonid);

			List<short> qualified = PlayoffEntrants(qualifiers.InCup);
			List<short> seeded = PlayoffEntrants(playoffAutoQualifyClubs);
			seeded.RemoveAll(c => qualified.Contains(c));
			Shuffle(qualified);
			Shuffle(seeded);

			// A qualifier meets an auto-qualified club, who is at home in the second leg; the
			// clubs left over meet each other, and an odd one out goes through.
			List<short> rest = new List<short>();
			int pairs = Math.Min(qualified.Count, seeded.Count);
			for (int i = 0; i < pairs; i++)
			{
				cupClubs.Add(qualified[i]);
				cupClubs.Add(seeded[i]);
			}
			rest.AddRange(seeded.Skip(pairs));
			rest.AddRange(qualified.Skip(pairs));
			for (int i = 0; i + 1 < rest.Count; i += 2)
			{
				cupClubs.Add(rest[i]);
				cupClubs.Add(rest[i + 1]);
			}
			// The play-off's places come off the bottom of the direct entrants when the
			// competition has a size.
			int places = cupClubs.Count / 2 + rest.Count % 2;
			if (numclubs > 0 && clubs.Count + places > numclubs)
			{
				int keep = Math.Max(numclubs - places, 0);
				clubs.RemoveRange(keep, clubs.Count - keep);
			}
			if (rest.Count % 2 != 0)
			{
				clubs.Add(rest[rest.Count - 1]);
			}

			qualifiers.InCup = new List<short>(cupClubs);
			if (cupClubs.Count == 0)
			{
				SetUpGroupStage(seasonid);
				return;
			}

			DateTime date = NextDay(Game.instance.CurrentDate.Date.AddDays(DAYS_BEFORE_PLAYOFF_ROUND), DayOfWeek.Tuesday).AddHours(KICK_OFF_HOUR);
			CurrentRoundStart = date.Date;
			CurrentCupTurnID = PLAYOFF_TURN;
			for (int i = 0; i + 1 < cupClubs.Count; i += 2)
			{
				AddFixture(cupClubs[i], cupClubs[i + 1], date, Club.GetStadiumDataID(cupClubs[i]), 0);
				AddFixture(cupClubs[i + 1], cupClubs[i], date.AddDays(7), Club.GetStadiumDataID(cupClubs[i + 1]), 0);
			}
			qualifiers.Turn.Add(new Cup.CupTurn(date));
			qualifiers.Turn.Add(new Cup.CupTurn(date.AddDays(7)));
			Status = ContinentalCompStatus.CupStage;
		}

		/// <summary>
		/// Clubs of the played countries that are not already in the group stage.
		/// </summary>
		List<short> PlayoffEntrants(List<short> candidates)
		{
			List<int> countries = Game.instance.ChosenCountries;
			return candidates
				.Where(c => Club.Exists(c) && !clubs.Contains(c) && (countries.Count == 0 || countries.Contains(Club.GetAssociationID(c))))
				.Distinct()
				.ToList();
		}

		static void Shuffle(List<short> list)
		{
			for (int i = list.Count - 1; i > 0; i--)
			{
				int j = Game.instance.Random.GetRand() % (i + 1);
				short temp = list[i];
				list[i] = list[j];
				list[j] = temp;
			}
		}

		/// <summary>
		/// The play-off's tie winners join the group stage, which is then drawn.
		/// </summary>
		void FinishPlayoffRound()
		{
			List<Fixture> fixtures = GetFixtures(CurrentRoundStart, DateTime.MaxValue);
			List<short> winners = new List<short>();
			for (int i = 0; i + 1 < cupClubs.Count; i += 2)
			{
				winners.Add(GetTieWinner(cupClubs[i], cupClubs[i + 1], fixtures));
			}
			qualifiers.InCup = winners;
			clubs.AddRange(winners.Where(c => !clubs.Contains(c)));
			cupClubs.Clear();
			CurrentCupTurnID = 0;
			SetUpGroupStage(SeasonID);
		}
	}
}
