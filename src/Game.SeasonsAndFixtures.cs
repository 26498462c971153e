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
        public void sendScheduledMessages()
        {
            int num = 0;
            DateTime currentDate = CurrentDate;
            if (g_nextScheduledMessageDate <= currentDate)
            {
                for (int i = g_scheduledMessages.Count, j = 0; j < i; j++)
                {
                    if (g_scheduledMessages[j].date <= currentDate)
                    {
                        // Type 17 messages pass on exactly the two values after the type code. Any
                        // further values are dropped.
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
                            // Other types pass on a slice of the parameters that starts after the
                            // type code.
                            Messages.Add((short)g_scheduledMessages[j].typeAndParams[0],
                                g_scheduledMessages[j].typeAndParams.Slice(1, g_scheduledMessages[j].typeAndParams.Count - 1).ToArray());
                        }
                        num++;
                    }
                }
                // Removing the first num entries assumes the list is kept in date order, so that
                // every due message comes before every future one.
                g_scheduledMessages.RemoveRange(0, num);
                if (g_scheduledMessages.Count == 0)
                {
                    // MinValue is never later than any date, so the next call still enters the
                    // block. With an empty list the loop does nothing and RemoveRange(0, 0)
                    // removes nothing.
                    g_nextScheduledMessageDate = DateTime.MinValue;
                }
                else
                {
                    // The head of the list is the earliest pending message, so later calls can
                    // skip the scan until that date is reached.
                    g_nextScheduledMessageDate = g_scheduledMessages[0].date;
                }
            }
        }


        public void sendUserProgressMessage()
        {
            short num = GetCurrentUserClubID();
            short associationID = Club.GetAssociationID(num);
            byte leaguePosition = Club.GetLeaguePosition(num);
            byte division = Club.GetDivision(num);
            int continent = CountryData.GetContinent(Club.GetAssociationID(num));
            int leagueDataId = Club.GetLeagueDataId(num);
            byte numTeams = g_LeagueData[leagueDataId].NumTeams;
            string text = null;
            // Integer division decides the halves. With 20 teams, only positions below 10 get one
            // of the top-half messages.
            if (leaguePosition < numTeams / 2)
            {
                if (division == 0 && continent == 1)
                {
                    text = Translation.GetText("string-msg-progress-top-half-top-table-europe");
                }
                else if (leaguePosition <= 5)
                {
                    text = Translation.GetText("string-msg-progress-top-5-january-window");
                }
                else
                {
                    text = Translation.GetText("string-msg-progress-promotion-place-not-top-league");
                }
            }
            else
            {
                text = Translation.GetText("string-msg-progress-relegation-zone");
            }
            if (text != null)
            {
                Messages.Add(21, new object[]
                {
                    text
                });
            }
        }



        public void BringSeasonsUpToDate()
        {
            Helpers.NotFullyPorted();
            DateTime dateTime = CurrentDate;
			int num = dateTime.Month;
            LogConsole("Game::bringSeasonsUpToDate() - current date: " + dateTime + " current month: " + num);

            // Season IDs are looked up at this shifted date, not at CurrentDate. The current month
            // used for matching was taken before the shift.
            dateTime = dateTime.AddHours(-2.0);
            LogConsole("Game::bringSeasonsUpToDate() - taken an hour off current date, now: " + dateTime);
            List<int> list = new List<int>();
            for (int i = ChosenCountries.Count, j = 0; j < i; j++)
            {
                int num2 = ChosenCountries[j];
                LeagueData topDivision = Association.GetTopDivision(num2);
                if (topDivision == null)
                {
                    LogConsole("WARNING: GAME_bringSeasonsUpToDate() - Top division was null for associd: ' + associd + ' - not bringing seasons up to date");
                }
                else
                {
                    byte seasonOneStart = topDivision.SeasonOneStart;
                    byte seasonOneEnd = topDivision.SeasonOneEnd;
                    LogConsole("Game::bringSeasonsUpToDate() - season end month: " + seasonOneEnd);


                    // Only associations whose top division starts its season in the current month
                    // are rolled over.
                    if (num == seasonOneStart)
                    {
                        LogConsole("Game::bringSeasonsUpToDate() - found association " + num2 + " is due to start a new season this month. Addding to list of assocs to process");
                        list.Add(num2);
                    }
                }
            }
            int count = list.Count;
            LogConsole("Game::bringSeasonsUpToDate() - found " + count + " associations that need to be brought up to date");
            bool flag = true;
            for (int k = 0; k < count; k++)
            {
                int associd = list[k];
                List<string> allSeasonIDsForDate = Association.GetAllSeasonIDsForDate(associd, dateTime);

                string oldseasonid = string.Empty;
                if (allSeasonIDsForDate.Count > 0)
                {
                    // The last season ID for the date is treated as the season that is ending. Its
                    // log is processed before the next season is initialised from it.
                    oldseasonid = allSeasonIDsForDate[allSeasonIDsForDate.Count - 1];

                    if (Season.SeasonLogExists(associd, oldseasonid))
                    {
                        Season.ProcessSeasonLog(associd, Season.CreateOrGetSeasonLog(associd, oldseasonid));
                    }
                    else
                    {
                        LogConsole("Game::BringSeasonsUpToDate() - no seasonlog existed for season " + oldseasonid + " of assoc " + associd + " - pretty sure this is bad");
                    }
                }
				string newseasonid = Season.GetNextSeasonID(oldseasonid);
				if (!instance.ManagedProfile.CareerHistory[instance.ManagedClub[instance.g_currUser].ClubID].seasonHistory.ContainsKey(newseasonid))
				{
					instance.ManagedProfile.CareerHistory[instance.ManagedClub[instance.g_currUser].ClubID].seasonHistory.Add(newseasonid, new SeasonHistory());
				}
				DateTime start = Association.GetSeasonStartDate(associd, oldseasonid);
				int year = start.Year;
                // Team of the Month is keyed by the starting year of the season that is ending.
                if (g_TeamOfTheMonth.ContainsKey(year))
                {
                    Messages.Add(1004, new object[] { g_TeamOfTheMonth[year] });
                }
                Season.Init(newseasonid, g_season, associd, Association.GetSeasonStartDate(associd, newseasonid), false);
                if (associd == ManagedCountry)
                {
                    Transfers.SendTransferWindowInfoMessages(associd);
                }

                // The counters and analytics events fire once per call, however many associations
                // roll over in the same month.
                if (flag)
                {
                    Game.NumSeasonsPlayed++;
                    this.NumSeasonsPlayedThisSave++;                    
                    TrackCustomEvent(NumSeasonsPlayedThisSave, NumSeasonsPlayed, "SeasonComplete", null);

                    // Milestone events depend on the per-save count, not on the global one.
                    if (NumSeasonsPlayedThisSave == 5)
                    {
                        var userID = PlayerPrefs.GetString("prefservercid");
                        var eventParams = new Dictionary<string, object>
                                            {
                                                { "custId", userID },
                                                { "SlotNum", Save.currentSlot  }
                                            };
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
                    flag = false;
                }
            }
            // These three steps run after every association has moved to its new season, so they
            // see the new season data.
            Helpers.calculateTableEntries();
            ProcessMonthsRetirementsAndRespawns(num);
            ReInitialiseContinentalCompetitions(dateTime, num);
            LogConsole("Game::bringSeasonsUpToDate() - done");
        }


        public void ProcessMonthsRetirementsAndRespawns(int currentMonth)
        {
            // The respawn profile is filled before any player retires.
            instance.g_player_respawnprofile.FillRespawnProfile();
            List<int> list = new List<int>();
            List<int> list2 = new List<int>();
			foreach (int num in g_LeagueData.Keys)
            {
				LeagueData leagueData = g_LeagueData [num];
                int associationID = leagueData.AssociationID;
                string array = instance.g_association[this.ManagedClub[g_currUser].AssociationID].CurrentSeason;


				// Each association is taken up through its division 1 league, and that league's
				// season start month decides whether it retires players this month.
				if (leagueData.Division == 1)
                {
                    DateTime seasonStartDate = Association.GetSeasonStartDate(associationID, array);

                    LogConsole("Game::BringSeasonsUpToDate() - association: " + CountryData.GetName(associationID) + " (" + associationID + "); currentMonth: " + currentMonth + " seasonStartMonth: " + seasonStartDate.Month);

                    if (currentMonth == seasonStartDate.Month)
                    {
                        DebugTools.AddRespawnLogMessage("Game::ProcessMonthsRetirementsAndRespawns() Adding Country to assocsToRetire List: " + CountryData.GetName(associationID) + " (" + associationID + ")");
                        LogConsole("Game::BringSeasonsUpToDate() - Process Association!");
                        list.Add(associationID);
                    }
                }
            }


            // In month 8 the code 2 entry is retired as well, alongside the associations.
            if (currentMonth == 8)
            {
                DebugTools.AddRespawnLogMessage("Game::ProcessMonthsRetirementsAndRespawns() Adding Free Agents to assocsToRetire List: code " + 2);
                list.Add(2);
            }




            DebugTools.AddRespawnLogMessage("Game::ProcessMonthsRetirementsAndRespawns() assocsToRetire Array: " + Helpers.ObjectStringify(list));
            // RetireAssoc appends the retired player ids to list2, which is then passed to
            // respawn.
            for (int i = 0; i < list.Count; i++)
            {
                Player.RetireAssoc(list[i], list2);
            }



            DebugTools.AddRespawnLogMessage("Game::ProcessMonthsRetirementsAndRespawns() playersToRespawn: (retired players) count = " + list2.Count() + " Array = " + Helpers.ObjectStringify(list2));

            // retired players are now in the playersToRespawn list, so now respawn them 
            Player.Respawn(list2);


            DebugTools.AddRespawnLogMessage("Game::ProcessMonthsRetirementsAndRespawns() finished.");
        }



        public void UpdateGlobalSeason(int associd, string seasonid)
        {
            Helpers.Deprecated();
        }

        public NextFixtureInfo GetNextFixture(short clubid)
        {
            return GetNextFixture(clubid, null);
        }

        public NextFixtureInfo GetNextFixture(short clubid, int? comptype)
        {
            // Club id 0 means no club, so no fixture is searched.
            if (clubid == 0)
            {
                return null;
            }
            short associationID = Club.GetAssociationID(clubid);
            DateTime currentDate = CurrentDate;



            // for each fixture in the schduled program
            FixtureSetList fixtureList = g_season.Schedule.schedule;
            // Fixture sets are read in schedule order. The first match for the club dated at or
            // after the current date is returned.
            for (int i = fixtureList.Count(), fixtureIndex = 0; fixtureIndex < i; fixtureIndex++)
            {
                DateTime dateTime = fixtureList[fixtureIndex].Date;
                if (dateTime >= currentDate)
                {
                    for (int j = fixtureList[fixtureIndex].Fixtures.Count, num4 = 0; num4 < j; num4++)
                    {
                        if (fixtureList[fixtureIndex].Fixtures[num4].clubid[0] == clubid || fixtureList[fixtureIndex].Fixtures[num4].clubid[1] == clubid)
                        {
                            // With a competition type given, the club's fixtures of other types
                            // are skipped and the search goes on.
                            if (comptype != null)
                            {
                                if (fixtureList[fixtureIndex].Fixtures[num4].competitiontype != (int) comptype)
                                {
                                    continue;
                                }
                            }
                            // Leaguedataid is always left null here. Callers get the date and the
                            // fixture only.
                            NextFixtureInfo result = new NextFixtureInfo
                            {
                                leaguedataid = null,
                                date = dateTime,
                                fixture = fixtureList[fixtureIndex].Fixtures[num4]
                            };
                            return result;
                        }
                    }
                }
            }
            return null;
        }

        public void SetStartDate(int LeagueDataID)
        {
            LogConsole("Game::setStartDate - leaguedataid: " + LeagueDataID);
            StartDate = DateTime.MinValue;
            StartDate = Association.GetFirstSeasonDetails(g_LeagueData[LeagueDataID].AssociationID).StartDate;
            // The game starts one day before the first season, at 14:00. A start on 10 Aug gives 9
            // Aug 14:00.
            StartDate = StartDate.AddDays(-1.0);
            StartDate = new DateTime(StartDate.Year, StartDate.Month, StartDate.Day, 14, 0, 0);
            CurrentDate = StartDate;
        }


        public static void ReInitialiseContinentalCompetitions(DateTime currentdate, int currentMonth)
        {
            foreach (var comp in instance.g_continentalCompetitions.Values)
            {
                if (comp != null)
                {
                    // do the preseason competitions 1 month prior, due to running the competition concurrent
                    int offset = 1;
                    // Competitions 0 and 1 are initialised two months before their start month and
                    // the others one month before. For example, competition 2 with startmonth 9 is
                    // initialised in month 8, and competition 0 in month 7. Competition 4 is never
                    // initialised here.
                    if (comp.competitionid == 0 || comp.competitionid == 1)
                    {
                        offset = 2;
                    }

                    // check if the current comp should be inited now
                    if (comp.startmonth == currentMonth+offset && comp.competitionid != 4)
                    {
                        LogConsole("Game::initialiseContinentalCompetitions() - continental comp id: " + comp.competitionid + " is due to be inited");

                        // Only the competition's first continent is used to find the season.
                        var continent = comp.continents[0];

                        foreach (var associd in instance.g_CountryData.Keys)
                        {
                            if (instance.g_CountryData[associd].Popular && CountryData.GetContinent(associd) == continent)
                            {
                                // The season is looked up one month ahead, so the result is the
                                // season the competition will run in.
                                var seasonids = Association.GetAllSeasonIDsForDate(associd, currentdate.AddMonths(1));
                                if (seasonids.Count > 0)
                                {
                                    var newseasonid = seasonids[seasonids.Count - 1];
                                    // Comparing season IDs makes this idempotent: a competition
                                    // already initialised for that season is left alone.
                                    if (comp.SeasonID != newseasonid)
                                    {

                                        LogConsole("Game::initialiseContinentalCompetitions() - continental comp has not been inited yet for the new season (" + newseasonid + ")- initing");
                                        comp.Init(newseasonid);
                                    }
                                    else
                                    {
                                        LogConsole("Game::initialiseContinentalCompetitions() - continental comp has already been inited for new season (" + newseasonid + ") - breaking out");

                                    }
                                    // Only the first popular country on the continent that has a
                                    // season is consulted, whether or not it caused an init.
                                    break;
                                }
                            }
                        }
                    }
                }
            }
        }


        public static void PreFixture(Fixture fixture, DateTime fixturetime)
        {
            PreFixture(fixture, fixturetime, false);
        }

        public static void PreFixture(Fixture fixture, DateTime fixturetime, bool replay)
        {
			short currentUserClubID = GetCurrentUserClubID();
            // A career entry is created the first time the user's club plays, so the season
            // history code can index it by club.
            if (!instance.ManagedProfile.CareerHistory.ContainsKey(currentUserClubID))
            {
                instance.ManagedProfile.CareerHistory.Add(currentUserClubID, new CareerEntry(currentUserClubID, instance.CurrentDate, instance.g_season.SeasonID));
            }
            // In type 2 fixtures both clubs are expected to share an association. A mismatch is
            // only logged and the match still goes ahead.
            if (fixture.competitiontype == 2)
            {
                short associationID = Club.GetAssociationID(fixture.clubid[0]);
                short associationID2 = Club.GetAssociationID(fixture.clubid[1]);
                if (associationID != associationID2)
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
            // Club 0 means no club. This is logged, but preparation continues.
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
            // The previous seed is saved here and restored at the end. The per-fixture seed then
            // only shapes this fixture's rolls, and the main random stream carries on as if this
            // method had not run.
            int seed = instance.Random.GetSeed();
            // Same fixture and kick-off time always give the same seed. Example: Seed 10, epoch
            // seconds 100, clubs 3 and 4 gives (117 * 1234) % 32768 = 144378 - 131072 = 13306.
            int seed2 = (instance.Seed + fixturetime.GetEpochSeconds() + (int)fixture.clubid[0] + (int)fixture.clubid[1]) * 1234 % 32768;
            instance.Random.SetSeed(seed2);
            // A replay reuses the teams already loaded. Ban counts and attendance below are still
            // processed on every call, replays included.
            if (!replay)
            {
                bool helpOn = false;
                int[] array = new int[2];
                int[] array2 = new int[2];
                array[0] = 1;
                array2[0] = 1;
                array[1] = 1;
                array2[1] = 1;
                // Help is turned on only when the current user's club is not one of the two sides.
                if (fixture.clubid[0] == instance.ManagedClub[instance.g_currUser].ClubID || fixture.clubid[1] == instance.ManagedClub[instance.g_currUser].ClubID)
                {
                    helpOn = false;
                }
                else
                {
                    helpOn = true;
                }
                if (fixture.competitiontype == 4)
                {
                    //normal
                    array[0] = 1;
                    array2[0] = 0;
                    array[1] = 1;
                    array2[1] = 0;
                }
                else if (fixture.competitiontype == 5)
                {
                    //defensive
                    array[0] = 0;
                    array2[0] = 2;
                    array[1] = 0;
                    array2[1] = 2;
                }
                else
                {
                    // The strength gap has to exceed 60 before the default settings of 1 and 1
                    // change. The weaker side then gets 0 and 1, and the stronger side gets 1 and
                    // 2.
                    int strength = Team.GetStrength(fixture.clubid[0]);
                    int strength2 = Team.GetStrength(fixture.clubid[1]);
                    if (strength + 60 < strength2)
                    {
                        array[0] = 0;
                        array2[0] = 1;
                        array[1] = 1;
                        array2[1] = 2;
                    }
                    else if (strength > strength2 + 60)
                    {
                        array[0] = 1;
                        array2[0] = 2;
                        array[1] = 0;
                        array2[1] = 1;
                    }
                }
                byte averageRating = Club.GetAverageRating(fixture.clubid[0]);
                byte averageRating2 = Club.GetAverageRating(fixture.clubid[1]);
                // Byte ratings are subtracted as ints, so the two values are exact opposites and
                // can be negative.
                int reputationDifferenceConfidence = (int)(averageRating - averageRating2);
                int reputationDifferenceConfidence2 = (int)(averageRating2 - averageRating);

                // The second array goes in before the first, matching LoadTeam's argument order.
                Team.LoadTeam(instance.g_tm[0], 0, fixture.clubid[0], fixturetime, helpOn, array2[0], array[0], fixture.competitiontype, fixture.competitionid, reputationDifferenceConfidence);
                Team.LoadTeam(instance.g_tm[1], 1, fixture.clubid[1], fixturetime, helpOn, array2[1], array[1], fixture.competitiontype, fixture.competitionid, reputationDifferenceConfidence2);
            }
            else
            {
                LogConsole("Game::prefixture() - this is a replayed game - not loading teams");
            }
            // Every player on both clubs serves one match of a pending ban before this fixture.
            // Entries are removed at zero, so the dictionaries only hold bans still to serve.
            for (int i = 0; i < 2; i++)
            {
                short key = fixture.clubid[i];
				// This loop assumes GetPlayers returns at least NumPlys ids.
				int[] array3 = ClubPlayer.GetPlayers(key).ToArray();
				int numPlys = instance.g_ClubPlayer[key].NumPlys;
                // Competition type 4 uses the continental competition's own ban list. Type 5
                // serves no bans at all. Every other type uses the ban list of the fixture's
                // country association.
                if (fixture.competitiontype == 4)
                {
                    for (int j = 0; j < numPlys; j++)
                    {
                        int num3 = array3[j];
                        if (instance.g_continentalCompetitions[fixture.competitionid].matchban.ContainsKey(num3))
                        {
                            if (instance.g_continentalCompetitions[fixture.competitionid].matchban[num3] > 0)
                            {
                                instance.g_continentalCompetitions[fixture.competitionid].matchban[num3]--;
                            }
                            if (instance.g_continentalCompetitions[fixture.competitionid].matchban[num3] == 0)
                            {
                                instance.g_continentalCompetitions[fixture.competitionid].matchban.Remove(num3);
                            }
                        }
                    }
                }
                else if (fixture.competitiontype != 5)
                {
                    for (int j = 0; j < numPlys; j++)
                    {
                        int num3 = array3[j];
                        if (instance.g_association.ContainsKey(fixture.countryid))
                        {
                            if (instance.g_association[fixture.countryid].MatchBan.ContainsKey(num3))
                            {
                                if (instance.g_association[fixture.countryid].MatchBan[num3] > 0)
                                {
									instance.g_association[fixture.countryid].MatchBan[num3]--;
                                }
								if (instance.g_association[fixture.countryid].MatchBan[num3] == 0)
                                {
									instance.g_association[fixture.countryid].MatchBan.Remove(num3);
                                }
                            }
                        }
                        else
                        {
							LogConsole("WTF");
                        }
                    }
                }
            }
            // This is the stadium capacity used for the cap below. It stays 0 for competition
            // types not handled here.
            int num4 = 0;
            if (fixture.competitiontype == 2)
            {
                fixture.attendance = Economy.CalcMatchAttendance(fixture.clubid[0], fixture.clubid[1], fixturetime);
                fixture.stadiumid = Club.GetStadiumDataID(fixture.clubid[0]);
				num4 = StadiumData.GetSize(fixture.stadiumid);
                byte leaguePosition = Club.GetLeaguePosition(fixture.clubid[0]);
            }
            else if (fixture.competitiontype == 3)
            {
                if (fixture.stadiumid != Club.GetStadiumDataID(fixture.clubid[0]))
                {
					num4 = StadiumData.GetSize(fixture.stadiumid);
                    // A home club playing away from its own stadium is treated as a neutral venue
                    // that fills 99 to 100% of capacity, with no attendance model.
                    fixture.attendance = (int)((double)num4 * instance.Random.GetRand(0.99, 1.0));
                }
                else
                {
                    fixture.attendance = Economy.CalcMatchAttendance(fixture.clubid[0], fixture.clubid[1], fixturetime);
					num4 = StadiumData.GetSize(fixture.stadiumid);
                }
            }
            else if (fixture.competitiontype == 4)
            {
                // The home crowd is raised by 40%. If the away club draws more than that, a
                // quarter of its crowd is added on top.
                fixture.attendance = (int)(Club.GetAttendance(fixture.clubid[0], fixturetime) * 1.4);
                num4 = StadiumData.GetSize(fixture.stadiumid);
                if (Club.GetAttendance(fixture.clubid[1], fixturetime) > fixture.attendance)
                {
                    int num5 = Club.GetAttendance(fixture.clubid[1], fixturetime) / 4;
                    fixture.attendance += num5;
                }
            }
            else if (fixture.competitiontype == 5)
            {
                // This competition type draws a quarter of the normal attendance at the home
                // club's ground.
                fixture.attendance = Economy.CalcMatchAttendance(fixture.clubid[0], fixture.clubid[1], fixturetime) / 4;
				fixture.stadiumid = Club.GetStadiumDataID(fixture.clubid[0]);
				num4 = StadiumData.GetSize(fixture.stadiumid);
            }
			// Adding 750 and then subtracting a roll of 0 to 1500 gives a jitter of -750 to +750,
			// as long as the roll is non-negative.
			fixture.attendance += 750;
			fixture.attendance -= instance.Random.GetRand() % 1501;
            if (fixture.clubid[0] == instance.ManagedClub[instance.g_currUser].ClubID)
            {
                // Fan confidence above 100 counts as 100. Above 80 adds 10%, 50 to 80 adds 5%,
                // above 20 up to 50 removes 5%, and 20 or less removes 10%.
                float num6 = (float)((instance.ManagedProfile.fansConfidence <= 100) ? instance.ManagedProfile.fansConfidence : 100);
                if (num6 > 80f)
                {
                    fixture.attendance += fixture.attendance / 10;
                }
                else if (num6 >= 50f)
                {
                    fixture.attendance += fixture.attendance / 20;
                }
                else if (num6 > 20f)
                {
                    fixture.attendance -= fixture.attendance / 20;
                }
                else
                {
                    fixture.attendance -= fixture.attendance / 10;
                }
				float facilityBoost = Facilities.GetFacilityBoost(63);
                // Facility boosts are applied as whole percentages. A boost of 1.15 becomes
                // *115/100, so 20000 fans become 23000. The fractional part of the percentage is
                // truncated.
                fixture.attendance = fixture.attendance * (int)(100f * facilityBoost) / 100;
				float facilityBoost2 = Facilities.GetFacilityBoost(66);
                fixture.attendance = fixture.attendance * (int)(100f * facilityBoost2) / 100;
            }
			// The crowd is capped at stadium size and then reduced by 0 to 50, so a full ground
			// shows a slightly varying figure.
			if (fixture.attendance >= num4){
				fixture.attendance = num4;
                fixture.attendance = fixture.attendance - instance.Random.GetRand() % 51;
			}
            // The floor is applied after the cap, so a ground smaller than 500, or an unlisted
            // competition type that leaves the size at 0, still ends with 500 to 600.
            if (fixture.attendance < 500) {
                fixture.attendance = instance.Random.GetRand(500, 600);
			}
            // This must stay the last step. Any random call placed after it would draw from the
            // restored stream and break the reproducibility above.
            instance.Random.SetSeed(seed);
        }

        public static void SaveFixtureFromSE(ref Fixture fixture, cMatchStats matchStats, cMatchSetup matchSetup)
        {
            SeFixtureInfo seFixtureInfo = Game.instance.g_fixInfo;
            cPlayerStats[][] array = new cPlayerStats[2][];
            SeFixtureInfo.SeFixtureInfoTeamData[] array2 = new[]
            {
                seFixtureInfo.fixtureInfo.home,
                seFixtureInfo.fixtureInfo.away
            };
            int clubDataID = seFixtureInfo.fixtureInfo.home.clubDataID;
            int clubDataID2 = seFixtureInfo.fixtureInfo.away.clubDataID;
            float num = 0f;
            string[] array3 = {
            "home", 
            "away"
            };
            float[] array4 = new[]
            {
                0f,
                0f
            };
            int num2 = 0;
            int num3 = 0;
            int num4 = 0;
            int num5 = 0;
            int num6 = 0;
            int num7 = 0;
            int num8 = 0;
            int num9 = 0;
            int num10 = 0;
            int num11 = 0;
            int num12 = 0;
            // Zero home possession marks a fixture that has not been filled in yet. This guard
            // keeps a second call from appending goals, cards and subs again.
            if (fixture.possession[0] == 0)
            {
                // calculate possession
                for (int i = 0; i < array3.Length; i++)
                {
                    // Possession is read once per side, home first, to match index 0 and 1 of the
                    // fixture arrays.
                    num += matchStats.teams[array3[i]].poss;
                    array4[i] = matchStats.teams[array3[i]].poss;
                }
                if (num != 0f)
                {
                    // Home possession is rounded and away gets the remainder, so the two always
                    // add up to 100. Example: 312 and 488 give 39 and 61.
                    array4[0] = (float)Math.Round((double)(array4[0] / num * 100f));
                    array4[1] = 100f - array4[0];
                }
                else
                {
                    // If neither side recorded any possession, the split is 50/50 rather than a
                    // division by zero.
                    array4[1] = (array4[0] = 50f);
                }
				for (int j = 0; j < array3.Length; j++)
                {
                    array[j] = matchStats.teams[array3[j]].playerStats;
                    for (int k = 0; k < array[j].Length; k++)
                    {
                        // Match fitness is written back only for players of the user's club, and
                        // only where the engine returned stats for that slot.
                        if (array[j][k] != null && Player.GetClubID(array2[j].players[k].id) == instance.ManagedClub[instance.g_currUser].ClubID)
                        {
                            Player.GetStatus(array2[j].players[k].id).fitness = (byte)array[j][k].fitness;
                        }
                    }
                }
				for (int l = 0; l < array3.Length; l++)
                {
					cTeamStats cTeamStats = matchStats.teams[array3[l]];
                    fixture.score[l] = cTeamStats.score;
                    for (int m = 0; m < cTeamStats.scorerIDs.Count; m++)
                    {
                        int num13 = cTeamStats.scorerIDs[m];
                        List<cScorerInfo> list = cTeamStats.scorerInfo[num13];
                        for (int n = 0; n < list.Count; n++)
                        {
                            Goal newElement = new Goal();
                            // Engine times are in seconds and are rounded up to minutes. 61 s
                            // becomes minute 2, and 0 s stays minute 0.
                            int num14 = (int)Mathf.Ceil(list[n].time / 60f);
                            newElement.time = num14;
                            newElement.playerid = array2[l].players[num13].id;
                            int goalType = list[n].goalType;
                            // Goal type 2 is stored as 1, type 300 as 4, and any other type as 0.
                            if (goalType != 2)
                            {
                                if (goalType != 300)
                                {
                                    newElement.type = 0;
                                }
                                else
                                {
                                    newElement.type = 4;
                                }
                            }
                            else
                            {
                                newElement.type = 1;
                            }
                            fixture.goal.Add(newElement);
                            num2++;
                            int num15 = list[n].assister;
                            // Engine player slots start at 1, so an assister of 0 means the goal
                            // was unassisted.
                            if (num15 != 0)
                            {
                                Assist newElement2 = new Assist();
                                newElement2.playerid = array2[l].players[num15].id;
                                newElement2.time = num14;
                                newElement2.type = 0;
                                fixture.assist.Add(newElement2);
                                num3++;
                            }
                        }
                    }
                    for (int num16 = 0; num16 < cTeamStats.ycIDs.Count; num16++)
                    {
                        int num17 = cTeamStats.ycIDs[num16];
                        List<float> list2 = cTeamStats.ycInfo[num17];
                        for (int num18 = 0; num18 < list2.Count; num18++)
                        {
                            int num19 = (int)Mathf.Ceil(list2[num18] / 60f);
                            GameEvent newElement3 = new GameEvent();
                            newElement3.time = num19;
                            newElement3.playerid = array2[l].players[num17].id;
                            fixture.yellow.Add(newElement3);
                            num4++;
                        }
                    }
                    for (int num20 = 0; num20 < cTeamStats.rcIDs.Count; num20++)
                    {
                        int num21 = cTeamStats.rcIDs[num20];
                        float num22 = cTeamStats.rcInfo[num21];
                        int num23 = (int)Mathf.Ceil(num22 / 60f);
                        GameEvent newElement4 = new GameEvent();
                        newElement4.time = num23;
                        newElement4.playerid = array2[l].players[num21].id;
                        fixture.red.Add(newElement4);
                        num5++;
                    }
                    for (int num24 = 0; num24 < cTeamStats.injIDs.Count; num24++)
                    {
                        int num25 = cTeamStats.injIDs[num24];
                        List<cInjInfo> list3 = cTeamStats.injInfo[num25];
                        int num26 = 0;
                        num9 = -1;
                        num10 = 0;
                        num8 = 0;
                        // Only the longest of a player's injuries is kept. If none has a positive
                        // length, the length stays -1 and the time stays 0.
                        for (int num27 = 0; num27 < list3.Count; num27++)
                        {
                            if (list3[num27].injLen > num8)
                            {
                                num26 = (int)Mathf.Ceil(list3[num27].time / 60f);
                                num9 = list3[num27].injLen;
                                num10 = list3[num27].injType;
                                num8 = num9;
                            }
                        }
                        Injury newElement5 = new Injury();
                        newElement5.playerid = array2[l].players[num25].id;
                        newElement5.time = num26;
                        // The level of facility 64 shortens injuries using integer division. A
                        // 30-day injury lasts 30, 27, 25 or 23 days for levels 0 to 3.
                        switch (Facilities.GetFacilityLevel(64))
                        {
                            case 0:
                                newElement5.length = num9;
                                break;
                            case 1:
                                newElement5.length = num9 - num9 / 10;
                                break;
                            case 2:
                                newElement5.length = num9 - num9 / 6;
                                break;
                            case 3:
                                newElement5.length = num9 - num9 / 4;
                                break;
                        }
                        newElement5.type = num10;
                        fixture.injury.Add(newElement5);
                        num6++;
                    }
                    for (int num28 = 0; num28 < cTeamStats.sub.Count; num28++)
                    {
                        Sub newElement6 = new Sub();
                        newElement6.playeronid = array2[l].players[cTeamStats.sub[num28].playerOn].id;
                        newElement6.playeroffid = array2[l].players[cTeamStats.sub[num28].playerOff].id;
                        newElement6.time = (int)Mathf.Ceil(cTeamStats.sub[num28].time / 60f);
                        fixture.sub.Add(newElement6);
                        num7++;
                    }
                    fixture.possession[l] = (byte)array4[l];
                    fixture.shotsongoal[l] = cTeamStats.shot;
                    fixture.shotsontarget[l] = cTeamStats.shotot;
                    fixture.corners[l] = cTeamStats.corner;
                    Formation newElement7 = new Formation();
                    newElement7.formationid = array2[l].inst.formationid;
                    newElement7.clubid = array2[l].clubDataID;
                    newElement7.time = 0;
                    fixture.formation[l] = newElement7;
                    num11++;
                }
                // Cup shootout scores are stored only after a draw.
                if (fixture.competitiontype == 3 && matchStats.teams["home"].score == matchStats.teams["away"].score)
                {
                    fixture.pen[0] = matchStats.teams["home"].shootout;
                    fixture.pen[1] = matchStats.teams["away"].shootout;
                }
                else if (fixture.competitiontype == 4)
                {
                    // For type 4 the shootout is stored whenever the second-leg details say
                    // penalties are needed.
                    EngineQuick.ContinentalSecondLegDetails continentalSecondLegDetails = EngineQuick.IsContinentalSecondLeg(fixture);
                    if ((continentalSecondLegDetails.isSecondLeg && continentalSecondLegDetails.penaltiesRequired) || continentalSecondLegDetails.penaltiesRequired)
                    {
                        fixture.pen[0] = matchStats.teams["home"].shootout;
                        fixture.pen[1] = matchStats.teams["away"].shootout;
                    }
                }
                // Fixture rows are 0-based while engine slots are 1-based, so row n reads slot n +
                // 1. The first starting rows are starters, and the rest are substitutes.
                for (int num29 = 0; num29 < matchSetup.playerSetup.starting + matchSetup.playerSetup.subs; num29++)
                {
                    fixture.tm1_playerid[num29] = seFixtureInfo.fixtureInfo.home.players[num29 + 1].id;
                    bool flag = false;
                    bool flag2 = false;
                    RNG random = new RNG();
                    if (num29 < matchSetup.playerSetup.starting)
                    {
                        fixture.tm1_timestarted[num29] = 0;
                        flag = true;
                    }
                    else
                    {
                        // A substitute counts as playing only if a sub brought him on. His start
                        // time is that sub's minute.
                        for (int num30 = 0; num30 < matchStats.teams["home"].sub.Count; num30++)
                        {
                            if (matchStats.teams["home"].sub[num30].playerOn == num29 + 1)
                            {
                                fixture.tm1_timestarted[num29] = (short)Mathf.Ceil(matchStats.teams["home"].sub[num30].time / 60f);
                                flag = true;
                                break;
                            }
                        }
                    }
                    if (flag)
                    {
                        for (int num31 = 0; num31 < matchStats.teams["home"].sub.Count; num31++)
                        {
                            if (matchStats.teams["home"].sub[num31].playerOff == num29 + 1)
                            {
                                fixture.tm1_timefinished[num29] = (short)Mathf.Ceil(matchStats.teams["home"].sub[num31].time / 60f);
                                flag2 = true;
                                break;
                            }
                        }
                        // A player never taken off is recorded as finishing at minute 90.
                        if (!flag2)
                        {
                            fixture.tm1_timefinished[num29] = 90;
                        }
                        float num32 = 0f;
                        if (matchStats.teams["home"].playerStats[num29 + 1] != null)
                        {
                            num32 = matchStats.teams["home"].playerStats[num29 + 1].perf;
                        }
                        // A performance outside 0 to 10 becomes 5. The byte cast truncates, so 7.8
                        // is stored as 7.
                        if (num32 < 0f || num32 > 10f)
                        {
                            num32 = 5f;
                        }
                        fixture.tm1_performance[num29] = (byte)num32;
                    }
                    else
                    {
                        // Players who never came on are marked with -1 times and 0 performance.
                        fixture.tm1_timestarted[num29] = -1;
                        fixture.tm1_timefinished[num29] = -1;
                        fixture.tm1_performance[num29] = 0;
                    }
                    fixture.tm2_playerid[num29] = seFixtureInfo.fixtureInfo.away.players[num29 + 1].id;
                    flag = false;
                    flag2 = false;
                    if (num29 < matchSetup.playerSetup.starting)
                    {
                        fixture.tm2_timestarted[num29] = 0;
                        flag = true;
                    }
                    else
                    {
						for (int num33 = 0; num33 < matchStats.teams["away"].sub.Count; num33++)
                        {
							if (matchStats.teams["away"].sub[num33].playerOn == num29 + 1)
                            {
                                fixture.tm2_timestarted[num29] = (short)Mathf.Ceil(matchStats.teams["away"].sub[num33].time / 60f);
                                flag = true;
                                break;
                            }
                        }
                    }
                    if (flag)
                    {
                        for (int num34 = 0; num34 < matchStats.teams["away"].sub.Count; num34++)
                        {
                            if (matchStats.teams["away"].sub[num34].playerOff == num29 + 1)
                            {
                                fixture.tm2_timefinished[num29] = (short)Mathf.Ceil(matchStats.teams["away"].sub[num34].time / 60f);
                                flag2 = true;
                                break;
                            }
                        }
                        if (!flag2)
                        {
                            fixture.tm2_timefinished[num29] = 90;
                        }
                        float num35 = 0f;
                        if (matchStats.teams["away"].playerStats[num29 + 1] != null)
                        {
                            num35 = matchStats.teams["away"].playerStats[num29 + 1].perf;
                        }
                        if (num35 < 0f || num35 > 10f)
                        {
                            num35 = 5f;
                        }
                        fixture.tm2_performance[num29] = (byte)num35;
                    }
                    else
                    {
                        fixture.tm2_timestarted[num29] = -1;
                        fixture.tm2_timefinished[num29] = -1;
                        fixture.tm2_performance[num29] = 0;
                    }
                }
                // Man of the match is chosen from the completed fixture, so it has to come after
                // every row above has been filled.
                fixture.manofmatch = FindSeMoM(fixture);
            }
        }
    }
}
