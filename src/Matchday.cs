using System;
using System.Collections.Generic;

namespace cyberio
{
	/// <summary>
	/// Match days in the game clock. At a fixture hour every due fixture of other clubs is played
	/// through the quick result engine and posted, and league tables and season ends follow. The
	/// managed club's own fixture stops the clock for the match flow (g_matchday_flowpos).
	/// </summary>
	public static class Matchday
	{
		/// <summary>
		/// Plays the due fixtures of other clubs. Returns true when the managed club's fixture is
		/// due, after making it g_matchday_nextfix.
		/// </summary>
		public static bool Process()
		{
			Game game = Game.instance;
			if (game.g_season == null || game.g_season.Schedule == null)
			{
				return false;
			}
			DateTime now = game.CurrentDate;
			short managedClubID = Game.GetCurrentUserClubID();
			Fixture managedFixture = null;
			DateTime managedTime = DateTime.MinValue;
			List<int> associations = new List<int>();

			FixtureSet[] sets = game.g_season.Schedule.schedule.ToArray();
			foreach (FixtureSet set in sets)
			{
				if (set.Date > now)
				{
					break;
				}
				Fixture[] fixtures = set.Fixtures.ToArray();
				foreach (Fixture fixture in fixtures)
				{
					if (fixture.possession[0] != 0 || fixture.clubid[0] == 0 || fixture.clubid[1] == 0)
					{
						continue;
					}
					if (Fixture.IsFixtureForClub(fixture, managedClubID))
					{
						if (managedFixture == null)
						{
							managedFixture = fixture;
							managedTime = set.Date;
						}
						continue;
					}
					PlayAndPost(fixture, set.Date);
					if (!associations.Contains(fixture.countryid))
					{
						associations.Add(fixture.countryid);
					}
				}
			}
			foreach (int associd in game.ChosenCountries)
			{
				if (!associations.Contains(associd))
				{
					associations.Add(associd);
				}
			}
			CheckForEndOfSeasons(associations);

			if (managedFixture == null)
			{
				return false;
			}
			if (game.g_matchday_flowpos != 0)
			{
				throw new NotImplementedException("Matchday.Process: managed fixture at flow position " + game.g_matchday_flowpos);
			}
			game.g_matchday_nextfix = managedFixture;
			game.g_fixtureTime = managedTime;
			return true;
		}

		/// <summary>
		/// On the day of a managed match the fixture becomes g_matchday_nextfix, for the preview
		/// to show. Never stops the clock itself.
		/// </summary>
		public static bool BuildUpProcess()
		{
			Game game = Game.instance;
			Fixture fixture = Game.ClubHasUnplayedMatchToday(Game.GetCurrentUserClubID());
			if (fixture != null)
			{
				game.g_matchday_nextfix = fixture;
				game.g_fixtureTime = fixture.Time;
			}
			return false;
		}

		public static void ProcessAfterMatchDay()
		{
			throw new NotImplementedException();
		}

		static void PlayAndPost(Fixture fixture, DateTime fixturetime)
		{
			Game.PreFixture(fixture, fixturetime);
			EngineQuick.PlayFixture(fixture);
			Game.PostFixture(fixture, fixturetime);
			if (fixture.competitiontype == (int)Fixture.CompetitionTypes.LeagueFixture)
			{
				UpdateLeagueTable(fixture);
			}
		}

		/// <summary>
		/// Adds a played league fixture to its table and re-sorts it. Form keeps the last five
		/// results, newest last.
		/// </summary>
		static void UpdateLeagueTable(Fixture fixture)
		{
			foreach (League league in Game.instance.g_season.Leagues)
			{
				if (league.LeagueDataID != fixture.competitionid)
				{
					continue;
				}
				for (int side = 0; side < 2; side++)
				{
					int slot = Array.IndexOf(league.ClubID, fixture.clubid[side], 0, league.NumClubs);
					if (slot < 0)
					{
						continue;
					}
					int scored = fixture.score[side];
					int conceded = fixture.score[1 - side];
					league.GamesPld[slot]++;
					league.GoalsFor[slot] += (short)scored;
					league.GoalsAgainst[slot] += (short)conceded;
					string result = "D";
					if (scored > conceded)
					{
						league.GamesWon[slot]++;
						result = "W";
					}
					else if (scored == conceded)
					{
						league.GamesDrawn[slot]++;
					}
					else
					{
						result = "L";
					}
					string form = (league.Form[slot] ?? string.Empty) + result;
					league.Form[slot] = form.Length > 5 ? form.Substring(form.Length - 5) : form;
				}
				League.SortLeagueTables(league);
				return;
			}
		}

		/// <summary>
		/// An association whose league fixtures are all played, and which is not yet between
		/// seasons, has its league season closed.
		/// </summary>
		static void CheckForEndOfSeasons(List<int> associations)
		{
			Season season = Game.instance.g_season;
			foreach (int associd in associations)
			{
				if (season.CountriesBetweenSeasons.Contains(associd))
				{
					continue;
				}
				bool anyLeagueFixture = false;
				bool unplayed = false;
				foreach (FixtureSet set in season.Schedule.schedule)
				{
					foreach (Fixture fixture in set.Fixtures)
					{
						if (fixture.countryid != associd || fixture.competitiontype != (int)Fixture.CompetitionTypes.LeagueFixture)
						{
							continue;
						}
						anyLeagueFixture = true;
						if (fixture.possession[0] == 0)
						{
							unplayed = true;
							break;
						}
					}
					if (unplayed)
					{
						break;
					}
				}
				if (anyLeagueFixture && !unplayed)
				{
					Season.ProcessEndOfSeason(associd);
				}
			}
		}
	}
}
