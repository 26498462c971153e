using System;
using System.Collections.Generic;

namespace cyberio
{
	/// <summary>
	/// The season calendar: fixture sets in date order, with the look-ups the game flow needs.
	/// </summary>
	[Serializable]
	public class Schedule
	{
		public FixtureSetList schedule = new FixtureSetList();

		/// <summary>
		/// Adds the fixture to the set for its kick-off time, creating the set if needed. With
		/// keepSorted a new set goes in date order; otherwise it is appended.
		/// </summary>
		public void AddFixture(Fixture fixture, DateTime time, bool keepSorted)
		{
			fixture.Time = time;
			int insertAt = schedule.Count;
			for (int i = 0; i < schedule.Count; i++)
			{
				if (schedule[i].Date == time)
				{
					schedule[i].Fixtures.Add(fixture);
					return;
				}
				if (keepSorted && schedule[i].Date > time)
				{
					insertAt = i;
					break;
				}
			}
			FixtureSet set = new FixtureSet(time);
			set.Fixtures.Add(fixture);
			schedule.Insert(insertAt, set);
		}

		/// <summary>
		/// Removes the fixtures that match, dropping sets left empty, and returns them.
		/// </summary>
		public List<Fixture> RemoveFixtures(Predicate<Fixture> match)
		{
			List<Fixture> removed = new List<Fixture>();
			for (int i = schedule.Count - 1; i >= 0; i--)
			{
				List<Fixture> fixtures = schedule[i].Fixtures;
				for (int j = fixtures.Count - 1; j >= 0; j--)
				{
					if (match(fixtures[j]))
					{
						removed.Insert(0, fixtures[j]);
						fixtures.RemoveAt(j);
					}
				}
				if (fixtures.Count == 0)
				{
					schedule.RemoveAt(i);
				}
			}
			return removed;
		}

		/// <summary>
		/// Kick-off hour of the country's top division on that weekday, from its league game
		/// times (weekday number, time of day); the usual hours when none is listed.
		/// </summary>
		public int getCountryKickOffTime(int countryid, DayOfWeek day)
		{
			LeagueData topDivision = Association.GetTopDivision(countryid);
			if (topDivision != null && topDivision.GameTimes != null)
			{
				foreach (KeyValuePair<int, DateTime> gameTime in topDivision.GameTimes)
				{
					if (gameTime.Key == (int)day)
					{
						return gameTime.Value.Hour;
					}
				}
			}
			switch (day)
			{
				case DayOfWeek.Saturday:
					return 15;
				case DayOfWeek.Sunday:
					return 16;
				default:
					return 20;
			}
		}

		/// <summary>
		/// Date of the last domestic fixture of the association; DateTime.MinValue if none.
		/// </summary>
		public DateTime GetLastMatchDateForCountry(int associd)
		{
			for (int i = schedule.Count - 1; i >= 0; i--)
			{
				foreach (Fixture fixture in schedule[i].Fixtures)
				{
					if (fixture.countryid == associd && fixture.competitiontype != (int)Fixture.CompetitionTypes.ContinentalFixture)
					{
						return schedule[i].Date;
					}
				}
			}
			return DateTime.MinValue;
		}

		/// <summary>
		/// The fixture sets dated from start to end, both included, the end's whole day.
		/// </summary>
		public List<FixtureSet> GetNumFixturesInDateRange(DateTime start, DateTime end)
		{
			List<FixtureSet> sets = new List<FixtureSet>();
			foreach (FixtureSet set in schedule)
			{
				if (set.Date >= start && set.Date.Date <= end.Date)
				{
					sets.Add(set);
				}
			}
			return sets;
		}

		/// <summary>
		/// The club's played legs of the league's promotion play-off, oldest first.
		/// </summary>
		public List<Fixture> GetPromotionPlayoffPlayedLegs(int leagueID, short clubID)
		{
			return GetPlayoffFixtures((int)Fixture.CompetitionTypes.PromotionFixture, leagueID, clubID, true);
		}

		public List<Fixture> GetRelegationPlayoffPlayedLegs(int leagueID, short clubID)
		{
			return GetPlayoffFixtures((int)Fixture.CompetitionTypes.RelegationFixture, leagueID, clubID, true);
		}

		/// <summary>
		/// The league's promotion play-off fixtures not yet played, in date order.
		/// </summary>
		public List<Fixture> GetAllPromotionPlayoffUnplayedFixtures(int leagueID)
		{
			return GetPlayoffFixtures((int)Fixture.CompetitionTypes.PromotionFixture, leagueID, 0, false);
		}

		public List<Fixture> GetRelegationPlayoffUnplayedFixtures(int leagueID)
		{
			return GetPlayoffFixtures((int)Fixture.CompetitionTypes.RelegationFixture, leagueID, 0, false);
		}

		List<Fixture> GetPlayoffFixtures(int competitionType, int leagueID, short clubID, bool played)
		{
			List<Fixture> fixtures = new List<Fixture>();
			foreach (FixtureSet set in schedule)
			{
				foreach (Fixture fixture in set.Fixtures)
				{
					if (fixture.competitiontype != competitionType || fixture.competitionid != leagueID)
					{
						continue;
					}
					if ((fixture.possession[0] != 0) != played)
					{
						continue;
					}
					if (clubID != 0 && !Fixture.IsFixtureForClub(fixture, clubID))
					{
						continue;
					}
					fixtures.Add(fixture);
				}
			}
			return fixtures;
		}
	}
}
