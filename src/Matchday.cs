using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace cyberio
{
	/// <summary>
	/// Match days in the game clock. At a fixture hour every due fixture of other clubs is played
	/// through the quick result engine and posted, and league tables and season ends follow. The
	/// managed club's own fixture stops the clock for the match flow (g_matchday_flowpos, one of
	/// the FLOWPOS_ values): the fixture is due (the manager screen), its preview, then either
	/// the match scene ("Match", which hands back through Game.ResumeGameAfterMatch) or, for a
	/// quick play, the result at once; the match report last. Time stays locked
	/// (Game.timeLocked) from the fixture being due until the report is left, so each continue
	/// in between is one step of the flow.
	/// </summary>
	public static class Matchday
	{
		public const int FLOWPOS_NONE = 0;
		public const int FLOWPOS_MATCH_DUE = 1;
		public const int FLOWPOS_PREVIEW = 2;
		public const int FLOWPOS_REPORT = 3;
		public const int FLOWPOS_MATCH_SCENE = 12;
		// Left at once: Game.Continue goes back to the manager screen and to FLOWPOS_NONE.
		public const int FLOWPOS_FINISHED = 13;

		const string MATCH_SCENE = "Match";
		// Prefs set once the rating or the Facebook connection has been asked for.
		const string RATE_ASKED = "RATE_ASKED_STATUS";
		const string FACEBOOK_ASKED = "FACEBOOK_ASKED_STATUS";

		/// <summary>
		/// Plays the due fixtures of other clubs. Returns true when the managed club's fixture is
		/// due, after making it g_matchday_nextfix; while its match flow runs, takes the flow a
		/// step on and returns true.
		/// </summary>
		public static bool Process()
		{
			Game game = Game.instance;
			if (game.g_season == null || game.g_season.Schedule == null)
			{
				return false;
			}
			if (game.g_matchday_flowpos != FLOWPOS_NONE)
			{
				return ProcessManagedFixture();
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
			game.g_matchday_nextfix = managedFixture;
			game.g_fixtureTime = managedTime;
			game.timeLocked = true;
			return true;
		}

		// One step of the managed club's match flow; Game.Continue moves FLOWPOS_NONE on to
		// FLOWPOS_MATCH_DUE and FLOWPOS_FINISHED back to FLOWPOS_NONE itself.
		static bool ProcessManagedFixture()
		{
			Game game = Game.instance;
			Fixture fixture = game.g_matchday_nextfix;
			if (fixture == null)
			{
				EndMatchFlow();
				return false;
			}

			switch (game.g_matchday_flowpos)
			{
				case FLOWPOS_MATCH_DUE:
					Game.PreFixture(fixture, game.g_fixtureTime);
					game.SkipMatch = false;
					game.nextScreen = (int)UI.SCREEN.MATCH_PREVIEW;
					game.g_matchday_flowpos = FLOWPOS_PREVIEW;
					return true;

				case FLOWPOS_PREVIEW:
					// Quick Play too goes to the match scene, which plays it in its quick mode.
					game.g_matchday_saveseed = game.Random.GetSeed();
					Game.LoadFixtureToSE(fixture, game.g_fixtureTime, game.g_matchday_saveseed);
					game.ReturningFromMatchday = true;
					game.g_matchday_flowpos = FLOWPOS_MATCH_SCENE;
					SceneManager.LoadScene(MATCH_SCENE);
					return true;

				case FLOWPOS_MATCH_SCENE:
					// Continue is only on the menu scene's screens, so the match scene is not
					// running: it did not load, or it came back without handing over
					// (ProcessAfterMatchDay). The match ends here, played by the quick result
					// engine if the match scene did not play it.
					if (fixture.possession[0] == 0)
					{
						EngineQuick.PlayFixture(fixture);
					}
					game.ReturningFromMatchday = false;
					FinishManagedFixture();
					game.nextScreen = (int)UI.SCREEN.MATCH_REPORT;
					return true;

				case FLOWPOS_REPORT:
					EndMatchFlow();
					game.g_matchday_flowpos = FLOWPOS_FINISHED;
					// The match day is over: this continue saves the career.
					Game.SaveNextContinue = true;
					return true;

				default:
					EndMatchFlow();
					return false;
			}
		}

		/// <summary>
		/// On the day of a managed match the fixture becomes g_matchday_nextfix, for the preview
		/// to show. Never stops the clock itself.
		/// </summary>
		public static bool BuildUpProcess()
		{
			Game game = Game.instance;
			if (game.g_matchday_flowpos != FLOWPOS_NONE)
			{
				return false;
			}
			Fixture fixture = Game.ClubHasUnplayedMatchToday(Game.GetCurrentUserClubID());
			if (fixture != null)
			{
				game.g_matchday_nextfix = fixture;
				game.g_fixtureTime = fixture.Time;
			}
			return false;
		}

		/// <summary>
		/// Back from the match scene: the managed fixture, as the match left it, is posted and the
		/// match report comes up; its continue ends the match flow.
		/// </summary>
		public static void ProcessAfterMatchDay()
		{
			Game game = Game.instance;
			if (game.g_matchday_flowpos != FLOWPOS_MATCH_SCENE || game.g_matchday_nextfix == null)
			{
				return;
			}
			FinishManagedFixture();
			UI.GetInstance().ChangeScreen((int)UI.SCREEN.MATCH_REPORT, null);
		}

		// The managed fixture has been played: posted, its league table brought up to date, and
		// the flow waits on the report.
		static void FinishManagedFixture()
		{
			Game game = Game.instance;
			Fixture fixture = game.g_matchday_nextfix;
			Game.PostFixture(fixture, game.g_fixtureTime);
			if (fixture.competitiontype == (int)Fixture.CompetitionTypes.LeagueFixture)
			{
				UpdateLeagueTable(fixture);
			}
			// A win earns the manager points, shown with the offer to double them.
			int side = fixture.clubid[0] == Game.GetCurrentUserClubID() ? 0 : 1;
			if (fixture.score[side] > fixture.score[1 - side])
			{
				game.AddManagerPoints(Constants.CONST_MANAGER_REWARD_WIN_MATCH, true);
				AskForRatingOrFacebook(game);
			}
			game.g_matchday_flowpos = FLOWPOS_REPORT;
		}

		// After a managed win the next Continue asks once to rate the app, unless the user already
		// rated; a later win asks once to connect Facebook, unless connected. One a Continue: a
		// second pop-up cannot open while the first is opening.
		static void AskForRatingOrFacebook(Game game)
		{
			bool connected = PlayerPrefs.HasKey("preffacebookid") && PlayerPrefs.GetString("preffacebookid").ToLower() != "0";
			if (PlayerPrefs.GetInt("RATE_DONT_SHOW_STATUS") == 0 && PlayerPrefs.GetInt(RATE_ASKED) == 0)
			{
				PlayerPrefs.SetInt(RATE_ASKED, 1);
				game.showRateAppModalOnContinue = true;
			}
			else if (!connected && !game.showRateAppModalOnContinue && PlayerPrefs.GetInt(FACEBOOK_ASKED) == 0)
			{
				PlayerPrefs.SetInt(FACEBOOK_ASKED, 1);
				game.showFacebookModalOnContinue = true;
			}
		}

		// The clock runs again; a pre-match boost was for this match only.
		static void EndMatchFlow()
		{
			Game game = Game.instance;
			game.timeLocked = false;
			game.matchdayBoost = null;
			game.SkipMatch = false;
			game.g_matchday_flowpos = FLOWPOS_NONE;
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

		// Adds a played league fixture to its table and re-sorts it.
		static void UpdateLeagueTable(Fixture fixture)
		{
			League league = Helpers.GetLeagueFromSeason(fixture.competitionid);
			if (league == null)
			{
				return;
			}
			Helpers.AddFixtureToTable(league, fixture);
			League.SortLeagueTables(league);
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
