/*
 * Runs the calendar side of the game: it delivers dated messages, moves associations into new
 * seasons, and prepares and records single fixtures. BringSeasonsUpToDate moves each chosen
 * association whose top division starts its season in the current month into its next season. It
 * then recalculates tables and passes the same month to ProcessMonthsRetirementsAndRespawns and
 * ReInitialiseContinentalCompetitions. PreFixture gets one match ready: it loads both teams,
 * counts down match bans and sets attendance under a seed built for that fixture, and puts the
 * previous seed back at the end. SaveFixtureFromSE later copies the match engine's statistics into
 * the same Fixture. Most methods read and write shared state on the Game instance, such as
 * CurrentDate, g_season, the managed club and profile, and the random generator.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Analytics;


namespace cyberio
{
    public partial class Game : MonoBehaviour
    {
        /// <summary>
        /// Posts every scheduled message whose date has been reached, removes them from the queue
        /// and moves g_nextScheduledMessageDate on to the earliest remaining entry, or to
        /// DateTime.MinValue when the queue is empty.
        /// </summary>
        public void sendScheduledMessages()
        {
            // Counts the messages posted in this call so the same number can be removed from the
            // front of the list afterwards.
            int sentCount = 0;
            DateTime currentDate = CurrentDate;
            // g_nextScheduledMessageDate acts as a cheap gate, so the list is only scanned once
            // something is due. When the list is empty the gate is MinValue, which is always less
            // than or equal to the current date, so the scan runs and finds nothing.
            if (g_nextScheduledMessageDate <= currentDate)
            {
                // The loop bound i is the list count taken once at the start, and nothing is added
                // or removed inside the loop.
                for (int i = g_scheduledMessages.Count, j = 0; j < i; j++)
                {
                    // Entry 0 of typeAndParams holds the message type id and the later entries
                    // hold its arguments.
                    if (g_scheduledMessages[j].date <= currentDate)
                    {
                        // Type 17 is posted with exactly two arguments, entries 1 and 2, and any
                        // further entries are ignored.
                        if ((short) g_scheduledMessages[j].typeAndParams[0] == 17)
                        {
                            Messages.Add((short)g_scheduledMessages[j].typeAndParams[0],
                                            new object[]{                          
                                                g_scheduledMessages[j].typeAndParams[1], 
                                                g_scheduledMessages[j].typeAndParams[2],  
                                            });
                        }
                        else
                        {
                            // Every other type passes a slice of the parameters that starts at
                            // index 1, with Count - 1 as the second argument. For example, [5, a,
                            // b] would post type 5 with the arguments after the type id.
                            Messages.Add((short)g_scheduledMessages[j].typeAndParams[0],
                                g_scheduledMessages[j].typeAndParams.Slice(1, g_scheduledMessages[j].typeAndParams.Count - 1).ToArray());
                        }
                        // Only due entries are counted, so when the list is in date order
                        // sentCount equals the length of the due prefix.
                        sentCount++;
                    }
                }
                // Removing the first sentCount entries assumes the list is kept in date order, so that
                // every due message comes before every future one.
                g_scheduledMessages.RemoveRange(0, sentCount);
                // The queue must be read again after removal, because the earliest remaining date
                // decides when the next scan happens.
                if (g_scheduledMessages.Count == 0)
                {
                    g_nextScheduledMessageDate = DateTime.MinValue;
                }
                else
                {
                    // Entry 0 is taken as the next due date, which depends on the same date
                    // ordering as the RemoveRange above.
                    g_nextScheduledMessageDate = g_scheduledMessages[0].date;
                }
            }
        }


        /// <summary>
        /// Builds one progress text for the current user's club from its league position and
        /// division, and posts it as message 21.
        /// </summary>
        public void sendUserProgressMessage()
        {
            short clubID = GetCurrentUserClubID();
            short associationID = Club.GetAssociationID(clubID);
            byte leaguePosition = Club.GetLeaguePosition(clubID);
            byte division = Club.GetDivision(clubID);
            // Continent is found from the association id of the same club, and only the value 1 is
            // tested below.
            int continent = CountryData.GetContinent(Club.GetAssociationID(clubID));
            int leagueDataId = Club.GetLeagueDataId(clubID);
            // The team count comes from the league data entry of the club's league and sets the
            // halfway line used below.
            byte numTeams = g_LeagueData[leagueDataId].NumTeams;
            string messageText = null;
            // numTeams / 2 is integer division. With 20 teams, positions 0 to 9 count as the top
            // half. With 19 teams the limit is 9, so positions 0 to 8 count.
            if (leaguePosition < numTeams / 2)
            {
                // In the top half, division 0 on continent 1 takes priority over the position test
                // below.
                if (division == 0 && continent == 1)
                {
                    messageText = Translation.GetText("string-msg-progress-top-half-top-table-europe");
                }
                else if (leaguePosition <= 5)
                {
                    // The check for position 5 or less is reached only in the top half and only
                    // outside division 0 on continent 1.
                    messageText = Translation.GetText("string-msg-progress-top-5-january-window");
                }
                else
                {
                    // Top-half positions above 5 that are not in division 0 on continent 1 end up
                    // here.
                    messageText = Translation.GetText("string-msg-progress-promotion-place-not-top-league");
                }
            }
            else
            {
                // Every position from numTeams / 2 upwards gets this text.
                messageText = Translation.GetText("string-msg-progress-relegation-zone");
            }
            // The message is posted only when a text was found, so a null from the translation
            // lookup would send nothing.
            if (messageText != null)
            {
                Messages.Add(21, new object[]
                {
                    messageText
                });
            }
        }



        /// <summary>
        /// For each chosen association whose top division starts its season in the current month,
        /// closes the latest season, starts the next one and updates the career and analytics
        /// counters. It then recalculates tables, runs retirements and respawns, and sets up
        /// continental competitions.
        /// </summary>
        public void BringSeasonsUpToDate()
        {
            Helpers.NotFullyPorted();
            DateTime currentDate = CurrentDate;
			// The month is read before the two-hour shift below, so every month comparison in this
			// method uses the unshifted date.
			int currentMonth = currentDate.Month;
            LogConsole("Game::bringSeasonsUpToDate() - current date: " + currentDate + " current month: " + currentMonth);

            // Two hours are taken off before the season lookups. For example, 01:00 on the 1st of
            // a month becomes 23:00 on the last day of the previous month, so the season lookup
            // sees the season that is ending, while currentMonth still holds the new month.
            currentDate = currentDate.AddHours(-2.0);
            LogConsole("Game::bringSeasonsUpToDate() - taken an hour off current date, now: " + currentDate);
            // The associations are gathered first and processed in a second pass, so each rollover
            // works from the full list.
            List<int> assocsToProcess = new List<int>();
            for (int i = ChosenCountries.Count, j = 0; j < i; j++)
            {
                int associd = ChosenCountries[j];
                LeagueData topDivision = Association.GetTopDivision(associd);
                // An association with no top division is logged and skipped, so it never rolls
                // over.
                if (topDivision == null)
                {
                    LogConsole("WARNING: GAME_bringSeasonsUpToDate() - Top division was null for associd: ' + associd + ' - not bringing seasons up to date");
                }
                else
                {
                    // Only the top division's start month is used to choose associations. The end
                    // month is only logged.
                    byte seasonOneStart = topDivision.SeasonOneStart;
                    byte seasonOneEnd = topDivision.SeasonOneEnd;
                    LogConsole("Game::bringSeasonsUpToDate() - season end month: " + seasonOneEnd);


                    // Only an exact month match counts. An association whose start month has
                    // already passed is not caught up here.
                    if (currentMonth == seasonOneStart)
                    {
                        LogConsole("Game::bringSeasonsUpToDate() - found association " + associd + " is due to start a new season this month. Addding to list of assocs to process");
                        assocsToProcess.Add(associd);
                    }
                }
            }
            // If no association matched, the loop below does nothing, but the table, retirement
            // and continental steps after it still run.
            int count = assocsToProcess.Count;
            LogConsole("Game::bringSeasonsUpToDate() - found " + count + " associations that need to be brought up to date");
            // Makes sure the season counters and analytics events below fire once per call,
            // however many associations roll over.
            bool firstRollover = true;
            for (int k = 0; k < count; k++)
            {
                int associd = assocsToProcess[k];
                // The lookup uses the shifted date, and the last id in the returned list is
                // treated as the season that is ending.
                List<string> allSeasonIDsForDate = Association.GetAllSeasonIDsForDate(associd, currentDate);

                // When no season is found, oldseasonid stays empty. The next season id, the start
                // date and Init below are then worked out from that empty id.
                string oldseasonid = string.Empty;
                if (allSeasonIDsForDate.Count > 0)
                {
                    oldseasonid = allSeasonIDsForDate[allSeasonIDsForDate.Count - 1];

                    // The season log is processed only if it already exists. A missing log is
                    // logged and the rollover still goes on.
                    if (Season.SeasonLogExists(associd, oldseasonid))
                    {
                        Season.ProcessSeasonLog(associd, Season.CreateOrGetSeasonLog(associd, oldseasonid));
                    }
                    else
                    {
                        LogConsole("Game::BringSeasonsUpToDate() - no seasonlog existed for season " + oldseasonid + " of assoc " + associd + " - pretty sure this is bad");
                    }
                }
				// The new season id is worked out from the old one before anything is set up for
				// it.
				string newseasonid = Season.GetNextSeasonID(oldseasonid);
				// Adds an empty SeasonHistory for the new season to the managed club's career
				// entry, unless that season is already there, so a repeated rollover does not add
				// a duplicate key.
				if (!instance.ManagedProfile.CareerHistory[instance.ManagedClub[instance.g_currUser].ClubID].seasonHistory.ContainsKey(newseasonid))
				{
					instance.ManagedProfile.CareerHistory[instance.ManagedClub[instance.g_currUser].ClubID].seasonHistory.Add(newseasonid, new SeasonHistory());
				}
				// The start year of the old season is the key into g_TeamOfTheMonth, so the stored
				// team of the month for that year is posted as message 1004 before the new season
				// begins.
				DateTime start = Association.GetSeasonStartDate(associd, oldseasonid);
				int year = start.Year;
                if (g_TeamOfTheMonth.ContainsKey(year))
                {
                    Messages.Add(1004, new object[] { g_TeamOfTheMonth[year] });
                }
                // The new season is set up on the shared g_season object with the start date of
                // the new season id.
                Season.Init(newseasonid, g_season, associd, Association.GetSeasonStartDate(associd, newseasonid), false);
                // Transfer window messages are sent only for the association the user manages.
                if (associd == ManagedCountry)
                {
                    Transfers.SendTransferWindowInfoMessages(associd);
                }

                // NumSeasonsPlayed is a static counter and NumSeasonsPlayedThisSave belongs to
                // this save, so both go up by one per call, not once per association.
                if (firstRollover)
                {
                    Game.NumSeasonsPlayed++;
                    this.NumSeasonsPlayedThisSave++;                    
                    TrackCustomEvent(NumSeasonsPlayedThisSave, NumSeasonsPlayed, "SeasonComplete", null);

                    // Milestone events go out only when the per-save count is exactly 5 or 10, and
                    // each is sent to the three analytics services with the customer id from
                    // player prefs and the current save slot.
                    if (NumSeasonsPlayedThisSave == 5)
                    {
                        var userID = PlayerPrefs.GetString("prefservercid");
                        var eventParams = new Dictionary<string, object>
                                            {
                                                { "custId", userID },
                                                { "SlotNum", Save.currentSlot  }
                                            };
                        // This call takes a string-to-string dictionary, so the slot number is
                        // converted to text here, while the other two calls get the raw value.
                        AppsFlyerPluginWrapper.TrackRichEvent("FifthSeasonComplete", new Dictionary<string, string>
                                            {
                                                { "custId", userID },
                                                { "SlotNum", Save.currentSlot.ToString()  }
                                            });
                        Analytics.CustomEvent("FifthSeasonComplete", eventParams);
                        FacebookManager.CustomEvent("FifthSeasonComplete", eventParams);
                    }
                    else if (NumSeasonsPlayedThisSave == 10)
                    {
                        var userID = PlayerPrefs.GetString("prefservercid");
                        var eventParams = new Dictionary<string, object>
                                            {
                                                { "custId", userID },
                                                { "SlotNum", Save.currentSlot  }
                                            };
                        AppsFlyerPluginWrapper.TrackRichEvent("TenthSeasonComplete", new Dictionary<string, string>
                                            {
                                                { "custId", userID },
                                                { "SlotNum", Save.currentSlot.ToString()  }
                                            });
                        Analytics.CustomEvent("TenthSeasonComplete", eventParams);
                        FacebookManager.CustomEvent("TenthSeasonComplete", eventParams);
                    }
                    firstRollover = false;
                }
            }
            // Runs after all the rollovers, so the tables are rebuilt from the newly started
            // seasons.
            Helpers.calculateTableEntries();
            // Gets the unshifted month, so retirements follow the same month that chose the
            // associations above.
            ProcessMonthsRetirementsAndRespawns(currentMonth);
            // Gets the shifted date and the unshifted month. The competition method itself looks
            // one month ahead of that date.
            ReInitialiseContinentalCompetitions(currentDate, currentMonth);
            LogConsole("Game::bringSeasonsUpToDate() - done");
        }


        /// <summary>
        /// Collects the associations whose season starts in this month, plus code 2 in month 8,
        /// retires their players into one list and respawns that list.
        /// </summary>
        public void ProcessMonthsRetirementsAndRespawns(int currentMonth)
        {
            // Fills the respawn profile first, before any retirement or respawn runs.
            instance.g_player_respawnprofile.FillRespawnProfile();
            List<int> assocsToRetire = new List<int>();
            List<int> playersToRespawn = new List<int>();
			// Every league data entry is visited, but only entries with Division 1 are checked
			// below.
			foreach (int leagueDataId in g_LeagueData.Keys)
            {
				LeagueData leagueData = g_LeagueData [leagueDataId];
                int associationID = leagueData.AssociationID;
                // The season id is read from the managed club's association and reused for every
                // league, so each association's start date is looked up under that one id.
                string currentSeasonID = instance.g_association[this.ManagedClub[g_currUser].AssociationID].CurrentSeason;


				if (leagueData.Division == 1)
                {
                    DateTime seasonStartDate = Association.GetSeasonStartDate(associationID, currentSeasonID);

                    LogConsole("Game::BringSeasonsUpToDate() - association: " + CountryData.GetName(associationID) + " (" + associationID + "); currentMonth: " + currentMonth + " seasonStartMonth: " + seasonStartDate.Month);

                    // An association is added when its start month, for that season id, equals the
                    // month passed in.
                    if (currentMonth == seasonStartDate.Month)
                    {
                        DebugTools.AddRespawnLogMessage("Game::ProcessMonthsRetirementsAndRespawns() Adding Country to assocsToRetire List: " + CountryData.GetName(associationID) + " (" + associationID + ")");
                        LogConsole("Game::BringSeasonsUpToDate() - Process Association!");
                        assocsToRetire.Add(associationID);
                    }
                }
            }


            // In month 8, code 2 is added as well. The log labels it as free agents.
            if (currentMonth == 8)
            {
                DebugTools.AddRespawnLogMessage("Game::ProcessMonthsRetirementsAndRespawns() Adding Free Agents to assocsToRetire List: code " + 2);
                assocsToRetire.Add(2);
            }




            DebugTools.AddRespawnLogMessage("Game::ProcessMonthsRetirementsAndRespawns() assocsToRetire Array: " + Helpers.ObjectStringify(assocsToRetire));
            // RetireAssoc appends the retired player ids to playersToRespawn, which is then passed to
            // respawn.
            for (int i = 0; i < assocsToRetire.Count; i++)
            {
                // Player.RetireAssoc is handed the same list on every call, so after the loop it
                // holds the retired players of all the listed associations.
                Player.RetireAssoc(assocsToRetire[i], playersToRespawn);
            }



            DebugTools.AddRespawnLogMessage("Game::ProcessMonthsRetirementsAndRespawns() playersToRespawn: (retired players) count = " + playersToRespawn.Count() + " Array = " + Helpers.ObjectStringify(playersToRespawn));

            // retired players are now in the playersToRespawn list, so now respawn them 
            Player.Respawn(playersToRespawn);


            DebugTools.AddRespawnLogMessage("Game::ProcessMonthsRetirementsAndRespawns() finished.");
        }



        /// <summary>
        /// Does nothing except call Helpers.Deprecated; neither argument is used.
        /// </summary>
        public void UpdateGlobalSeason(int associd, string seasonid)
        {
            Helpers.Deprecated();
        }

        /// <summary>
        /// Same as the two-argument form with no competition filter.
        /// </summary>
        public NextFixtureInfo GetNextFixture(short clubid)
        {
            return GetNextFixture(clubid, null);
        }

        /// <summary>
        /// Searches the current season schedule for the first fixture on or after the current date
        /// that involves the club as home or away and, if comptype is given, has that competition
        /// type. Returns null when nothing matches.
        /// </summary>
        public NextFixtureInfo GetNextFixture(short clubid, int? comptype)
        {
            // Club id 0 returns null at once, without a search.
            if (clubid == 0)
            {
                return null;
            }
            short associationID = Club.GetAssociationID(clubid);
            DateTime currentDate = CurrentDate;



            // for each fixture in the schduled program
            FixtureSetList fixtureList = g_season.Schedule.schedule;
            // Fixture sets are checked in list order and the first match is returned, so the
            // result is the earliest fixture only if the schedule is kept in date order.
            for (int i = fixtureList.Count(), fixtureIndex = 0; fixtureIndex < i; fixtureIndex++)
            {
                DateTime fixtureDate = fixtureList[fixtureIndex].Date;
                // A fixture set dated exactly now still counts, because the test is >=.
                if (fixtureDate >= currentDate)
                {
                    for (int j = fixtureList[fixtureIndex].Fixtures.Count, matchIndex = 0; matchIndex < j; matchIndex++)
                    {
                        if (fixtureList[fixtureIndex].Fixtures[matchIndex].clubid[0] == clubid || fixtureList[fixtureIndex].Fixtures[matchIndex].clubid[1] == clubid)
                        {
                            if (comptype != null)
                            {
                                if (fixtureList[fixtureIndex].Fixtures[matchIndex].competitiontype != (int) comptype)
                                {
                                    // A match in a different competition is skipped, and the
                                    // search carries on through the rest of this set and the later
                                    // sets.
                                    continue;
                                }
                            }
                            // leaguedataid is always left null here. Only the date and the fixture
                            // are filled in.
                            NextFixtureInfo result = new NextFixtureInfo
                            {
                                leaguedataid = null,
                                date = fixtureDate,
                                fixture = fixtureList[fixtureIndex].Fixtures[matchIndex]
                            };
                            return result;
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Sets StartDate and CurrentDate to 14:00 on the day before the first season starts for
        /// the association of the given league.
        /// </summary>
        public void SetStartDate(int LeagueDataID)
        {
            LogConsole("Game::setStartDate - leaguedataid: " + LeagueDataID);
            StartDate = DateTime.MinValue;
            StartDate = Association.GetFirstSeasonDetails(g_LeagueData[LeagueDataID].AssociationID).StartDate;
            // AddDays(-1) handles month and year changes. A first season starting on the 1st of a
            // month gives the last day of the previous month.
            StartDate = StartDate.AddDays(-1.0);
            // Rebuilt from year, month and day so any time of day is dropped and the clock reads
            // 14:00:00.
            StartDate = new DateTime(StartDate.Year, StartDate.Month, StartDate.Day, 14, 0, 0);
            CurrentDate = StartDate;
        }


        /// <summary>
        /// Sets up each continental competition whose start month comes one month (two for ids 0
        /// and 1) after the given month, using the season of a popular country on its first
        /// continent one month after the given date. Competition id 4 is never set up here.
        /// </summary>
        public static void ReInitialiseContinentalCompetitions(DateTime currentdate, int currentMonth)
        {
            foreach (var comp in instance.g_continentalCompetitions.Values)
            {
                if (comp != null)
                {
                    // do the preseason competitions 1 month prior, due to running the competition concurrent
                    int offset = 1;
                    // Ids 0 and 1 look two months ahead and all others one. For example, in month
                    // 6 a competition with id 0 and startmonth 8 is set up, and so is one with id
                    // 2 and startmonth 7.
                    if (comp.competitionid == 0 || comp.competitionid == 1)
                    {
                        offset = 2;
                    }

                    // check if the current comp should be inited now
                    if (comp.startmonth == currentMonth+offset && comp.competitionid != 4)
                    {
                        LogConsole("Game::initialiseContinentalCompetitions() - continental comp id: " + comp.competitionid + " is due to be inited");

                        // Only the first continent in the competition's list is used to pick a
                        // country.
                        var continent = comp.continents[0];

                        // Countries are taken in the dictionary's enumeration order, and the first
                        // popular country on that continent with at least one season id decides
                        // the season.
                        foreach (var associd in instance.g_CountryData.Keys)
                        {
                            if (instance.g_CountryData[associd].Popular && CountryData.GetContinent(associd) == continent)
                            {
                                // The lookup date is one month after the date passed in, so the
                                // season found is the one about to start.
                                var seasonids = Association.GetAllSeasonIDsForDate(associd, currentdate.AddMonths(1));
                                if (seasonids.Count > 0)
                                {
                                    var newseasonid = seasonids[seasonids.Count - 1];
                                    // Init runs only when the competition holds a different season
                                    // id, so calling again in the same month does not set it up
                                    // twice.
                                    if (comp.SeasonID != newseasonid)
                                    {

                                        LogConsole("Game::initialiseContinentalCompetitions() - continental comp has not been inited yet for the new season (" + newseasonid + ")- initing");
                                        comp.Init(newseasonid);
                                    }
                                    else
                                    {
                                        LogConsole("Game::initialiseContinentalCompetitions() - continental comp has already been inited for new season (" + newseasonid + ") - breaking out");

                                    }
                                    // Breaks after the first country that had season ids, whether
                                    // or not Init ran, so only one country is ever consulted per
                                    // competition.
                                    break;
                                }
                            }
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Same as the three-argument form with replay set to false.
        /// </summary>
        public static void PreFixture(Fixture fixture, DateTime fixturetime)
        {
            PreFixture(fixture, fixturetime, false);
        }

        /// <summary>
        /// Readies a fixture before it is simulated. It makes sure the user has a career entry,
        /// loads both teams unless this is a replay, counts down match bans and works out
        /// attendance. All random draws use a seed made from this fixture.
        /// </summary>
        public static void PreFixture(Fixture fixture, DateTime fixturetime, bool replay)
        {
			short currentUserClubID = GetCurrentUserClubID();
            // Makes sure the current user's club has a career entry before any later code reads
            // it.
            if (!instance.ManagedProfile.CareerHistory.ContainsKey(currentUserClubID))
            {
                instance.ManagedProfile.CareerHistory.Add(currentUserClubID, new CareerEntry(currentUserClubID, instance.CurrentDate, instance.g_season.SeasonID));
            }
            if (fixture.competitiontype == (int)Fixture.CompetitionTypes.LeagueFixture)
            {
                short homeAssociationID = Club.GetAssociationID(fixture.clubid[0]);
                short awayAssociationID = Club.GetAssociationID(fixture.clubid[1]);
                // A league fixture between clubs of different associations is only logged.
                // Preparation still goes ahead.
                if (homeAssociationID != awayAssociationID)
                {
                    LogConsole(string.Concat(new object[]
                    {
						"ERROR - GAME_prefixture() - ",
						fixture.clubid[0],
						" v ",
						fixture.clubid[1],
						" assocs do not match (please tell Sam)!!"
                    }));
                }
            }
			instance.MatchClubsSquadHealthCheck(fixture.clubid, Club.GetAssociationID(fixture.clubid[0]), fixture.competitiontype, fixture.competitionid);
			LogConsole(string.Concat(new object[]
			{
				"Game::prefixture - ",
				fixture.clubid[0],
				" v ",
				fixture.clubid[1],
				" fixturetime: ",
				fixturetime,
				" replay: ",
				replay
			}));
            // A club id of 0 on either side is only logged, and the rest of the method still runs.
            if (fixture.clubid[0] == 0 || fixture.clubid[1] == 0)
            {
                LogConsole(string.Concat(new object[]
				{
					"Game::prefixture - attempted to play game between undefined clubs (",
					fixture.clubid[0],
					"v",
					fixture.clubid[1],
					")"
				}));
            }
            // The current seed is kept so it can be put back at the end of the method.
            int seed = instance.Random.GetSeed();
            // The seed depends only on the game seed, the fixture time in epoch seconds and both
            // club ids, so the same fixture always draws the same random values. For example, a
            // sum of 10 gives 12340 % 32768 = 12340, and a sum of 30 gives 37020 % 32768 = 4252.
            int fixtureSeed = (instance.Seed + fixturetime.GetEpochSeconds() + (int)fixture.clubid[0] + (int)fixture.clubid[1]) * 1234 % 32768;
            instance.Random.SetSeed(fixtureSeed);
            // On a replay the teams are not loaded again, so whatever is already in g_tm[0] and
            // g_tm[1] is used.
            if (!replay)
            {
                bool helpOn = false;
                int[] tempoChoices = new int[2];
                int[] attackChoices = new int[2];
                tempoChoices[0] = 1;
                attackChoices[0] = 1;
                tempoChoices[1] = 1;
                attackChoices[1] = 1;
                // helpOn is false when either team is the user's club, and true only when neither
                // is.
                if (fixture.clubid[0] == instance.ManagedClub[instance.g_currUser].ClubID || fixture.clubid[1] == instance.ManagedClub[instance.g_currUser].ClubID)
                {
                    helpOn = false;
                }
                else
                {
                    helpOn = true;
                }
                // Index 0 is the home side and 1 the away side. Continental fixtures use tempo 1
                // and attack 0 for both sides, whatever their strength.
                if (fixture.competitiontype == Constants.COMPETITION_TYPE_CONTINENTAL)
                {
                    //normal
                    tempoChoices[0] = 1;
                    attackChoices[0] = 0;
                    tempoChoices[1] = 1;
                    attackChoices[1] = 0;
                }
                else if (fixture.competitiontype == Constants.COMPETITION_TYPE_RANDOM_MATCH)
                {
                    //defensive
                    tempoChoices[0] = 0;
                    // Random matches use tempo 0 and attack 2 for both sides.
                    attackChoices[0] = 2;
                    tempoChoices[1] = 0;
                    attackChoices[1] = 2;
                }
                else
                {
                    // Other fixtures compare team strengths, and the defaults of tempo 1 and
                    // attack 1 apply unless one side is more than 60 ahead. For example, home 100
                    // and away 170: 160 is less than 170, so home gets tempo 0, attack 1 and away
                    // gets tempo 1, attack 2.
                    int homeStrength = Team.GetStrength(fixture.clubid[0]);
                    int awayStrength = Team.GetStrength(fixture.clubid[1]);
                    if (homeStrength + 60 < awayStrength)
                    {
                        tempoChoices[0] = 0;
                        attackChoices[0] = 1;
                        tempoChoices[1] = 1;
                        attackChoices[1] = 2;
                    }
                    else if (homeStrength > awayStrength + 60)
                    {
                        // This is the mirror case, where home is more than 60 stronger: home gets
                        // tempo 1, attack 2 and away gets tempo 0, attack 1. A gap of exactly 60
                        // keeps the defaults.
                        tempoChoices[0] = 1;
                        attackChoices[0] = 2;
                        tempoChoices[1] = 0;
                        attackChoices[1] = 1;
                    }
                }
                byte homeAverageRating = Club.GetAverageRating(fixture.clubid[0]);
                byte awayAverageRating = Club.GetAverageRating(fixture.clubid[1]);
                // The byte operands are promoted to int, so the difference can be negative.
                // Ratings of 70 and 65 give 5 for home and -5 for away.
                int reputationDifferenceConfidence = (int)(homeAverageRating - awayAverageRating);
                int reputationDifferenceConfidence2 = (int)(awayAverageRating - homeAverageRating);

                Team.LoadTeam(instance.g_tm[0], 0, fixture.clubid[0], fixturetime, helpOn, attackChoices[0], tempoChoices[0], fixture.competitiontype, fixture.competitionid, reputationDifferenceConfidence);
                Team.LoadTeam(instance.g_tm[1], 1, fixture.clubid[1], fixturetime, helpOn, attackChoices[1], tempoChoices[1], fixture.competitiontype, fixture.competitionid, reputationDifferenceConfidence2);
            }
            else
            {
                LogConsole("Game::prefixture() - this is a replayed game - not loading teams");
            }
            // Match bans are counted down for both clubs on every call, replays included.
            for (int i = 0; i < 2; i++)
            {
                short clubID = fixture.clubid[i];
				// The player id array is read up to the club's NumPlys, which assumes NumPlys is
				// no larger than the number of players returned.
				int[] clubPlayerIDs = ClubPlayer.GetPlayers(clubID).ToArray();
				int numPlys = instance.g_ClubPlayer[clubID].NumPlys;
                // Continental bans are kept in the competition's own matchban dictionary, apart
                // from domestic bans.
                if (fixture.competitiontype == Constants.COMPETITION_TYPE_CONTINENTAL)
                {
                    for (int j = 0; j < numPlys; j++)
                    {
                        int playerID = clubPlayerIDs[j];
                        if (instance.g_continentalCompetitions[fixture.competitionid].matchban.ContainsKey(playerID))
                        {
                            if (instance.g_continentalCompetitions[fixture.competitionid].matchban[playerID] > 0)
                            {
                                // A positive ban goes down by one for this match. An entry that
                                // reaches zero, or was already zero, is removed next.
                                instance.g_continentalCompetitions[fixture.competitionid].matchban[playerID]--;
                            }
                            if (instance.g_continentalCompetitions[fixture.competitionid].matchban[playerID] == 0)
                            {
                                instance.g_continentalCompetitions[fixture.competitionid].matchban.Remove(playerID);
                            }
                        }
                    }
                }
                else if (fixture.competitiontype != Constants.COMPETITION_TYPE_RANDOM_MATCH)
                {
                    for (int j = 0; j < numPlys; j++)
                    {
                        int playerID = clubPlayerIDs[j];
                        if (instance.g_association.ContainsKey(fixture.countryid))
                        {
                            if (instance.g_association[fixture.countryid].MatchBan.ContainsKey(playerID))
                            {
                                if (instance.g_association[fixture.countryid].MatchBan[playerID] > 0)
                                {
									instance.g_association[fixture.countryid].MatchBan[playerID]--;
                                }
								if (instance.g_association[fixture.countryid].MatchBan[playerID] == 0)
                                {
									instance.g_association[fixture.countryid].MatchBan.Remove(playerID);
                                }
                            }
                        }
                        else
                        {
							// When fixture.countryid has no association, this is logged once per
							// player and no ban changes.
							LogConsole("WTF");
                        }
                    }
                }
            }
            // stadiumSize stays 0 for competition types not handled below. Attendance is then
            // capped to 0 minus a small draw and finally raised to the 500 to 600 range.
            int stadiumSize = 0;
            if (fixture.competitiontype == (int)Fixture.CompetitionTypes.LeagueFixture)
            {
                // League games work out the crowd from both clubs and the time, and are always
                // played at the home club's stadium.
                fixture.attendance = Economy.CalcMatchAttendance(fixture.clubid[0], fixture.clubid[1], fixturetime);
                fixture.stadiumid = Club.GetStadiumDataID(fixture.clubid[0]);
				stadiumSize = StadiumData.GetSize(fixture.stadiumid);
                byte leaguePosition = Club.GetLeaguePosition(fixture.clubid[0]);
            }
            else if (fixture.competitiontype == Constants.COMPETITION_TYPE_CUP)
            {
                // A cup tie away from the home club's ground is treated as neutral and filled to
                // 99 to 100 percent of that stadium's capacity. At its own ground the normal
                // calculation is used.
                if (fixture.stadiumid != Club.GetStadiumDataID(fixture.clubid[0]))
                {
					stadiumSize = StadiumData.GetSize(fixture.stadiumid);
                    fixture.attendance = (int)((double)stadiumSize * instance.Random.GetRand(0.99, 1.0));
                }
                else
                {
                    fixture.attendance = Economy.CalcMatchAttendance(fixture.clubid[0], fixture.clubid[1], fixturetime);
					stadiumSize = StadiumData.GetSize(fixture.stadiumid);
                }
            }
            else if (fixture.competitiontype == Constants.COMPETITION_TYPE_CONTINENTAL)
            {
                // Continental crowds start at 1.4 times the home club's usual attendance. If the
                // away club's own attendance is larger still, a quarter of it is added. For
                // example, home 20000 gives 28000, and away 40000 adds 10000 for a total of 38000.
                fixture.attendance = (int)(Club.GetAttendance(fixture.clubid[0], fixturetime) * 1.4);
                // Continental fixtures keep the stadium already set on the fixture, and its size
                // is only read.
                stadiumSize = StadiumData.GetSize(fixture.stadiumid);
                if (Club.GetAttendance(fixture.clubid[1], fixturetime) > fixture.attendance)
                {
                    int awayCrowdShare = Club.GetAttendance(fixture.clubid[1], fixturetime) / 4;
                    fixture.attendance += awayCrowdShare;
                }
            }
            else if (fixture.competitiontype == Constants.COMPETITION_TYPE_RANDOM_MATCH)
            {
                // Random matches draw a quarter of the normal calculated crowd at the home club's
                // stadium.
                fixture.attendance = Economy.CalcMatchAttendance(fixture.clubid[0], fixture.clubid[1], fixturetime) / 4;
				fixture.stadiumid = Club.GetStadiumDataID(fixture.clubid[0]);
				stadiumSize = StadiumData.GetSize(fixture.stadiumid);
            }
			// Together with the next line this adds 750 and subtracts GetRand() % 1501, which
			// shifts the crowd by between -750 and +750 when GetRand returns a non-negative value.
			fixture.attendance += 750;
			fixture.attendance -= instance.Random.GetRand() % 1501;
            // The modifiers below apply only when the user's club is at home.
            if (fixture.clubid[0] == instance.ManagedClub[instance.g_currUser].ClubID)
            {
                // Fans' confidence is capped at 100. Above 80 adds 10 percent, 50 to 80 adds 5
                // percent, above 20 up to 50 removes 5 percent, and 20 or less removes 10 percent.
                // For example, 30000 at confidence 85 becomes 33000.
                float fansConfidence = (float)((instance.ManagedProfile.fansConfidence <= 100) ? instance.ManagedProfile.fansConfidence : 100);
                if (fansConfidence > 80f)
                {
                    fixture.attendance += fixture.attendance / 10;
                }
                else if (fansConfidence >= 50f)
                {
                    fixture.attendance += fixture.attendance / 20;
                }
                else if (fansConfidence > 20f)
                {
                    fixture.attendance -= fixture.attendance / 20;
                }
                else
                {
                    fixture.attendance -= fixture.attendance / 10;
                }
				float facilityBoost = Facilities.GetFacilityBoost(63);
                // The boost is cut to a whole percentage before use. A boost of 1.057 becomes 105,
                // so 10000 becomes 10500. The two facility boosts apply one after the other.
                fixture.attendance = fixture.attendance * (int)(100f * facilityBoost) / 100;
				float facilityBoost2 = Facilities.GetFacilityBoost(66);
                fixture.attendance = fixture.attendance * (int)(100f * facilityBoost2) / 100;
            }
			// A crowd at or above capacity is set to capacity minus 0 to 50, so a full house
			// seldom shows exactly the stadium size.
			if (fixture.attendance >= stadiumSize){
				fixture.attendance = stadiumSize;
                fixture.attendance = fixture.attendance - instance.Random.GetRand() % 51;
			}
            // The lower limit is applied last, so even with stadiumSize 0 the attendance ends
            // between 500 and 600.
            if (fixture.attendance < 500) {
                fixture.attendance = instance.Random.GetRand(500, 600);
			}
            // Puts back the seed saved at the start, so the fixture seed does not carry over into
            // later random draws.
            instance.Random.SetSeed(seed);
        }

        /// <summary>
        /// Copies the match engine's results into the fixture: scores, goals, assists, cards,
        /// injuries, substitutions, team statistics, formations, penalties, each player's minutes
        /// and rating, and the man of the match. Fitness is written back for the user's players.
        /// </summary>
        public static void SaveFixtureFromSE(ref Fixture fixture, cMatchStats matchStats, cMatchSetup matchSetup)
        {
            SeFixtureInfo seFixtureInfo = Game.instance.g_fixInfo;
            cPlayerStats[][] teamPlayerStats = new cPlayerStats[2][];
            // Index 0 is home and 1 is away in every array here, so team data, engine stats and
            // fixture fields line up by side.
            SeFixtureInfo.SeFixtureInfoTeamData[] teamData = new[]
            {
                seFixtureInfo.fixtureInfo.home,
                seFixtureInfo.fixtureInfo.away
            };
            int clubDataID = seFixtureInfo.fixtureInfo.home.clubDataID;
            float totalPossession = 0f;
            string[] teamKeys = {
            "home", 
            "away"
            };
            float[] possessionPercent = new[]
            {
                0f,
                0f
            };
            int goalCount = 0;
            int assistCount = 0;
            int yellowCount = 0;
            int redCount = 0;
            int injuryCount = 0;
            int subCount = 0;
            int longestInjLen = 0;
            int injuryLength = 0;
            int injuryType = 0;
            int formationCount = 0;
            // Results are written only while home possession is still 0, so a fixture that already
            // holds saved possession is not written again.
            if (fixture.possession[0] == 0)
            {
                // calculate possession
                for (int i = 0; i < teamKeys.Length; i++)
                {
                    totalPossession += matchStats.teams[teamKeys[i]].poss;
                    possessionPercent[i] = matchStats.teams[teamKeys[i]].poss;
                }
                if (totalPossession != 0f)
                {
                    // Home possession is rounded to a whole percent and away takes the rest, so
                    // the two always add up to 100. For example, raw values of 30 and 20 give 60
                    // and 40.
                    possessionPercent[0] = (float)Math.Round((double)(possessionPercent[0] / totalPossession * 100f));
                    possessionPercent[1] = 100f - possessionPercent[0];
                }
                else
                {
                    // When neither side recorded possession, both are set to 50.
                    possessionPercent[1] = (possessionPercent[0] = 50f);
                }
				for (int j = 0; j < teamKeys.Length; j++)
                {
                    teamPlayerStats[j] = matchStats.teams[teamKeys[j]].playerStats;
                    for (int k = 0; k < teamPlayerStats[j].Length; k++)
                    {
                        // Fitness is written back only for slots that have stats and whose player
                        // belongs to the user's club. Stats slot k is assumed to match player slot
                        // k in the fixture info.
                        if (teamPlayerStats[j][k] != null && Player.GetClubID(teamData[j].players[k].id) == instance.ManagedClub[instance.g_currUser].ClubID)
                        {
                            Player.GetStatus(teamData[j].players[k].id).fitness = (byte)teamPlayerStats[j][k].fitness;
                        }
                    }
                }
				for (int l = 0; l < teamKeys.Length; l++)
                {
					cTeamStats cTeamStats = matchStats.teams[teamKeys[l]];
                    fixture.score[l] = cTeamStats.score;
                    for (int m = 0; m < cTeamStats.scorerIDs.Count; m++)
                    {
                        // scorerIDs lists the slots of the players who scored, and scorerInfo
                        // holds each slot's goals in turn.
                        int scorerSlot = cTeamStats.scorerIDs[m];
                        List<cScorerInfo> scorerGoals = cTeamStats.scorerInfo[scorerSlot];
                        for (int n = 0; n < scorerGoals.Count; n++)
                        {
                            Goal goal = new Goal();
                            // Engine times are in seconds and are rounded up to minutes, so 61
                            // seconds becomes minute 2 and 0 seconds stays minute 0.
                            int goalMinute = (int)Mathf.Ceil(scorerGoals[n].time / 60f);
                            goal.time = goalMinute;
                            goal.playerid = teamData[l].players[scorerSlot].id;
                            // Engine goal type 2 is stored as type 1, 300 as type 4, and every
                            // other value as type 0.
                            int goalType = scorerGoals[n].goalType;
                            if (goalType != 2)
                            {
                                if (goalType != 300)
                                {
                                    goal.type = 0;
                                }
                                else
                                {
                                    goal.type = 4;
                                }
                            }
                            else
                            {
                                goal.type = 1;
                            }
                            fixture.goal.Add(goal);
                            goalCount++;
                            int assisterSlot = scorerGoals[n].assister;
                            // Slot 0 means the goal had no assister, so no Assist is added. An
                            // assist takes the goal's minute.
                            if (assisterSlot != 0)
                            {
                                Assist assist = new Assist();
                                assist.playerid = teamData[l].players[assisterSlot].id;
                                assist.time = goalMinute;
                                assist.type = 0;
                                fixture.assist.Add(assist);
                                assistCount++;
                            }
                        }
                    }
                    for (int ycIndex = 0; ycIndex < cTeamStats.ycIDs.Count; ycIndex++)
                    {
                        int yellowCardSlot = cTeamStats.ycIDs[ycIndex];
                        // A slot can hold more than one yellow card time, and each one becomes its
                        // own event.
                        List<float> yellowCardTimes = cTeamStats.ycInfo[yellowCardSlot];
                        for (int cardIndex = 0; cardIndex < yellowCardTimes.Count; cardIndex++)
                        {
                            int yellowCardMinute = (int)Mathf.Ceil(yellowCardTimes[cardIndex] / 60f);
                            GameEvent yellowCard = new GameEvent();
                            yellowCard.time = yellowCardMinute;
                            yellowCard.playerid = teamData[l].players[yellowCardSlot].id;
                            fixture.yellow.Add(yellowCard);
                            yellowCount++;
                        }
                    }
                    for (int rcIndex = 0; rcIndex < cTeamStats.rcIDs.Count; rcIndex++)
                    {
                        int redCardSlot = cTeamStats.rcIDs[rcIndex];
                        // Each red card slot holds a single time, so at most one red card is
                        // recorded per slot.
                        float redCardTime = cTeamStats.rcInfo[redCardSlot];
                        int redCardMinute = (int)Mathf.Ceil(redCardTime / 60f);
                        GameEvent redCard = new GameEvent();
                        redCard.time = redCardMinute;
                        redCard.playerid = teamData[l].players[redCardSlot].id;
                        fixture.red.Add(redCard);
                        redCount++;
                    }
                    for (int injIndex = 0; injIndex < cTeamStats.injIDs.Count; injIndex++)
                    {
                        int injuredSlot = cTeamStats.injIDs[injIndex];
                        List<cInjInfo> playerInjuries = cTeamStats.injInfo[injuredSlot];
                        int injuryMinute = 0;
                        // For each injured slot only the longest injury is kept. If no entry has a
                        // length above 0, the length stays -1 and the minute stays 0.
                        injuryLength = -1;
                        injuryType = 0;
                        longestInjLen = 0;
                        for (int injInfoIndex = 0; injInfoIndex < playerInjuries.Count; injInfoIndex++)
                        {
                            if (playerInjuries[injInfoIndex].injLen > longestInjLen)
                            {
                                injuryMinute = (int)Mathf.Ceil(playerInjuries[injInfoIndex].time / 60f);
                                injuryLength = playerInjuries[injInfoIndex].injLen;
                                injuryType = playerInjuries[injInfoIndex].injType;
                                longestInjLen = injuryLength;
                            }
                        }
                        Injury injury = new Injury();
                        injury.playerid = teamData[l].players[injuredSlot].id;
                        injury.time = injuryMinute;
                        // The facility level shortens the injury with integer division: level 1
                        // removes a tenth, 2 a sixth and 3 a quarter. For example, 24 becomes 22,
                        // 20 or 18. Any other level leaves the length as set when the Injury was
                        // created.
                        switch (Facilities.GetFacilityLevel(64))
                        {
                            case 0:
                                injury.length = injuryLength;
                                break;
                            case 1:
                                injury.length = injuryLength - injuryLength / 10;
                                break;
                            case 2:
                                injury.length = injuryLength - injuryLength / 6;
                                break;
                            case 3:
                                injury.length = injuryLength - injuryLength / 4;
                                break;
                        }
                        injury.type = injuryType;
                        fixture.injury.Add(injury);
                        injuryCount++;
                    }
                    for (int subIndex = 0; subIndex < cTeamStats.sub.Count; subIndex++)
                    {
                        Sub sub = new Sub();
                        // Substitutions store engine slots, which are mapped to player ids through
                        // the same team's slot list.
                        sub.playeronid = teamData[l].players[cTeamStats.sub[subIndex].playerOn].id;
                        sub.playeroffid = teamData[l].players[cTeamStats.sub[subIndex].playerOff].id;
                        sub.time = (int)Mathf.Ceil(cTeamStats.sub[subIndex].time / 60f);
                        fixture.sub.Add(sub);
                        subCount++;
                    }
                    fixture.possession[l] = (byte)possessionPercent[l];
                    fixture.shotsongoal[l] = cTeamStats.shot;
                    fixture.shotsontarget[l] = cTeamStats.shotot;
                    fixture.corners[l] = cTeamStats.corner;
                    Formation formation = new Formation();
                    formation.formationid = teamData[l].inst.formationid;
                    formation.clubid = teamData[l].clubDataID;
                    // The formation is always recorded at minute 0 with the club from the team
                    // data, so changes of shape during the match are not stored.
                    formation.time = 0;
                    fixture.formation[l] = formation;
                    formationCount++;
                }
                // A cup tie level after play copies both shootout scores. Cup ties with a winner
                // leave pen untouched.
                if (fixture.competitiontype == Constants.COMPETITION_TYPE_CUP && matchStats.teams["home"].score == matchStats.teams["away"].score)
                {
                    fixture.pen[0] = matchStats.teams["home"].shootout;
                    fixture.pen[1] = matchStats.teams["away"].shootout;
                }
                else if (fixture.competitiontype == Constants.COMPETITION_TYPE_CONTINENTAL)
                {
                    EngineQuick.ContinentalSecondLegDetails continentalSecondLegDetails = EngineQuick.IsContinentalSecondLeg(fixture);
                    // Only penaltiesRequired decides this branch. Whenever it is true, the
                    // shootout scores are copied for the continental fixture.
                    if ((continentalSecondLegDetails.isSecondLeg && continentalSecondLegDetails.penaltiesRequired) || continentalSecondLegDetails.penaltiesRequired)
                    {
                        fixture.pen[0] = matchStats.teams["home"].shootout;
                        fixture.pen[1] = matchStats.teams["away"].shootout;
                    }
                }
                // Rows cover the starters and then the substitutes. Row r matches engine slot r +
                // 1, so slot 0 is never shown as a player.
                for (int row = 0; row < matchSetup.playerSetup.starting + matchSetup.playerSetup.subs; row++)
                {
                    fixture.tm1_playerid[row] = seFixtureInfo.fixtureInfo.home.players[row + 1].id;
                    bool played = false;
                    bool takenOff = false;
                    RNG random = new RNG();
                    // Every starter starts at minute 0. A substitute counts as having played only
                    // if some substitution brought its slot on, and then starts at that minute.
                    if (row < matchSetup.playerSetup.starting)
                    {
                        fixture.tm1_timestarted[row] = 0;
                        played = true;
                    }
                    else
                    {
                        for (int subIndex = 0; subIndex < matchStats.teams["home"].sub.Count; subIndex++)
                        {
                            if (matchStats.teams["home"].sub[subIndex].playerOn == row + 1)
                            {
                                fixture.tm1_timestarted[row] = (short)Mathf.Ceil(matchStats.teams["home"].sub[subIndex].time / 60f);
                                played = true;
                                break;
                            }
                        }
                    }
                    if (played)
                    {
                        // The first substitution that took the slot off sets the finishing minute.
                        // A player never taken off finishes at 90.
                        for (int subIndex = 0; subIndex < matchStats.teams["home"].sub.Count; subIndex++)
                        {
                            if (matchStats.teams["home"].sub[subIndex].playerOff == row + 1)
                            {
                                fixture.tm1_timefinished[row] = (short)Mathf.Ceil(matchStats.teams["home"].sub[subIndex].time / 60f);
                                takenOff = true;
                                break;
                            }
                        }
                        if (!takenOff)
                        {
                            fixture.tm1_timefinished[row] = 90;
                        }
                        float homePerformance = 0f;
                        if (matchStats.teams["home"].playerStats[row + 1] != null)
                        {
                            homePerformance = matchStats.teams["home"].playerStats[row + 1].perf;
                        }
                        // A rating missing or outside 0 to 10 becomes 5. The byte cast drops the
                        // fraction, so 7.8 is stored as 7.
                        if (homePerformance < 0f || homePerformance > 10f)
                        {
                            homePerformance = 5f;
                        }
                        fixture.tm1_performance[row] = (byte)homePerformance;
                    }
                    else
                    {
                        // An unused substitute is marked -1 for both minutes with a rating of 0.
                        fixture.tm1_timestarted[row] = -1;
                        fixture.tm1_timefinished[row] = -1;
                        fixture.tm1_performance[row] = 0;
                    }
                    // The away side goes through the same steps as the home side, using the away
                    // player list and engine stats.
                    fixture.tm2_playerid[row] = seFixtureInfo.fixtureInfo.away.players[row + 1].id;
                    played = false;
                    takenOff = false;
                    if (row < matchSetup.playerSetup.starting)
                    {
                        fixture.tm2_timestarted[row] = 0;
                        played = true;
                    }
                    else
                    {
						for (int subIndex = 0; subIndex < matchStats.teams["away"].sub.Count; subIndex++)
                        {
							if (matchStats.teams["away"].sub[subIndex].playerOn == row + 1)
                            {
                                fixture.tm2_timestarted[row] = (short)Mathf.Ceil(matchStats.teams["away"].sub[subIndex].time / 60f);
                                played = true;
                                break;
                            }
                        }
                    }
                    if (played)
                    {
                        for (int subIndex = 0; subIndex < matchStats.teams["away"].sub.Count; subIndex++)
                        {
                            if (matchStats.teams["away"].sub[subIndex].playerOff == row + 1)
                            {
                                fixture.tm2_timefinished[row] = (short)Mathf.Ceil(matchStats.teams["away"].sub[subIndex].time / 60f);
                                takenOff = true;
                                break;
                            }
                        }
                        if (!takenOff)
                        {
                            fixture.tm2_timefinished[row] = 90;
                        }
                        float awayPerformance = 0f;
                        if (matchStats.teams["away"].playerStats[row + 1] != null)
                        {
                            awayPerformance = matchStats.teams["away"].playerStats[row + 1].perf;
                        }
                        if (awayPerformance < 0f || awayPerformance > 10f)
                        {
                            awayPerformance = 5f;
                        }
                        fixture.tm2_performance[row] = (byte)awayPerformance;
                    }
                    else
                    {
                        fixture.tm2_timestarted[row] = -1;
                        fixture.tm2_timefinished[row] = -1;
                        fixture.tm2_performance[row] = 0;
                    }
                }
                // Chosen only after both teams' minutes and ratings are written, because it is
                // worked out from the finished fixture.
                fixture.manofmatch = FindSeMoM(fixture);
            }
        }
    }
}
