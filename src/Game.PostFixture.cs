/*
 * Applies the results of a played fixture to the rest of the game and answers schedule queries
 * about unplayed fixtures. PostFixture runs its steps in a fixed order: managed-club bookkeeping,
 * low-fitness reporting, injury registration, suspensions, then revenue, board confidence and
 * morale, and finally cup, continental or playoff progression. The user's club
 * (ManagedClub[g_currUser]) decides which of these steps apply and whether messages are posted;
 * replays and fixtures older than 180 minutes record data without posting news. The schedule
 * helpers walk instance.g_season.Schedule and treat a fixture whose possession[0] is 0 as
 * unplayed. A few small lookups cover transfer profiles, loan dates, manager award points and
 * award start dates.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq; //to use ToList<Player>; on arrays

//Stores game-wide properties, such as the master clock
namespace cyberio {
    public partial class Game : MonoBehaviour {

        /// <summary>
        /// Replay callers pass replay = true. In that case injuries and bans are still stored, but
        /// no messages, revenue, board confidence or morale changes are applied. The managed-club
        /// steps need instance.ManagedClub[g_currUser] to exist, because it is read on every path.
        /// </summary>
        public static void PostFixture(Fixture fixture, DateTime fixturetime, bool replay) {
            LogConsole("Game::PostFixture() - " + fixture.clubid[0] + " v " + fixture.clubid[1] + " fixturetime: " + fixturetime + " replay: " + replay);

            // A possession of 0 on either side is the same "not yet played" marker that the
            // schedule scans below test on possession[0].
            if (fixture.possession[0] == 0 || fixture.possession[1] == 0) {
                LogConsole("Game::PostFixture() - called for a fixture that has not yet been played");
                if (fixture.clubid[0] == instance.ManagedClub[instance.g_currUser].ClubID || fixture.clubid[1] == instance.ManagedClub[instance.g_currUser].ClubID) {
                    fixture.possession[0] = 50;
                    fixture.possession[1] = 50;
                    int homeaway = (fixture.clubid[0] == instance.ManagedClub[instance.g_currUser].ClubID) ? 0 : 1;
                    fixture.score[homeaway] = 5;
                    fixture.score[1 - homeaway] = 0;
                }
            }

            bool isRandomMatch = false;
            if (fixture.competitiontype == Constants.COMPETITION_TYPE_RANDOM_MATCH) {
                isRandomMatch = true;
            }

            // clubIndex is the user's side in the fixture (0 home, 1 away), and theOtherClubIndex
            // is the opponent's side. clubIndex stays -1 when the user's club did not take part.
            // That -1 turns off every user-only step below, and it leaves playerclubpids null.
            short playerClubId = instance.ManagedClub[instance.g_currUser].ClubID;
            int clubIndex = -1;
            int theOtherClubIndex = -1;
            if (fixture.clubid[0] == playerClubId) {
                clubIndex = 0;
                theOtherClubIndex = 1;
            }
            else if (fixture.clubid[1] == playerClubId) {
                clubIndex = 1;
                theOtherClubIndex = 0;
            }
            List<int> playerclubpids = null;
            bool playreminjure = true;
            short associationId = Club.GetAssociationID(playerClubId);

            if (clubIndex != -1) {
                //add player injuries
                playerclubpids = Club.GetPlayers(playerClubId, fixturetime);
                // LatestFixturePlayedDate is only moved forward. Posting a fixture dated before it
                // leaves the stored date unchanged.
                if (fixturetime < instance.ManagedClub[instance.g_currUser].LatestFixturePlayedDate) {
                    //refd_match played is older than most recent match played. i.e. don't post messages for old matches
                    playreminjure = false;
                }
                else {
                    instance.ManagedClub[instance.g_currUser].LatestFixturePlayedDate = fixturetime;
                }

                //delete any 'fixtures to win' messages as they have been won or lost now.
                List<Message> messages = instance.ManagedClub[instance.g_currUser].messages;
                // RemoveAt shifts later items down by one, so i is stepped back to recheck the
                // same index. For example, with type-1009 messages at indexes 2 and 3, the second
                // one moves to index 2 and would be skipped without the i--.
                for (int i = 0; i < messages.Count; i++) {
                    if (messages[i].Type == 1009) {
                        messages.RemoveAt(i);
                        i--;
                    }
                }

                //recalculate club budgets, as injuries will affect player wages.
                cyberio.ManagedClub.RecalculateBudgets(instance.ManagedClub[instance.g_currUser], false);
            }

            //report on players with low fitness
            //only when match is posted, and posted by the player
            if (fixture.clubid[0] == instance.ManagedClub[instance.g_currUser].ClubID || fixture.clubid[1] == instance.ManagedClub[instance.g_currUser].ClubID) {
                // Picks the user's side of the team sheet: tm1_playerid when the club is at home,
                // tm2_playerid when away.
                int[] tpids = (fixture.clubid[0] == instance.ManagedClub[instance.g_currUser].ClubID) ? fixture.tm1_playerid : fixture.tm2_playerid;
                ListInt lowfitnesspids = new ListInt();
                foreach (int tpid in tpids) {
                    bool tpidgotinjurylater = false;
                    //find out if this team player was injured (later) in this fixture
                    for (int j = 0; j < fixture.injury.Count; j++) {
                        if (tpid == fixture.injury[j].playerid) {
                            tpidgotinjurylater = true;
                        }
                    }
                    // A player counts as low-fitness below 65 only if they were not injured in
                    // this fixture. Injured players are handled by the injury loop below instead.
                    if (Player.GetStatus(tpid).fitness < 65 && !tpidgotinjurylater) {
                        lowfitnesspids.Add(tpid);
                    }
                }
                // All low-fitness players go into one message of type 1011 rather than one message
                // each.
                if (lowfitnesspids.Count() > 0) {
                    Messages.Add(1011, new object[] { lowfitnesspids });
                }
            }


            //player injuries
            for (int i = 0; i < fixture.injury.Count; i++) {
                int pid = fixture.injury[i].playerid;
                // associationId is the user's club association. Injuries to players from any other
                // association are not stored at all.
                if (Player.GetAssociationID(pid) != associationId) {
                    continue;
                }  // don't log injuries for players from other associations (continental comps)
                // This is the injury end date, not the day of the injury: the fixture time plus
                // injury length in days. For example, length 14 gives a date two weeks after
                // kick-off, at the same time of day.
                DateTime dateinjured = fixturetime.AddDays((double)fixture.injury[i].length);
                int injuryType = fixture.injury[i].type;
                // InjuryStart, InjuryEnd and InjuryType are three parallel lists per player. They
                // are always added to together, so entry n in each list describes the same injury.
                if (!instance.g_injuredPlayers.InjuryStart.ContainsKey(pid)) {
                    instance.g_injuredPlayers.InjuryStart.Add(pid, new ListDate());
                    instance.g_injuredPlayers.InjuryStart[pid].Add(fixturetime);
                    instance.g_injuredPlayers.InjuryEnd.Add(pid, new ListDate());
                    instance.g_injuredPlayers.InjuryEnd[pid].Add(dateinjured);
                    instance.g_injuredPlayers.InjuryType.Add(pid, new ListInt());
                    instance.g_injuredPlayers.InjuryType[pid].Add(injuryType);
                }
                else {
                    // An injury that already has an entry starting at this fixture time is not
                    // added again. Posting the same fixture twice, as a replay does, therefore
                    // leaves one record.
                    if (!instance.g_injuredPlayers.InjuryStart[pid].Contains(fixturetime)) {
                        instance.g_injuredPlayers.InjuryStart[pid].Add(fixturetime);
                        instance.g_injuredPlayers.InjuryEnd[pid].Add(dateinjured);
                        instance.g_injuredPlayers.InjuryType[pid].Add(injuryType);
                    }
                }
                //only report the injury if it happened in the last few hours
                if (clubIndex != -1 && !replay && playerclubpids.Contains(pid)) {
                    // The 180-minute window means only fixtures that finished within the last
                    // three hours of game time post injury news or lose fitness.
                    if ((instance.CurrentDate - fixturetime).TotalMinutes < 180) {
                        // After the injury message, a second message of type 220 is added when the
                        // injury lasts more than 60 days.
                        Messages.Add(105, new object[] { pid, fixture.clubid[theOtherClubIndex], fixture.injury[i].length, dateinjured, injuryType });
                        if (fixture.injury[i].length > 60) {
                            Messages.Add(220, new object[] { pid });
                        }
                        //reduce the players fitness by some amount in response to injury
                        PlayerStatusInfo psi = Player.GetStatus(pid);
                        // Worked example: fitness 80 with a 14-day injury gives 80 - 10 = 70, then
                        // 70 - 15 = 55. Fitness 60 with a 20-day injury gives 50, then 50 - 21 =
                        // 29, which is below 40 and so becomes 40 plus 0-9. Players at 50 or below
                        // are left untouched.
                        if (psi.fitness > 50) {
                            psi.fitness -= 10; //flat reduction
                            psi.fitness = (byte)Math.Max(0, psi.fitness - (fixture.injury[i].length + 1)); //based on length
                            if (psi.fitness < 40) {
                                psi.fitness = (byte)(40 + instance.Random.GetRand() % 10);
                            }
                        }
                    }
                }
            }


            // Random matches never produce suspensions.
            if (isRandomMatch == false) {
                //get a suspension for matches
                instance.g_recentbans = new List<int>();
                for (int i = 0; i < fixture.red.Count; i++) {
                    int pid = fixture.red[i].playerid;
                    // A straight red costs 3 matches. If the same player also has two yellow cards
                    // in this fixture, the red is treated as a second booking and the ban drops to
                    // 1. A single yellow leaves it at 3.
                    byte numMatchBans = 3; //3 fixtures for a straight red
                    int numYellows = 0;
                    for (int j = 0; j < fixture.yellow.Count; j++) {
                        if (fixture.yellow[j].playerid == pid) {
                            numYellows++;
                            if (numYellows >= 2) {
                                numMatchBans = 1; //1 match ban for a red wit 2 yellows
                                break;
                            }
                        }
                    }
                    // Continental bans are stored per competition, keyed by competitionid. All
                    // other bans go to the association given by fixture.countryid. In both cases
                    // an existing ban for the player is replaced, not added to.
                    if (fixture.competitiontype == Constants.COMPETITION_TYPE_CONTINENTAL) {
                        if (instance.g_continentalCompetitions[fixture.competitionid].matchban.ContainsKey(pid)) {
                            instance.g_continentalCompetitions[fixture.competitionid].matchban[pid] = numMatchBans;
                        }
                        else {
                            instance.g_continentalCompetitions[fixture.competitionid].matchban.Add(pid, numMatchBans);
                        }
                        instance.g_recentbans.Add(pid);
                    }
                    else {
                        if (instance.g_association[fixture.countryid].MatchBan.ContainsKey(pid)) {
                            instance.g_association[fixture.countryid].MatchBan[pid] = numMatchBans;
                        }
                        else {
                            instance.g_association[fixture.countryid].MatchBan.Add(pid, numMatchBans);
                        }
                        instance.g_recentbans.Add(pid);
                    }
                    //only report the ban if it happened in the last few hours
                    if (clubIndex != -1 && !replay && playerclubpids.IndexOf(pid) != -1) {
                        if ((instance.CurrentDate - fixturetime).TotalMinutes < 180) {
                            Messages.Add(106, new object[] { pid, fixture.clubid[theOtherClubIndex], numMatchBans, fixture.competitiontype });
                        }
                    }
                }
            }

            // Money, board confidence and morale only change for a live post of the user's own
            // fixture within 180 minutes. Posting it again as a replay cannot pay out a second
            // time.
            if (clubIndex != -1 && !replay) {
                if ((instance.CurrentDate - fixturetime).TotalMinutes < 180) {
                    //add revenue for a match that's just occurred
                    //only for player's team and only for matches posted while they're playing it (fixturetime)

                    double gatereceipts, tvrevenue, sponsor, merch, otherincome, maintenancecosts;
                    // Only home games start with gate, sponsor, merchandise and other income. Away
                    // games start at zero and can only gain the league TV and sponsor terms or the
                    // cup gate set further down.
                    if (fixture.clubid[0] == playerClubId) { //home game
                        float ticketcapboost = Facilities.GetFacilityBoost(56);
                        float merchboost = Facilities.GetFacilityBoost(59);
                        float sponshipboost = Facilities.GetFacilityBoost(63);
                        // One fifth of the attendance is removed before pricing. With attendance
                        // 10000, ticket price 20 and every facility boost at 1.0: (10000 - 2000) *
                        // 20 * 1.6 = 256000.
                        gatereceipts = ((float)fixture.attendance - (float)(fixture.attendance / 100 * 20)) * (instance.ManagedClub[instance.g_currUser].TicketPrice * sponshipboost) * 1.6 * merchboost;
                        // Using the same figures with boosts at 1.0, sponsor = 10000 * 20 * 0.56 =
                        // 112000, merch = 32000 and other income = 10000.
                        sponsor = ((float)fixture.attendance * instance.ManagedClub[instance.g_currUser].TicketPrice * 0.56) * ticketcapboost;
                        merch = ((float)fixture.attendance * instance.ManagedClub[instance.g_currUser].TicketPrice * 0.16) * ticketcapboost * merchboost;
                        otherincome = ((float)fixture.attendance * instance.ManagedClub[instance.g_currUser].TicketPrice * 0.05) * merchboost;
                        tvrevenue = 0;
                        
                        float NumDays = Facilities.GetFacilityBoost(72);
                        // The maintenance base is 23% of the ticket value, scaled by the boost
                        // read into NumDays and doubled. Each following boost b then scales the
                        // cost by (2 - b): b = 1.1 cuts it by 10%, b = 1.0 leaves it alone, and b
                        // = 0.9 raises it by 10%.
                        maintenancecosts = (((float)fixture.attendance * instance.ManagedClub[instance.g_currUser].TicketPrice) * 0.23) * NumDays * 2;
                        float FixedGamePriceChange = Facilities.GetFacilityBoost(66);
                        maintenancecosts -= maintenancecosts * (FixedGamePriceChange - 1);
                        float FixedStaffCosts = Facilities.GetFacilityBoost(65);
                        maintenancecosts -= maintenancecosts * (FixedStaffCosts - 1);
                    }
                    else {
                        gatereceipts = 0;
                        sponsor = 0;
                        merch = 0;
                        otherincome = 0;
                        tvrevenue = 0;
                        maintenancecosts = 0;
                    }

                    // League games scale sponsor and the club's TvMoney by two further facility
                    // boosts. Cup games replace gate receipts with half of attendance times the
                    // home club's ticket price, and this applies even to the away side.
                    // Continental games earn no gate.
                    if (fixture.competitiontype == (int)Fixture.CompetitionTypes.LeagueFixture) {
                        float FixedGatePriceValue = Facilities.GetFacilityBoost(58);
                        float fixedawaygatechange = Facilities.GetFacilityBoost(60);
                        sponsor = sponsor * FixedGatePriceValue * fixedawaygatechange;
                        tvrevenue = instance.ManagedClub[instance.g_currUser].TvMoney * FixedGatePriceValue * fixedawaygatechange;
                    }
                    else if (fixture.competitiontype == Constants.COMPETITION_TYPE_CUP) {
                        gatereceipts = fixture.attendance * Economy.CalcClubTicketPrice(fixture.clubid[0], instance.CurrentDate) * 0.50;
                    }
                    else if (fixture.competitiontype == Constants.COMPETITION_TYPE_CONTINENTAL) {
                        gatereceipts = 0;
                    }
                    //increase balance
                    double addmoney = gatereceipts + tvrevenue + sponsor + merch + otherincome;

                    // Maintenance is only subtracted from the balance. The income lines and the
                    // maintenance line are each recorded separately on the current balance sheet.
                    double netmoney = addmoney - maintenancecosts;

                    // Without a current balance sheet, neither the sheet nor Balance changes, so
                    // the match income is not applied anywhere.
                    if (instance.ManagedClub[instance.g_currUser].BalanceSheet != null && instance.ManagedClub[instance.g_currUser].BalanceSheet[instance.ManagedClub[instance.g_currUser].CurrentBalanceSheet] != null) {
                        instance.ManagedClub[instance.g_currUser].BalanceSheet[instance.ManagedClub[instance.g_currUser].CurrentBalanceSheet].GateReceipts += gatereceipts;
                        instance.ManagedClub[instance.g_currUser].BalanceSheet[instance.ManagedClub[instance.g_currUser].CurrentBalanceSheet].TVRevenue += tvrevenue;
                        instance.ManagedClub[instance.g_currUser].BalanceSheet[instance.ManagedClub[instance.g_currUser].CurrentBalanceSheet].Sponsor += sponsor;
                        instance.ManagedClub[instance.g_currUser].BalanceSheet[instance.ManagedClub[instance.g_currUser].CurrentBalanceSheet].Merchandise += merch;
                        instance.ManagedClub[instance.g_currUser].BalanceSheet[instance.ManagedClub[instance.g_currUser].CurrentBalanceSheet].OtherIncome += otherincome;
                        instance.ManagedClub[instance.g_currUser].BalanceSheet[instance.ManagedClub[instance.g_currUser].CurrentBalanceSheet].GroundMaintenance += maintenancecosts;

                        instance.ManagedClub[instance.g_currUser].Balance += netmoney;
                    }
                    //store the change in board confidence
                    if (fixture.score[clubIndex] > fixture.score[theOtherClubIndex]) {
                        instance.g_boardConfidencePercentage += instance.Random.GetRand(1, 10);
                    }
                    else if (fixture.score[clubIndex] < fixture.score[theOtherClubIndex]) {
                        instance.g_boardConfidencePercentage -= instance.Random.GetRand(1, 10);
                    }
                    if (instance.g_boardConfidencePercentage > 100) {
                        instance.g_boardConfidencePercentage = 100;
                    }
                    else if (instance.g_boardConfidencePercentage < 0) {
                        instance.g_boardConfidencePercentage = 0;
                    }

                    //player morale - home or away wins and defeats
                    if (fixture.competitiontype != Constants.COMPETITION_TYPE_RANDOM_MATCH) {
                        int numplayersinfixture = playerclubpids.Count;
                        Constants.MatchOutcome outcome = Constants.MatchOutcome.Drawn;
                        // outcome is taken from the user's side. For example, 2-1 with clubIndex 1
                        // gives Lost.
                        if (fixture.score[0] != fixture.score[1]) {
                            if (fixture.score[0] > fixture.score[1]) {
                                outcome = (Constants.MatchOutcome)((clubIndex == 0) ? Constants.MatchOutcome.Won : Constants.MatchOutcome.Lost);
                            }
                            else {
                                outcome = (Constants.MatchOutcome)((clubIndex == 1) ? Constants.MatchOutcome.Won : Constants.MatchOutcome.Lost);
                            }
                        }
                        bool isbigmatch = Fixture.IsBigMatch(fixture);
                        //to rank players and find top 15
                        playerclubpids.Sort(CustomSort.SortByRatingDesc); //note: doesn't look at weekly form to reflect current fit players, but is a reasonable shortcut.
                        List<int> playerclubpidsTop15 = playerclubpids.Take(15).ToList<int>();
                        LogConsole("Debug Match Morale Change. Big Match = " + ((isbigmatch) ? "Yes" : "No"));
                        // Every player in the whole squad is visited, not just the starters. Those
                        // who did not play can still change morale through the last branch.
                        for (int i = 0; i < numplayersinfixture; i++) {
                            int pid = playerclubpids[i];

                            ///// NOTE ///// In this example, playerclubpidsTop15 only contains 15 players, which are from our whole squad, so will not all be playing necessarily.
                            ///// Also, this list is mixed - it contains the top 15 rated players in the whole squad, but wouldn't necessarily contain the best players of the formation/pitch positions used in the match
                            ///// e.g., if the match was played with no wingers, would they be unaffected in the morale changes simply because they didn't play in the match?

                            int performanceindex = (clubIndex == 0) ? Array.IndexOf(fixture.tm1_playerid, pid) : Array.IndexOf(fixture.tm2_playerid, pid);
                            // performanceindex is -1 for anyone not on the user's team sheet.
                            // Their performance then stays 0, which the code below treats as "did
                            // not play".
                            bool pidintop15 = (playerclubpidsTop15.IndexOf(pid) > -1);

                            bool pidisavailable = true; //only used in big games
                            int performance = 0;
                            int performanceoutcome = 0;
                            if (performanceindex > -1) {
                                performance = (clubIndex == 0) ? fixture.tm1_performance[performanceindex] : fixture.tm2_performance[performanceindex];
                            }

                            if (performance > 0) {
                                // For players who played, performanceoutcome is +1 for a win, -1
                                // for a loss and 0 for a draw. For non-players it stays 0 unless a
                                // big-match rule sets it.
                                performanceoutcome = (outcome == Constants.MatchOutcome.Drawn) ? 0 : ((int)outcome == ((int)Constants.MatchOutcome.Won)) ? 1 : -1;
                            }
                            if (isbigmatch) {
                                // In big matches, a top-15 player who did not play gets -1, but
                                // only if they were available (not injured and not suspended). A
                                // player outside the top 15 who did play gets +1 unless the match
                                // was lost.
                                if (pidintop15 && performance == 0) {
                                    //tough luck. player not playing in a big game
                                    pidisavailable = (!Player.IsInjured( pid, instance.CurrentDate ) && !Player.IsSuspended( pid, instance.ManagedClub[0].AssociationID, fixture.competitiontype, fixture.competitionid ));
                                    if (pidisavailable) {
                                        performanceoutcome = -1;
                                    }
                                }
                                else if (!pidintop15 && performance > 0) {
                                    //bonus for player coming into big game, as long as it wasn't a defeat
                                    if (outcome != Constants.MatchOutcome.Lost) {
                                        performanceoutcome = 1;
                                    }
                                }
                            }

                            // The checks are a ladder, and only the first match applies. A red
                            // card gives -2. An injury gives -1. Performance 9 or more gives +1.
                            // Performance up to 4 gives -1. Performance 5 gives -1 with a 1-in-3
                            // chance. Performance 6 to 8 falls through to the outcome-based
                            // change.
                            if (performance > 0) //match performance has some bearing on morale
                            {
                                //check for yellow, red or injury
                                bool playergotred = false;
                                for (int j = 0; j < fixture.red.Count; j++) {
                                    if (fixture.red[j].playerid == pid) {
                                        playergotred = true;
                                        break;
                                    }
                                }
                                bool playergotinjured = false;
                                for (int j = 0; j < fixture.injury.Count; j++) {
                                    if (fixture.injury[j].playerid == pid) {
                                        playergotinjured = true;
                                        break;
                                    }
                                }

                                //red and injury in a fixture lead to morale loss
                                if (playergotred) {
                                    Player.ChangeMorale(playerclubpids[i], -2, true);
                                }
                                else if (playergotinjured) {
                                    Player.ChangeMorale(playerclubpids[i], -1, true);
                                }
                                else if (performance >= 9) { //great game
                                    Player.ChangeMorale(playerclubpids[i], 1, true);
                                }
                                else if (performance > 0 && performance < 6) {
                                    //awful or very average game
                                    if (performance <= 4) {
                                        Player.ChangeMorale(playerclubpids[i], -1, true);
                                    }
                                    else if (instance.Random.GetRand() % 3 == 0) {
                                        Player.ChangeMorale(playerclubpids[i], -1, true);
                                    }
                                }
                                else {
                                    //if not great or poor, change morale depending on match outcome
                                    if (performanceoutcome != 0) {
                                        // The outcome change applies with a 1-in-chancetoignore
                                        // chance. That is 1 in 10 normally; in big matches it is 1
                                        // in 2 for top-15 players, and certain for everyone else
                                        // because GetRand() % 1 is always 0.
                                        int chancetoignore = 10;
                                        if (isbigmatch) {
                                            chancetoignore = pidintop15 ? 2 : 1;
                                        }
                                        if (instance.Random.GetRand() % chancetoignore == 0) {
                                            Player.ChangeMorale(playerclubpids[i], performanceoutcome, true);
                                        }
                                    }
                                }
                            }
                            else if (performanceoutcome != 0 && instance.Random.GetRand() % 2 == 0) { //just a bit of variation based on fixture outcome
                                Player.ChangeMorale(playerclubpids[i], performanceoutcome, true);
                            }
                        }
                    }
                }
            }

            //now handle knock-out style cups, where fixtures are impacted/added based on results
            //if necessary
            if (fixture.competitiontype == Constants.COMPETITION_TYPE_CUP) {
                Cup.PostFixture(fixture, fixturetime, replay);
            }
            else if (fixture.competitiontype == Constants.COMPETITION_TYPE_CONTINENTAL) {
                ContinentalComp.PostFixture(fixture, fixturetime);
            }
                

            //ADD TO PROMOTED CLUBS FOR ALL PLAYOFFS (incl championship)
            else if (fixture.competitiontype == Constants.COMPETITION_TYPE_PROMOTION_PLAYOFF) {
                // With two ties left, the later one is dropped from this local list only, so the
                // winner is written into the first remaining tie. When exactly one remains, the
                // aggregate winner fills the empty slot (club id 0). When the winner becomes the
                // home side, the stadium is set to theirs too.
                List<Fixture> unplayedFixturesInPlayoffs = instance.g_season.Schedule.GetAllPromotionPlayoffUnplayedFixtures(fixture.competitionid);
                //If there are 2 fixtures left then remove the finals one, simply because that is handled better later
                if (unplayedFixturesInPlayoffs.Count == 2) {
                    unplayedFixturesInPlayoffs.RemoveAt(1);
                }

                if (unplayedFixturesInPlayoffs.Count == 1) {
                    short clubIdWinner = League.GetPromotionPlayoffAggWinner(fixture.competitionid, fixture.clubid);
                    //From here we need to update the other fixture (if there are any left), done after this block

                    //Determine which team is the home team of the next fixture, and make sure the stadiumID is correct
                    if (unplayedFixturesInPlayoffs[0].clubid[0] == 0) {
                        unplayedFixturesInPlayoffs[0].clubid[0] = clubIdWinner;
                        unplayedFixturesInPlayoffs[0].stadiumid = Club.GetStadiumDataID(clubIdWinner);
                    }
                    else {
                        unplayedFixturesInPlayoffs[0].clubid[1] = clubIdWinner;
                    }
                }
                else if (unplayedFixturesInPlayoffs.Count == 0) {
                    //Should only arrive here if it's the final
                    short winnerClubId = 0;
                    // In the final, the winner is decided by goals plus penalties. If those are
                    // level, the home club is taken as the winner.
                    if (fixture.score[0] + fixture.pen[0] > fixture.score[1] + fixture.pen[1]) {
                        winnerClubId = fixture.clubid[0];
                    }
                    else if (fixture.score[0] + fixture.pen[0] < fixture.score[1] + fixture.pen[1]) {
                        winnerClubId = fixture.clubid[1];
                    }
                    else {
                        winnerClubId = fixture.clubid[0];
                    }

                    //Could take the actual season, but would require an extra call, and Season.CreateOrGetSeasonLog uses current season anyways
                    LeagueData currentLeague = instance.g_LeagueData[fixture.competitionid];
                    List<string> seasonIds = Association.GetAllSeasonIDsForDate(currentLeague.AssociationID, instance.CurrentDate);
                    // The last season id returned for the current date is used as the season to
                    // record into.
                    string seasonId = seasonIds[seasonIds.Count - 1];
                    SeasonLog seasonLogItem = Season.CreateOrGetSeasonLog(currentLeague.AssociationID, seasonId);
                    //Since it's the winning team, it finds the promotion number from the league (with league getting rounded up 
                    //if there's an uneven number of promoted teams), simply because the final loser will be the one in the extra promotion spot
                    int winnerIndex = currentLeague.NumPromoted - 1;
                    seasonLogItem.Leagues[currentLeague.Division - 1].PromotedClubs[winnerIndex] = winnerClubId;
                }
            }
            //ADD TO LOST CLUBS FOR ALL PLAYOFFS (incl championship)
            else if (fixture.competitiontype == Constants.COMPETITION_TYPE_RELEGATION_PLAYOFF) {
                // Relegation playoffs only record a result once no ties are left. The aggregate
                // loser is then written to the last relegation slot, RelegatedClubs[NumRelegated -
                // 1].
                List<Fixture> unplayedFixturesInPlayoffs = instance.g_season.Schedule.GetRelegationPlayoffUnplayedFixtures(fixture.competitionid);
                //If there are no fixtures left then we've arrived to the final, and an additional check is necessary to get the loser
                if (unplayedFixturesInPlayoffs.Count == 0) {
                    short clubIdLoser = League.GetRelegationPlayoffAggLoser(fixture.competitionid, fixture.clubid);

                    //Could take the actual season, but would require an extra call, and Season.CreateOrGetSeasonLog uses current season anyways
                    LeagueData currentLeague = instance.g_LeagueData[fixture.competitionid];
                    List<string> seasonIds = Association.GetAllSeasonIDsForDate(currentLeague.AssociationID, instance.CurrentDate);
                    string seasonId = seasonIds[seasonIds.Count - 1];
                    SeasonLog seasonLogItem = Season.CreateOrGetSeasonLog(currentLeague.AssociationID, seasonId);
                    //Since it's the loser, it takes the number of teams relegated directly as it will be in the extra relegation spot
                    int loserIndex = currentLeague.NumRelegated - 1;
                    seasonLogItem.Leagues[currentLeague.Division - 1].RelegatedClubs[loserIndex] = clubIdLoser;
                }
            }
            //remove old messages
            if (!replay && Fixture.IsFixtureForClub(fixture, GetCurrentUserClubID()))
            {
                RandomEvent.ClearOldMessages();
            }
        }
        
        //added this so I can log debug info in the console. Need to understand why certain players morale changes in a game, and why they do/don't
        private static void _DebugMatchDayMoraleChange(int playerId, bool isAvailable, int moraleChange, bool isTopPlayer, bool isBigMatch, Constants.MatchOutcome outcome, int performance, int matchEventMorale) {
            // matchEventMorale 0 describes an outcome-based change, with the big-match cases
            // overriding the plain text. Codes 1 to 5 describe red card, injury, great, awful and
            // bad games. Any other code produces "Error". The text is written out through
            // LogConsole together with the player's name and performance.
            string debug = string.Empty;
            if (matchEventMorale == 0) {
                debug = performance == 0 ? "Did not participate in match, so is no change in morale. " : ("Played in match which is the team " + (outcome == Constants.MatchOutcome.Drawn ? "Drawn, so no change in morale (" + moraleChange + ")" : (((int)outcome) == (int)Constants.MatchOutcome.Won ? "Won, so chance to increase in morale (" + moraleChange + ")" : "Lost, so chance to decrease in morale (" + moraleChange + ")")) + ".");
                if (isBigMatch && performance == 0 && isTopPlayer && isAvailable) {
                    debug = "Is a top player who did not participate in a big game, so chance to decrease in morale (" + moraleChange + ")";
                }
                else if (isBigMatch && performance > 0 && outcome != Constants.MatchOutcome.Lost && !isTopPlayer) {
                    debug = "Is not a top player who played a part in a big game, which wasn't a defeat, so increase in morale (" + moraleChange + ")";
                }
            }
            else {
                switch (matchEventMorale) {
                    default:
                        debug = "Error";
                        break;
                    case 1:
                        debug = "Player was sent off in the match, so decrease morale (" + moraleChange + ")";
                        break;
                    case 2:
                        debug = "Player was injured in the match, so decrease morale (" + moraleChange + ")";
                        break;
                    case 3:
                        debug = "Player had a great game, so increase morale (" + moraleChange + ")";
                        break;
                    case 4:
                        debug = "Player had an awful game, so decrease morale (" + moraleChange + ")";
                        break;
                    case 5:
                        debug = "Player had an bad game, so POSSIBLY decrease morale (" + moraleChange + ")";
                        break;
                }
            }
            LogConsole(Player.GetName(playerId, false) + " (" + playerId + "). perf = " + performance + ". " + debug);
        }


        /// <summary>
        /// Get an unplayed fixture for the given club. If & only if there is a fixture on the given date, return it; otherwise return null.
        /// </summary>
        public static Fixture ClubHasUnplayedMatchToday(int clubid)
        {
            // Shortcut that runs the date-based search below with the game's current date.
            return ClubHasUnplayedMatchOnDate(clubid, instance.CurrentDate);
        }

        /// <summary>
        /// Club id 0 is the empty-slot value used by the playoff code, so it never matches a
        /// fixture.
        /// </summary>
        public static Fixture ClubHasUnplayedMatchOnDate(int clubid, DateTime thedate) {
            if (clubid == 0) { return null; }
            DateTime truncatedate = Helpers.TruncateDate(thedate);
            DateTime lastsecondofcurrentdate = truncatedate.AddDays(1);
            lastsecondofcurrentdate.AddSeconds(-60);
            FixtureSetList schedule = instance.g_season.Schedule.schedule;
            // Schedule sets are scanned in order, and the search stops at the first set dated at
            // or after the next midnight. This early stop treats the schedule as sorted by date.
            // Sets from the truncated day's midnight up to before the next midnight are searched.
            for (int i = schedule.Count(), j = 0; j < i; j++) {
                if (schedule[j].Date >= lastsecondofcurrentdate) {
                    return null;
                }
                if (schedule[j].Date >= truncatedate && schedule[j].Date <= lastsecondofcurrentdate) {
                    List<Fixture> fixtures = schedule[j].Fixtures;
                    for (int k = fixtures.Count, l = 0; l < k; l++) {
                        Fixture fixture = fixtures[l];
                        // possession[0] == 0 marks a fixture as unplayed. The first unplayed
                        // fixture involving the club in the first matching set is returned.
                        if (fixture.possession[0] == 0) {
                            if (fixture.clubid[0] == clubid || fixture.clubid[1] == clubid) {
                                return fixture;
                            }
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// The window runs from one day before thedate up to thedate itself, inclusive. The first
        /// unplayed fixture found is returned regardless of which clubs play in it.
        /// </summary>
        public static Fixture AssociationHasUnplayedMatchToday(DateTime thedate) {
            DateTime truncatedate = thedate.AddDays(-1);
            truncatedate.AddSeconds(-60);
            FixtureSetList schedule = instance.g_season.Schedule.schedule;
            for (int i = schedule.Count(), j = 0; j < i; j++) {
                if (schedule[j].Date >= truncatedate && schedule[j].Date <= thedate) {
                    List<Fixture> fixtures = schedule[j].Fixtures;
                    for (int k = fixtures.Count, l = 0; l < k; l++) {
                        Fixture fixture = fixtures[l];
                        if (fixture.possession[0] == 0) {
                            return fixture;
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// A DateTime.MinValue date tells the full overload to use the current game date.
        /// </summary>
        public static bool AssociationHasUnplayedMatch(int associd) {
            return AssociationHasUnplayedMatch(associd, DateTime.MinValue);
        }

        /// <summary>
        /// A null flag tells the full overload to include continental fixtures.
        /// </summary>
        public static bool AssociationHasUnplayedMatch(int associd, DateTime thedate) {
            return AssociationHasUnplayedMatch(associd, thedate, null);
        }

        /// <summary>
        /// An unknown association id gives false. Otherwise only the single fixture set that
        /// Season.FindFixturesForDate returns for the date is checked, and any unplayed fixture in
        /// it counts. Continental ties are skipped only when the flag is explicitly false.
        /// </summary>
        public static bool AssociationHasUnplayedMatch(int associd, DateTime thedate, bool? includeContinentalComps) {
            if (!instance.g_association.ContainsKey(associd)) { return false; }
            if (includeContinentalComps == null) { includeContinentalComps = true; }
            if (thedate == DateTime.MinValue) { thedate = instance.CurrentDate; }
            FixtureSet set = Season.FindFixturesForDate(instance.g_season.Schedule.schedule, thedate);
            if (set == null) { return false; }
            for (int i = set.Fixtures.Count, j = 0; j < i; j++) {
                if (set.Fixtures[j].possession[0] == 0) {
                    if (set.Fixtures[j].competitiontype == Constants.COMPETITION_TYPE_CONTINENTAL && !includeContinentalComps.Value) { continue; }
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Unlike the day-window search, this only matches a set whose Date equals thedate exactly,
        /// down to the time of day. The scan still stops once it reaches the next midnight.
        /// </summary>
        public static Fixture ClubHasUnplayedMatchNow(int clubid, DateTime thedate) {
            if (clubid == 0) { return null; }
            DateTime truncatedate = Helpers.TruncateDate(thedate);
            DateTime lastsecondofcurrentdate = truncatedate.AddDays(1);
            lastsecondofcurrentdate.AddSeconds(-60);
            FixtureSetList schedule = instance.g_season.Schedule.schedule;
            for (int i = schedule.Count(), j = 0; j < i; j++) {
                if (schedule[j].Date >= lastsecondofcurrentdate) {
                    return null;
                }
                if (schedule[j].Date == thedate) {
                    List<Fixture> fixtures = schedule[j].Fixtures;
                    for (int k = fixtures.Count, l = 0; l < k; l++) {
                        Fixture fixture = fixtures[l];
                        if (fixture.possession[0] == 0) {
                            if (fixture.clubid[0] == clubid || fixture.clubid[1] == clubid) {
                                return fixture;
                            }
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Returns null when the club has no stored transfer profile.
        /// </summary>
        public TransferProfile getTransferProfile(int clubid) {
            TransferProfile p = null;
            if (g_clubdata_transferprofile.ContainsKey(clubid)) {
                p = g_clubdata_transferprofile[clubid];
            }
            return p;
        }

        /// <summary>
        /// Returns DateTime.MinValue when the club has no recorded loan date, so every real date
        /// compares as later.
        /// </summary>
        public DateTime getLastLoanDate(int id) {
            if (g_clubdata_lastloandate.ContainsKey(id)) {
                return g_clubdata_lastloandate[id];
            }
            else {
                return DateTime.MinValue;
            }
        }

        /// <summary>
        /// Manager award points reward beating the odds. When the higher-rated club wins it earns
        /// 3, and when the lower-rated club wins it earns 5. In a draw between unequal clubs, the
        /// favourite gets 1 and the underdog 2. Equal ratings give 3/0 or 1/1. For example, ratings
        /// 80 and 70 with a score of 1-2 return [0, 5].
        /// </summary>
        List<int> calculatePointsForManagerAward(int club1Rating, int club2Rating, int club1Score, int club2Score) {
            int club1Points;
            int club2Points;
            if (club1Rating > club2Rating) {
                if (club1Score > club2Score) {
                    club1Points = 3;
                    club2Points = 0;
                }
                else if (club2Score > club1Score) {
                    club1Points = 0;
                    club2Points = 5;
                }
                else {
                    club1Points = 1;
                    club2Points = 2;
                }
            }
            else if (club2Rating > club1Rating) {
                if (club2Score > club1Score) {
                    club1Points = 0;
                    club2Points = 3;
                }
                else if (club1Score > club2Score) {
                    club1Points = 5;
                    club2Points = 0;
                }
                else {
                    club2Points = 1;
                    club1Points = 2;
                }
            }
            else {
                if (club1Score > club2Score) {
                    club1Points = 3;
                    club2Points = 0;
                }
                else if (club2Score > club1Score) {
                    club1Points = 0;
                    club2Points = 3;
                }
                else {
                    club1Points = 1;
                    club2Points = 1;
                }
            }

            return new List<int>() { club1Points, club2Points };
        }

        /// <summary>
        /// For a season award, the start is the season start of the user's association. Otherwise
        /// it is the first day of the month containing the date 28 days back.
        /// </summary>
        DateTime getTeamAwardMinDate(bool isSeason) {
            // 28 * 24 * 3600 seconds is exactly 28 days.
            DateTime OneMonthAgo = CurrentDate.AddSeconds(-28 * 24 * 3600); //4 weeks ago
            DateTime Start;
            if (isSeason) {
                Start = Association.GetSeasonStartDate(Club.GetAssociationID(GetCurrentUserClubID()), instance.g_season.SeasonID);
            }
            else {
                Start = OneMonthAgo;
                // AddDays(1 - Day) moves back to the 1st of the same month and keeps the time of
                // day. For example, the 17th moves back 16 days to the 1st.
                Start = Start.AddDays(1 - Start.Day);
            }
            return Start;
        }

    }
}
