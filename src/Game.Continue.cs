/*
 * Advances the game clock one hour at a time inside a coroutine that moves between the Unity main
 * thread and a background thread, running the jobs due at each hour until one of them asks to stop
 * and show something to the player. Each pass adds an hour to CurrentDate. It runs matchday
 * processing at fixture hours and fires date-based checks. It then dispatches on the hour of day
 * to finance, confidence, player, scouting, transfer, training, cup-draw and
 * continental-competition jobs. A job that needs attention sets stopLooping and usually
 * nextScreen, cup or competition, which the code after the loop hands to the UI together with bar
 * refreshes, an optional save, tutorial steps and modal prompts. The remaining methods are helpers
 * over the same shared Game state: ranking the managed club for a board expectation code, finding
 * the current user's club, listing continents, countries and leagues, keeping scheduled messages
 * in date order, and collecting rival and friendly fixtures.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using CielaSpike;
using ES2Types;
using UnityEngine.Purchasing;
using Gif.Components;
using Facebook.Unity;

namespace cyberio
{
    public partial class Game : MonoBehaviour
    {
        /// <summary>
        /// Coroutine that runs the hourly simulation loop. It ends when a job sets stopLooping,
        /// when time is locked after a single pass, or when the iteration cap is reached. The
        /// fields nextScreen, cup and competition are left describing what the UI should show next.
        /// </summary>
        public IEnumerator Continue()
        {
            // The coroutine starts by moving onto the Unity main thread. Each later
            // JumpToUnity/JumpBack pair wraps calls that are placed on the main thread before the
            // coroutine returns to background work.
            yield return Ninja.JumpToUnity;

            LogConsole("Game::Continue() - Current hour: " + this.CurrentDate.Hour);

            // stopLooping is the do-while exit flag and is overwritten or OR-ed by many steps
            // below. stopLooping2 is assigned only by the staff transfer step at hour 9.
            bool stopLooping = false;
            bool stopLooping2 = false;
            int counter = 0;
            // Local hour counter that the hour switch reads instead of CurrentDate.Hour. It
            // advances with the clock here, but the matchday wind-on below changes it without
            // touching CurrentDate, so the two can differ.
            int hourOfDay = this.CurrentDate.Hour;

            // Cleared at the start of every call so that a screen, cup or continental competition
            // chosen by an earlier call is not shown again unless a job sets it during this run.
            nextScreen = -1;
            this.cup = null;
            this.competition = null;

            int assocId = this.ManagedClub[0].AssociationID;
            DateTime seasonStartDate = Association.GetSeasonStartDate(assocId, Association.GetCurrentSeasonID(assocId));

            // Used to prevent infinite loop while developing.
            do
            {
                // The counter is incremented before the test, so at most 71 hours are processed.
                // On the 72nd pass the loop breaks before doing any work, even if no job asked to
                // stop.
                if (++counter == 72)
                {
                    stopLooping = true;
                    break;
                }

                // When time is locked, the clock and hourOfDay stay where they are. This pass then
                // runs the current hour's jobs once, and the check near the end of the loop breaks
                // out.
                if (!this.timeLocked)
                {

                    LogConsole("Game::continue() - adding an hour to current time - was: " + CurrentDate);
                    // add an hour to the current game time
                    this.CurrentDate = this.CurrentDate.AddHours(1);

                    AppInterface.UpdateSpinnerDate(this.CurrentDate);

                    LogConsole("Added hour to date, now: " + CurrentDate);

                    // update the hour var
                    if (hourOfDay == 23)
                    {
                        hourOfDay = 0;
                    }
                    else
                    {
                        hourOfDay++;
                    }
                }

                LogConsole("Game::continue() - current matchday flowpos is : " + Helpers.MATCHDAY_debug_getFlowPosName(g_matchday_flowpos));

                // special calls if current time matches fixture time of day
                // note - we dont do any processing if no games today
                bool processMatchDay = false;

                // The hour cast to byte is looked up in the fixture-hour table. A locked clock
                // forces matchday processing whatever the hour is.
                if (Array.IndexOf(Constants.CONST_FIXTURE_HOURS, ((byte)hourOfDay)) != -1 || this.timeLocked)
                {
                    processMatchDay = true;
                }

                // we go back onto main thread since we access unity api stuff
                yield return Ninja.JumpToUnity;

                // Because of the short-circuit, Matchday.Process is only called on fixture hours
                // or while time is locked. Its true result ends the loop after this pass so the
                // match update can be shown.
                stopLooping = processMatchDay && Matchday.Process();

                // we exit the loop to allow for display of the match update, so next loop will call match process
                if (stopLooping == true)
                {
                    // The flow position is advanced here, not by the matchday call. Position 0
                    // moves to 1 and requests screen 4, and position 13 requests screen 4 and
                    // restarts the flow at 0. Moving from 0 to 1 first means the 13 test cannot
                    // also fire on the same pass.
                    if (g_matchday_flowpos == 0)
                    {
                        nextScreen = 4;
                        g_matchday_flowpos++;
                    }

                    if (g_matchday_flowpos == 13)
                    {
                        nextScreen = 4;
                        g_matchday_flowpos = 0;
                    }

                    // have to wind the clock on to prevent an infinite loop
                    if (g_matchday_flowpos == 12)
                    {
                        // Only the local counter moves on by two hours; CurrentDate is unchanged.
                        // The hour-based checks and switch below therefore see the later hour on
                        // this pass.
                        hourOfDay += 2;
                    }
                }

                LogConsole("Game::continue() - current date: " + this.CurrentDate + " hour of day: " + hourOfDay);

                // send any scheduled messages  
                this.sendScheduledMessages();

                if (CurrentDate.Day == 1 && hourOfDay == 0)
                {
                    LogConsole("DEBUG: Current date is: " + CurrentDate);
                }

                // Twice a month: offer check and coach report cleanup.
                if ((this.CurrentDate.Day == 1 || this.CurrentDate.Day == 15) && hourOfDay == 0)
                {
                    if (CanHaveSpecialOffer())
                    {
                        ModalController.Instance().showLimitedTimeOffer(GetSpecialOfferDate());
                    }

                    Scout.DeleteCoachReports();
                }

                // Send a message if income drops below wage expenses.
                if (this.CurrentDate.DayOfWeek == DayOfWeek.Monday && hourOfDay == 0)
                {
                    List<BalanceSheet> balSheet = GetCurrentUserClub(Game.instance.g_currUser).BalanceSheet;

                    var dicIncome = Helpers.GetManagedClubIncome(balSheet, false);
                    var dicOutgoings = Helpers.GetManagedClubOutgoings(balSheet, false);

                    // A negative result means outgoings are larger than income for the season so
                    // far. A result of exactly 0 counts as covered and resets the tracking date.
                    double financialResult = dicIncome[BalanceType.Season] - dicOutgoings[BalanceType.Season];

                    if (financialResult < 0) // Spending the same amount is OK, an extra point above that makes the difference so don't messsage.
                    {
                        // DateTime.MinValue marks that no shortfall is being tracked. The first
                        // negative Monday records the date and sends the message straight away.
                        if (this.WageExceedingIncomeDetectionDate == DateTime.MinValue)
                        {
                            this.WageExceedingIncomeDetectionDate = this.CurrentDate;
                            Messages.Add(1012); // Send the message as this is the first week without enough funds.
                        }
                        else if (this.WageExceedingIncomeDetectionDate != DateTime.MinValue)
                        {
                            // Detection and later checks both happen on Mondays at hour 0, so the
                            // gap is a whole number of weeks. For example, detection on a Monday
                            // followed by checks 7, 14 and 21 days later sends nothing, and the
                            // check 28 days later sends the message again.
                            bool weeksElapsedMultipleOfFour = ((this.CurrentDate - this.WageExceedingIncomeDetectionDate).TotalDays % 28) == 0; // Math.IEEERemainder will yield 0.00000 and false negatives.
                            if (weeksElapsedMultipleOfFour)
                            {
                                Messages.Add(1012); // Repeat the message every four weeks without enough funds.
                            }
                        }
                    }
                    else if (financialResult >= 0)
                    {
                        // Clearing the date means that the next shortfall starts a fresh four-week
                        // cycle and messages at once.
                        this.WageExceedingIncomeDetectionDate = DateTime.MinValue;
                    }
                }

                yield return Ninja.JumpToUnity;

                // If the cup-draw screen is currently active, it is created if needed. A
                // continental draw that is still open on it (compid other than -1) is then
                // completed before the hour's jobs run.
                if (UI.GetInstance().g_currentscreen == (int)UI.SCREEN.CUP_DRAW)
                {
                    UI.GetInstance().CheckForAndCreateScreenIfNeeded((int)UI.SCREEN.CUP_DRAW);

                    if (UI.GetInstance().cupDrawScreen.compid != -1)
                    {
                        UI.GetInstance().cupDrawScreen.finishContinentalDraw();
                    }
                }

                // At every hour except 10, the loading spinner text is refreshed on the main
                // thread. The coroutine briefly jumps back to the background and then returns to
                // the main thread, so the switch below starts on the main thread.
                if (hourOfDay != 10)
                {
                    yield return Ninja.JumpToUnity;
                    UI.GetInstance().UpdateLoadingSpinnerText();
                    yield return Ninja.JumpBack;
                    yield return Ninja.JumpToUnity;
                }

                // depending on the hour of day, call relevant match processing functions
                switch (hourOfDay)
                {
                    // Hour 0 jobs. Player ratings and happiness caches are refreshed only on 1
                    // January.
                    case (0):
                        {
                            if (this.CurrentDate.Day == 1 && this.CurrentDate.Month == 1)
                            {
                                Player.RefreshPlayerCachedRatings();
                                Player.RefreshPlayerHappiness();
                            }

                            short ownClubID = this.ManagedClub[instance.g_currUser].ClubID;
                            byte division = Club.GetDivision(ownClubID);
                            DateTime endDate = instance.g_season.Schedule.GetLastMatchDateForCountry(Club.GetAssociationID(ownClubID));
                            DateTime startDateForAwards = this.StartDate.AddDays(28);
                            DateTime startDateForEndOfSeasonAwards = endDate;

                            // Monthly awards run on the first of the month once more than 28 days
                            // have passed since StartDate. For example, with StartDate 10 August
                            // the threshold is 7 September, so 1 September is skipped and the
                            // first awards run on 1 October.
                            if (this.CurrentDate.Day == 1 && this.CurrentDate > startDateForAwards)
                            {
                                yield return Ninja.JumpToUnity;
                                TeamOfTheMonth(false);
                                TeamOfTheSeason(true);
                                BestPlayerOfTheMonth();
                                yield return Ninja.JumpBack;
                            }

                            break;
                        }
                    case (1):
                        {
                            // Hour 1 on the first of each month brings seasons up to date and
                            // cleans up the inbox, each on the main thread.
                            if (this.CurrentDate.Day == 1)
                            {
                                yield return Ninja.JumpToUnity;
                                BringSeasonsUpToDate();
                                yield return Ninja.JumpBack;

                                yield return Ninja.JumpToUnity;
                                Messages.CleanupInbox();
                                yield return Ninja.JumpBack;
                            }

                            int currentMonth = this.CurrentDate.Month;
                            // startDay is declared outside the loop. Competitions other than IDs 0
                            // and 1 therefore reuse whatever value the previous item left, which
                            // is 1 for the first item.
                            int startDay = 1;

                            foreach (ContinentalComp item in g_continentalCompetitions.Values)
                            {
                                if (item.competitionid == 0 || item.competitionid == 1) // Champions or Europa League
                                {
                                    // With exactly four qualifier turns, the group draw falls on
                                    // the day after the fourth turn's date. Otherwise startDay
                                    // becomes 0, which no calendar day matches, so no group draw
                                    // can fire for that item.
                                    if (item.qualifiers != null && item.qualifiers.Turn.Count == 4)
                                    {
                                        startDay = item.qualifiers.Turn[3].Date.Day + 1;
                                    }
                                    else
                                    {
                                        startDay = 0;
                                    }
                                }

                                // The group draw happens in the month before the competition's
                                // start month. For example, startmonth 9 matches in August on
                                // startDay. It is shown only if the managed club is in the
                                // competition and the status is GroupStage.
                                if (item.startmonth == currentMonth + 1 && this.CurrentDate.Day == startDay && item.clubs.Contains(this.ManagedClub[g_currUser].ClubID) && item.Status == ContinentalCompStatus.GroupStage)
                                {
                                    nextScreen = (int)UI.SCREEN.CUP_DRAW;
                                    this.competition = item;
                                    stopLooping = true;

                                    // continue skips the playoff check for this item. Later items
                                    // are still examined and may overwrite competition or cup.
                                    continue;
                                }

                                // This is checked every day at hour 1, not only on the first. The
                                // playoff draw is run for the managed club's qualifier cup, and
                                // CurrentRound is set to 2 so the draw screen shows that round.
                                if (item.qualifiers != null && item.qualifiers.InCup.Contains(this.ManagedClub[g_currUser].ClubID) && item.Status == ContinentalCompStatus.AwaitingPlayoffDraw)
                                {
                                    item.DrawPlayoffRound(g_season.SeasonID);
                                    nextScreen = (int)UI.SCREEN.CUP_DRAW;

                                    item.qualifiers.CurrentRound = 2;
                                    this.cup = item.qualifiers;
                                    stopLooping = true;

                                    continue;
                                }
                            }

                            // Adding the balance sheet and making pay out
                            if (this.CurrentDate.DayOfWeek == DayOfWeek.Saturday && this.CurrentDate > this.BalanceSheetTime.AddDays(6)) // balance sheet for every time
                            {
                                BalanceSheetTime = CurrentDate;

                                // A new sheet is appended and CurrentBalanceSheet is pointed at
                                // it, so every addition below goes to this week's sheet.
                                ManagedClub[instance.g_currUser].BalanceSheet.Add(new BalanceSheet());
                                ManagedClub[instance.g_currUser].CurrentBalanceSheet = ManagedClub[instance.g_currUser].BalanceSheet.Count - 1;

                                int currentClubWages = Club.GetWages(ManagedClub[g_currUser].ClubID);
                                ManagedClub[instance.g_currUser].BalanceSheet[ManagedClub[g_currUser].CurrentBalanceSheet].PlayerWages = ManagedClub[instance.g_currUser].BalanceSheet[ManagedClub[g_currUser].CurrentBalanceSheet].PlayerWages + currentClubWages;

                                double tempval = 0;
                                // For a non-negative roll, tempval is 0, 0.01 or 0.02. The same
                                // random surcharge is applied to every cost line below.
                                tempval = instance.Random.GetRand() % 3;
                                tempval = tempval * 0.01;

                                // This is physio facility bonus is accounted for in "ProcessPhysio"
                                float trainingWagesFacilityBonus = Facilities.GetFacilityBoost((short)Constants.Facilities.TrainingGroundStaffWagesDecrease);
                                float innovationFacilityBonus = Facilities.GetFacilityBoost((short)Constants.Facilities.InnovationCenter);

                                // Staff wages are a third of player wages, using integer division.
                                // For example, wages of 30000 with tempval 0.01 give staff 10000,
                                // training ground 600 and youth academy 900. Administration and
                                // overheads are further scaled by both facility boosts.
                                ManagedClub[instance.g_currUser].BalanceSheet[ManagedClub[g_currUser].CurrentBalanceSheet].StaffWages += currentClubWages / 3; // 100 decided to be based on 33% of player wages
                                ManagedClub[instance.g_currUser].BalanceSheet[ManagedClub[g_currUser].CurrentBalanceSheet].TrainingGround += currentClubWages * (0.01 + tempval);
                                ManagedClub[instance.g_currUser].BalanceSheet[ManagedClub[g_currUser].CurrentBalanceSheet].YouthAcademy += currentClubWages * (0.02 + tempval);
                                ManagedClub[instance.g_currUser].BalanceSheet[ManagedClub[g_currUser].CurrentBalanceSheet].Administration += currentClubWages * (0.005 + tempval) * trainingWagesFacilityBonus * innovationFacilityBonus;
                                ManagedClub[instance.g_currUser].BalanceSheet[ManagedClub[g_currUser].CurrentBalanceSheet].Overheads += currentClubWages * (0.003 + tempval) * trainingWagesFacilityBonus * innovationFacilityBonus;

                                // The balance is charged player wages plus the sheet's totals for
                                // these cost lines in one deduction.
                                ManagedClub[instance.g_currUser].Balance -= (currentClubWages +
                                    ManagedClub[instance.g_currUser].BalanceSheet[ManagedClub[instance.g_currUser].CurrentBalanceSheet].StaffWages +
                                    ManagedClub[instance.g_currUser].BalanceSheet[ManagedClub[instance.g_currUser].CurrentBalanceSheet].TrainingGround +
                                    ManagedClub[instance.g_currUser].BalanceSheet[ManagedClub[instance.g_currUser].CurrentBalanceSheet].YouthAcademy +
                                    ManagedClub[instance.g_currUser].BalanceSheet[ManagedClub[instance.g_currUser].CurrentBalanceSheet].Administration +
                                    ManagedClub[instance.g_currUser].BalanceSheet[ManagedClub[instance.g_currUser].CurrentBalanceSheet].Overheads);


                                /*
                                    BALANCE MANAGEMENT FOR HOME & AWAY
                                */

                                if (GetNextFixture(ManagedClub[g_currUser].ClubID) == null)
                                {
                                    int currentClubattendance = Club.GetAttendance(ManagedClub[g_currUser].ClubID, this.CurrentDate);

                                    // tickets
                                    tempval = -.02;
                                    // For a non-negative roll, tempval lies between -0.02 and 0.02
                                    // in steps of 0.01. This shifts each income rate below by the
                                    // same amount.
                                    tempval = tempval + instance.Random.GetRand() % 5 * 0.01;

                                    // With attendance 20000, a ticket price of 30 and tempval 0,
                                    // receipts are 20000 × 30 × 0.05 = 30000. Sponsorship and
                                    // merchandise use rates of 0.3 and 0.15 on the same base.
                                    double ticketamount = currentClubattendance * this.ManagedClub[instance.g_currUser].TicketPrice * (0.05 + tempval);

                                    ManagedClub[instance.g_currUser].BalanceSheet[ManagedClub[instance.g_currUser].CurrentBalanceSheet].SeasonTicketReceipts += ticketamount;

                                    // tv revenue
                                    double tvrev = ManagedClub[instance.g_currUser].TvMoney;
                                    ManagedClub[instance.g_currUser].BalanceSheet[ManagedClub[instance.g_currUser].CurrentBalanceSheet].TVRevenue += tvrev;

                                    // sponsor
                                    double sponsorrev = (currentClubattendance * this.ManagedClub[instance.g_currUser].TicketPrice * (0.3 + tempval));
                                    ManagedClub[instance.g_currUser].BalanceSheet[ManagedClub[instance.g_currUser].CurrentBalanceSheet].Sponsor += sponsorrev;

                                    // merchandsiing
                                    double merchrev = (currentClubattendance * this.ManagedClub[instance.g_currUser].TicketPrice * (0.15 + tempval));
                                    ManagedClub[instance.g_currUser].BalanceSheet[ManagedClub[instance.g_currUser].CurrentBalanceSheet].Merchandise += merchrev;

                                    // All four income lines are credited to the balance together,
                                    // after being recorded on the sheet.
                                    ManagedClub[instance.g_currUser].Balance += ticketamount + tvrev + sponsorrev + merchrev;
                                }
                                else // Weekly financial calculations, for when there is a game.
                                {
                                    int currentClubattendance = Club.GetAttendance(ManagedClub[g_currUser].ClubID, this.CurrentDate);

                                    tempval = -.02;
                                    tempval = tempval + instance.Random.GetRand() % 5 * 0.01;

                                    float merchBonus = Facilities.GetFacilityBoost((short)Constants.Facilities.MerchandisingAndClubStore);
                                    float parkingBonus = Facilities.GetFacilityBoost((short)Constants.Facilities.CarParking);
                                    // A parking boost of exactly 1 is turned into 0, so parking
                                    // revenue is zero in that case.
                                    if (parkingBonus == 1.0f)
                                    {
                                        parkingBonus = 0;
                                    }

                                    // In this branch, merchandise and sponsorship use half the
                                    // rates of the other branch, and merchandise is then scaled by
                                    // its facility boost. TV money and ticket receipts are not
                                    // added here.
                                    double merchrevenue = (currentClubattendance * this.ManagedClub[instance.g_currUser].TicketPrice * ((0.15 + tempval) * 0.5)) * merchBonus;
                                    double parkingrevenue = (currentClubattendance * this.ManagedClub[instance.g_currUser].TicketPrice * (0.06 + tempval)) * parkingBonus;

                                    double sponsorrevenue = (currentClubattendance * this.ManagedClub[instance.g_currUser].TicketPrice * ((0.3 + tempval) * 0.5));
                                    ManagedClub[instance.g_currUser].BalanceSheet[ManagedClub[instance.g_currUser].CurrentBalanceSheet].Merchandise += merchrevenue;
                                    ManagedClub[instance.g_currUser].BalanceSheet[ManagedClub[instance.g_currUser].CurrentBalanceSheet].Sponsor += sponsorrevenue;
                                    ManagedClub[instance.g_currUser].BalanceSheet[ManagedClub[instance.g_currUser].CurrentBalanceSheet].OtherIncome += parkingrevenue;

                                    double matchIncome = sponsorrevenue + parkingrevenue + merchrevenue;

                                    ManagedClub[instance.g_currUser].Balance += matchIncome;

                                    // When getIncome exceeds 1,500,000, a tenth of getWeekIncome
                                    // is booked as administration cost and taken off the balance.
                                    if (getIncome() > 1500000)
                                    {
                                        ManagedClub[instance.g_currUser].BalanceSheet[ManagedClub[instance.g_currUser].CurrentBalanceSheet].Administration += (getWeekIncome() / 10);
                                        ManagedClub[instance.g_currUser].Balance -= getWeekIncome() / 10;
                                    }
                                }
                            }
                            break;
                        }
                    case (2):
                        {
                            // Hour 2 runs the season log health check and nothing else.
                            SeasonLogHealthCheck();
                            break;
                        }
                    case (6):
                        {
                            // we do match day confidence elsewhere now due to the need to be able to return immediately after matchday check hour
                            int played = Club.GetNumberOfLeagueGamesPlayed(this.ManagedClub[g_currUser].ClubID);

                            if ((instance.CurrentDate.Day == 14 || instance.ManagedProfile.resultsConfidence <= 0) && played > 8)  // bit of cludge, cant use single digit day as day number may differ per month i.e. feb28/29 could not be 12 some months
                            {
                                // mid season or boards confidence or manager confidence
                                ManagedProfile.UpdateAllConfidence();
                            }
                            else if (played == 8)
                            {
                                ManagedProfile.UpdateResultsAndBoardConfidence();
                            }

                            // check for sack
                            stopLooping = this.checkedManagerSackng();

                            // manager generated job offers
                            if (jobApplicationManager.ShouldGenerateVacancies())
                            {
                                jobApplicationManager.GenerateVacancies(this.ChosenCountries);
                            }

                            if (stopLooping)
                            {
                                nextScreen = 4;
                            }

                            break;
                        }
                    // players - decide if any players retire, contracts, ages, recaculate values later maybe
                    case (7):
                        {
                            // Hour 7 player processing. Its result sets the stop flag.
                            stopLooping = Player.Process();

                            if (instance.CurrentDate.Date == Player.GetNextContractExpiryWarningDate())
                            {
                                // The warning call is placed before the OR so that it always runs,
                                // even when Player.Process already asked to stop.
                                stopLooping = Player.CreatePlayerContractWarnings() || stopLooping;
                            }

                            // Contracts of unmanaged clubs and free agents are processed every day
                            // at hour 7, whatever the stop flag says.
                            Player.ProcessUnmanagedClubsPlayerContracts();
                            Player.ProcessFreeAgents();

                            if (stopLooping)
                            {
                                nextScreen = 4;
                            }
                            break;
                        }
                    case (8):
                        {
                            // Hour 8 runs scouting and physio on the main thread. Physio is placed
                            // first in the OR so it runs even when scouting already requested a
                            // stop.
                            yield return Ninja.JumpToUnity;

                            stopLooping = Scouting.Process();
                            stopLooping = Physio.Process() || stopLooping;

                            yield return Ninja.JumpBack;

                            if (stopLooping)
                            {
                                nextScreen = 4;
                            }
                            break;
                        }
                    case (9):
                        {
                            // transfers - refresh other clubs squads to stop massive signings
                            stopLooping = Transfers.Process();
                            SquadHealthCheck();

                            // process staff transfers
                            stopLooping2 = Staff.ProcessTransfers();

                            // if any return code is true
                            if (stopLooping || stopLooping2)
                            {
                                nextScreen = 4;
                            }

                            // The loop iterates over a copied key list, so it can write
                            // g_LeagueFinanceSchedule[k] without enumerating the dictionary it is
                            // changing.
                            foreach (int k in g_LeagueFinanceSchedule.Keys.ToList())
                            {
                                // Recalculate the finances details.
                                if(g_LeagueFinanceSchedule[k] <= CurrentDate)
                                {
                                    // Remove-then-Add replaces the league's profit table; Add
                                    // alone would throw for a key that already exists.
                                    if(instance.g_LeagueFinances.ContainsKey(k))
                                    {
                                        instance.g_LeagueFinances.Remove(k);
                                    }

                                    instance.g_LeagueFinances.Add(k, League.GetClubsByProfits((int)k));
                                    // The due date moves forward one year. A date several years
                                    // behind catches up by only one year each day at hour 9.
                                    g_LeagueFinanceSchedule[k] = g_LeagueFinanceSchedule[k].AddYears(1);
                                }
                            }

                            break;
                        }

                    // stats updates
                    case (10):
                        {
                            YouthAcademy.Process();
                            Training.Process();

                            // Managed club players morale.
                            if (this.CurrentDate.Day <= 28 && this.CurrentDate <= this.g_season.Schedule.GetLastMatchDateForCountry(this.ManagedClub[0].AssociationID)) // 0 is managed country.
                            {
                                // Expected games are computed on first use, while the field is
                                // still null, and recomputed on the 20th of each month.
                                if ((object)instance.g_playersExpectedGames == null || instance.CurrentDate.Day == 20)
                                {
                                    Club.CalculateExpectedNumGames(this.ManagedClub[0].ClubID);
                                }

                                // Each day from 1 to 28 handles only the players whose ID leaves
                                // that remainder (0 on day 28) when divided by 28. For example, on day 5 these
                                // are IDs 5, 33, 61 and so on, which spreads morale work across
                                // the month.
                                List<int> playersToProcess = Club.GetPlayers(this.ManagedClub[0].ClubID).Where(x => x % 28 == Game.instance.CurrentDate.Day % 28).ToList();
                                Club.ProcessClubMorale(this.ManagedClub[0].ClubID, playersToProcess);
                            }
                            break;
                        }
                    // set important happenings per user club, random injury or twist of fate
                    // six hours before match
                    // process tactics stuff here....
                    case (11):
                        {
                            // do training injury chances on each day before a match
                            if (this.GetNextFixture(this.ManagedClub[this.g_currUser].ClubID) == null)
                            {
                                Training.randomlyInjuryPlayerTraining();
                            }
                            else if (this.GetNextFixture(this.ManagedClub[this.g_currUser].ClubID).date.DayOfYear != CurrentDate.DayOfYear)
                            {
                                Training.randomlyInjuryPlayerTraining();
                            }

                            NextFixtureInfo nextFix = this.GetNextFixture(this.ManagedClub[0].ClubID);
                            if (nextFix != null)
                            {
                                // A preview message is created and the loop stops when the fixture
                                // starts 0 to under 12 hours from now. For example, a 15:00
                                // kick-off is 4 hours away at 11:00.
                                double hoursTillMatch = (nextFix.fixture.Time - this.CurrentDate).TotalHours;
                                if (hoursTillMatch >= 0 && hoursTillMatch < 12) // If there is a fixture today - closed to 12 as checking midnight prior to the game could lead to the match date being missed.
                                {
                                    Club.CreatePreviewMatchMessage(nextFix.fixture);
                                    stopLooping = true;
                                }
                            }

                            // Both media question types are offered every day at hour 11,
                            // independently of the fixture check.
                            RandomEvent.SendMediaQuestion(RandomEvent.QuestionType.LowBalance);
                            RandomEvent.SendMediaQuestion(RandomEvent.QuestionType.Discipline);

                            // Sending the random messages about user's club transfers under AI control

                            DateTime midSeasonTransferWindowDate = Transfers.GetMidSeasonTransferWindowDate(this.CurrentDate, (short)this.ManagedClub[this.g_currUser].AssociationID);

                            if (midSeasonTransferWindowDate != DateTime.MinValue &&
                                this.CurrentDate.Day == midSeasonTransferWindowDate.Day &&
                                this.CurrentDate.Month == midSeasonTransferWindowDate.Month)
                            {
                                sendUserProgressMessage();
                            }

                            // if any return code is true
                            if (stopLooping || stopLooping2)
                            {
                                nextScreen = 4;
                            }

                            // basically, matchday has multiple entry points, we should try to create an entry / exit point for every continue we do
                            stopLooping = Matchday.BuildUpProcess() || stopLooping;

                            break;
                        }
                    // Cups are drawn on Sunday and Thursday
                    case (12):
                        {
                            LogConsole("Game::Continue()  -  checking if cup should be drawn");

                            // Hour 12 cup draws. Only Sundays and Thursdays are considered, and
                            // only when a club is managed (ClubID other than 0).
                            if ((this.CurrentDate.DayOfWeek == DayOfWeek.Sunday) || (this.CurrentDate.DayOfWeek == DayOfWeek.Thursday))
                            {
                                if (this.ManagedClub[this.g_currUser].ClubID != (short)0)
                                {
                                    //let's still check if there is a cup draw today... if so do it now.
                                    short clubID = this.ManagedClub[this.g_currUser].ClubID;
                                    int associd = (int)this.ManagedClub[this.g_currUser].AssociationID;

                                    Association assoc = this.g_association[associd];
                                    Season season = instance.g_season;
                                    int numberOfCups = season.Cups.Count;

                                    for (int i = 0; i < numberOfCups; i++)
                                    {
                                        // Cups with CompetitionID 0 are drawn only on Sundays and
                                        // those with ID 1 only on Thursdays. Every season cup
                                        // meeting this test is drawn if its draw is due.
                                        if ((season.Cups[i].CompetitionID == 0 && this.CurrentDate.DayOfWeek == DayOfWeek.Sunday) || (season.Cups[i].CompetitionID == 1 && this.CurrentDate.DayOfWeek == DayOfWeek.Thursday))  // Sunday FAC, Thursday CC
                                        {
                                            // check if cup draw is due
                                            if (season.Cups[i].DrawIsDue)
                                            {
                                                Cup.DrawNextRound(season.Cups[i].AssocID, season, season.Cups[i]);
                                                // Draws for other associations, or with two or fewer
                                                // clubs left in the cup, happen silently. Only the
                                                // managed association's cup with more than two clubs
                                                // stops the loop and shows the draw screen.
                                                if (season.Cups[i].AssocID == this.ManagedClub[instance.g_currUser].AssociationID && season.Cups[i].InCup.Count > 2)
                                                {
                                                    stopLooping = true;
                                                    nextScreen = (int)UI.SCREEN.CUP_DRAW;
                                                    this.cup = season.Cups[i];
                                                }
                                            }
                                        }
                                    }
                                }
                            }

                            // On the last day of the managed country's transfer window, transfers
                            // run again at hour 12. Transfers.Process is placed first in the OR so
                            // it always runs.
                            if (Transfers.isLastDayOfTransferWindow((short)instance.ManagedClub[0].AssociationID, instance.CurrentDate))
                            {
                                LogConsole("Game::continue() - managed country transfer window closes within 24 hrs - running transfers");

                                stopLooping = Transfers.Process() || stopLooping;

                            }



                            break;
                        }
                    // Europe check - maybe should be latest so all results are in
                    case (20):
                        {
                            // Hour 20 moves each continental competition on according to its
                            // status. Statuses without a case are left alone.
                            foreach (ContinentalComp item in g_continentalCompetitions.Values)
                            {
                                switch (item.Status)
                                {
                                    case (ContinentalCompStatus.NotInitialised):
                                        {
                                            LogConsole("Game::Continue() - continental comp [" + item.competitionid + "] needs initialising...");
                                            // Competition ID 4 is not initialised here; the other
                                            // competitions are.
                                            if (item.competitionid != 4)
                                            {
                                                item.Init(g_season.SeasonID);
                                            }

                                            // After initialising, the draw screen is shown when
                                            // the managed club takes part and the competition has
                                            // reached GroupStage.
                                            if (item.clubs.Contains(this.ManagedClub[g_currUser].ClubID) && item.Status == ContinentalCompStatus.GroupStage)
                                            {
                                                nextScreen = (int)UI.SCREEN.CUP_DRAW;
                                                this.competition = item;
                                                stopLooping = true;
                                            }

                                            break;
                                        }
                                    case (ContinentalCompStatus.GroupStageComplete):
                                        {
                                            LogConsole("Game::Continue() - the group stage of continental comp [" + item.competitionid + "] is complete, creating the knockout stage...");

                                            // The knockout stage is drawn from the completed
                                            // groups. This does not stop the loop.
                                            ContinentalComp.DrawCupFromGroups(item.competitionid);

                                            break;
                                        }
                                    case (ContinentalCompStatus.AwaitingCupDraw):
                                        {
                                            LogConsole("Game::Continue() - next round of the knockout cup draw is due for continental comp id [" + item.competitionid + "]");

                                            // the ContinentalComp handles all of the updating of its state - we just need to call it when the draw is due
                                            ContinentalComp.DrawNextRound(item.competitionid, g_season.SeasonID, item.CurrentCupTurnID);

                                            break;
                                        }
                                    case (ContinentalCompStatus.AwaitingPlayoffDraw):
                                        {
                                            // Playoff draws at this hour run for every competition
                                            // awaiting one, not only those involving the managed
                                            // club, and do not stop the loop.
                                            item.DrawPlayoffRound(g_season.SeasonID);

                                            break;
                                        }
                                }
                            }

                            // keep this here as it'll be the last event to fire each day, saves us checking the date more than once per day
                            if (Transfers.isLastDayOfTransferWindow((short)instance.ManagedClub[0].AssociationID, instance.CurrentDate))
                            {
                                LogConsole("Game::continue() - managed country transfer window closes within 24 hrs - running transfers");

                                stopLooping = Transfers.Process() || stopLooping;
                            }

                            break;
                        }
                    case 23:
                        {
                            // keep this here as it'll be the last event to fire each day, saves us checking the date more than once per day
                            if (Transfers.isLastDayOfTransferWindow((short)instance.ManagedClub[0].AssociationID, instance.CurrentDate))
                            {
                                LogConsole("Game::continue() - managed country transfer window closes within 24 hrs - running transfers");

                                // At hour 23 the result is ignored, so this run never stops the
                                // loop.
                                Transfers.Process();
                            }

                            break;
                        }
                }

                // With no managed club (ClubID 0), the loop stops at 12:00 on Saturdays. This test
                // reads CurrentDate.Hour rather than the local counter.
                if (this.ManagedClub[this.g_currUser].ClubID == 0 && this.CurrentDate.DayOfWeek == DayOfWeek.Saturday && this.CurrentDate.Hour == 12)
                {
                    stopLooping = true;
                    nextScreen = 4;
                }


                // With a locked clock, the loop always ends after one pass, even if no job asked
                // to stop.
                if (this.timeLocked)
                {
                    LogConsole("Game::continue() - time is currently locked - date is: " + CurrentDate + " - breaking out");
                    break;
                }

                // Checked every hour. The upgrade completes on the first pass at or after the
                // construction finish time.
                if (g_StadiumUpgradeInProgress && DateTime.Compare(g_StadiumPieceConstructionFinish, this.CurrentDate) <= 0)
                {
                    for (int stadiumIndex = 0; stadiumIndex < Stadium.yourStadium.Length; stadiumIndex++)
                    {
                        Stadium.yourStadium[stadiumIndex].underConstruction = false;
                    }

                    // The seats being built are moved into the added-seat total and the counter is
                    // reset, so a later upgrade starts from zero.
                    g_AddedStadiumSeats += g_BuildingSeats;
                    g_StadiumUpgradeInProgress = false;
                    g_BuildingSeats = 0;
                    //this reruns the calculations as now there are more seats here
                    short currClubID = instance.ManagedClub[instance.g_currUser].ClubID;
                    ManagedClub currMC = instance.ManagedClub[instance.g_currUser];
                    // Attendance is recalculated at once so the new capacity counts from the next
                    // hour onwards.
                    currMC.Attendance = Economy.CalcClubAttendance(currClubID, instance.CurrentDate);

                    if (!ShowOffineText)
                    {
                        Messages.Add(707);
                    }

                    Achievements.SetUpradeStadium();
                }
            }
            while (!stopLooping);

            // Everything below runs once per call, after the loop has ended for any reason.
            LogConsole("Game::continue() stopped looping - current date is: " + CurrentDate + " " + this.CurrentDate + " - we want to draw the screen with ID: " + nextScreen);

            // Ensure we are on the main thread to update the UI.
            yield return Ninja.JumpToUnity;

            // The top and bottom bars are refreshed on the main thread so they show the date and
            // balance reached by the loop.
            ui.UpdateTopBar();
            ui.updateBottomBar();

            // A save requested earlier is written to the current slot, and the flag is cleared so
            // it happens only once.
            if (SaveNextContinue)
            {
                Save.SaveData(Save.currentSlot, false);
                SaveNextContinue = false;
            }

            // Screen change happens after the save and before any tutorial or modal, so those
            // appear over the new screen.
            UI.GetInstance().ChangeScreen();

            if (tutorial.getEnableTutorial())
            {
                // The pre-match tutorial stage is drawn only when the tutorial waits for a match,
                // the matchday flow sits at position 1 and showPreMatchTutorial agrees.
                if (this.tutorial.getWaitForMatch() && g_matchday_flowpos == 1 && this.tutorial.showPreMatchTutorial()) // get ready to play state
                {
                    this.tutorial.DrawCurrentStage();
                    this.tutorial.showTutorialOnNextContinue = false;
                }
                else if (tutorial.shouldHideHighlights())
                {
                    this.tutorial.DisableActiveHighlightImages();
                }
            }

            // The level-up modal takes priority. When it shows, the rate-app and Facebook prompts
            // are left for a later continue.
            if (this.showLevelUpModalOnContinue)
            {
                this.showLevelUpModalOnContinue = false;
                ModalController.Instance().ShowLevelUpModal(this.ManagerLevel);
                UI.GetInstance().UpdateTopBar();
                UI.GetInstance().updateBottomBar();
                UI.GetInstance().UpdateClubPointsBlobs();
                TrackEvent("managerlevelup" + this.ManagerLevel, 0);
            }
            else
            {
                // Mobile only. The flag is cleared before the modal opens, so the prompt appears
                // once.
                if (this.showRateAppModalOnContinue && Game.isDesktop == false)
                {

                    this.showRateAppModalOnContinue = false;
                    ModalController.Instance().ShowRateAppModal(false);
                }

                if (this.showFacebookModalOnContinue && this.showRateAppModalOnContinue == false && Game.isDesktop == false)
                {
                    this.showFacebookModalOnContinue = false;
                    // A stored preffacebookid whose lowercase value is not "0" counts as already
                    // connected. In that case the coroutine ends without showing the connect
                    // modal.
                    if (PlayerPrefs.HasKey("preffacebookid") && PlayerPrefs.GetString("preffacebookid").ToLower() != "0") // fix for the fb id registered with empty as id was bugged
                    {
                        //User is already connected to facebook
                        yield break;
                    }
                    else
                    {
                        ModalController.Instance().ConnectToFacebookModal();
                    }
                }
            }
        }

        /// <summary>
        /// Ranks the managed club in its league by top-fifteen team rating and maps the rank to an
        /// expectation code from 1 to 5. A DateTime.MinValue date is replaced with StartDate.
        /// </summary>
        public int CalculateBoardExpectations(DateTime thedate)
        {
            if (thedate == DateTime.MinValue)
            {
                thedate = this.StartDate;
            }

            short clubid = this.ManagedClub[g_currUser].ClubID;
            int ldid = Club.GetLeagueDataId(clubid);
            int rank = 1; //rank 1 is highest
            int clubsInLeague = g_LeagueData[ldid].ClubIDs.Count;
            int rating = Club.GetTopFifteenTeamRating(clubid);
            List<short> tempids = new List<short>();
            tempids = instance.g_LeagueData[ldid].ClubIDs;

            // Rank starts at 1 and rises by one for every other club with a strictly higher
            // rating. Clubs with equal ratings share the better rank.
            for (int i = 0; i < tempids.Count; i++)
            {
                if (tempids[i] != clubid)
                {
                    if (Club.GetTopFifteenTeamRating(tempids[i]) > rating)
                    {
                        rank++;
                    }
                }
            }

            // A top-ranked club gets code 1 in division 1. In lower divisions it gets 1 or 5,
            // depending on whether Random.GetRand(1) returns 0.
            if (rank == 1)
            {
                if (g_LeagueData[ldid].Division == 1)
                {
                    return 1;
                }
                else if (Random.GetRand(1) == 0)
                {
                    return 1;
                }
                else
                {
                    return 5;
                }
            }
            else if (rank <= Math.Floor((double)(clubsInLeague / 4)))
            {
                if (g_LeagueData[ldid].Division > 1)
                {
                    return 5;
                }
                else
                {
                    return 2;
                }
            }
            else if (rank >= Math.Ceiling(clubsInLeague / 4d) && rank <= Math.Floor((double)(clubsInLeague / 4) * 3))
            {
                return 3;
            }
            else
            {
                return 4;
            }
        }

        /// <summary>
        /// Returns the ManagedClub for a user index, or null when the game instance, the club array
        /// or that entry is missing.
        /// </summary>
        public static ManagedClub GetCurrentUserClub(int currUser)
        {
            // A currUser of 0 is replaced with the active user index. Passing 0 therefore returns
            // the current user's club, not necessarily entry 0.
            if (currUser == 0 && instance != null)
            {
                currUser = Game.instance.g_currUser;
            }

            if (instance == null || instance.ManagedClub == null || instance.ManagedClub.Length == 0 || instance.ManagedClub[currUser] == null)
            {
                return null;
            }

            return instance.ManagedClub[currUser];
        }

        /// <summary>
        /// Returns 0 when no managed club can be found, the same value used elsewhere in this code
        /// for having no club.
        /// </summary>
        public static short GetCurrentUserClubID()
        {
            ManagedClub mc = GetCurrentUserClub(Game.instance != null ? Game.instance.g_currUser : 0);

            if (mc != null)
            {
                return mc.ClubID;
            }

            return 0;
        }

        public List<int> GetAllContinents()
        {
            // Declaration of local variables
            List<int> allContinentIDs = new List<int>();

            // The continent IDs are the fixed range 1 to 6. The byte counter is widened to int as
            // it is added.
            for (byte i = 1; i <= 6; i++)
            {
                allContinentIDs.Add(i);
            }

            return allContinentIDs;
        }

        // HANDLES CONTINENT SERVICE
        public List<int> GetCountriesFromContinent(int continentid)
        {
            // declare local variables
            List<int> countriesInSameContinentInCountryData = new List<int>();

            // associd vs name in desired sort order
            Dictionary<int, string> result = new Dictionary<int, string>();
            // mapped to just ints (assoc id)
            List<int> sortedAssocIds = new List<int>();

            // First pass: collect the association IDs of countries on the requested continent.
            foreach (var cdValue in g_CountryData)
            {
                if (cdValue.Value.Continent == continentid)
                {
                    countriesInSameContinentInCountryData.Add(cdValue.Key);
                }
            }

            // Second pass: keep only countries that have a division-1 league. The dictionary key
            // stops duplicates when several leagues match one country.
            foreach (var ldValue in g_LeagueData)
            {
                for (int i = 0; i < countriesInSameContinentInCountryData.Count; i++)
                {
                    if (ldValue.Value.AssociationID == countriesInSameContinentInCountryData[i] && ldValue.Value.Division == 1)
                    {
                        result[countriesInSameContinentInCountryData[i]] = g_CountryData[countriesInSameContinentInCountryData[i]].Name;
                        break;
                    }
                }
            }

            // The result is sorted by country name, so callers get association IDs in alphabetical
            // name order. A continent with no matching country yields an empty list.
            foreach (var res in result.OrderBy(key => key.Value))
            {
                sortedAssocIds.Add(res.Key);
            }

            return sortedAssocIds;

        }

        /// <summary>
        /// Inserts a message into g_scheduledMessages while keeping the list in ascending date
        /// order, which the hourly sender relies on.
        /// </summary>
        public void ScheduleMessage(object[] msgTypeAndParams, DateTime date)
        {
            ScheduledMessage schMsg = new ScheduledMessage(msgTypeAndParams, date);
            // With no tracked next date, or a date earlier than it, the message goes to the front
            // and becomes the new next date.
            if (instance.g_nextScheduledMessageDate == DateTime.MinValue || instance.g_nextScheduledMessageDate > date)
            {
                g_nextScheduledMessageDate = date;
                LogConsole("Game::scheduleMessage() - scheduling message at position 0 for date: " + date);
                g_scheduledMessages.Insert(0, schMsg);
            }
            else
            {
                bool inserted = false;
                int numberOfMatches = g_scheduledMessages.Count;
                // Otherwise it is placed before the first message dated the same or later, so it
                // comes ahead of existing messages with equal dates. For example, with dates 3, 5,
                // 5 and 9, a new 5 goes in at index 1.
                for (int i = 0; i < numberOfMatches; i++)
                {
                    // messages are ordered by date
                    if (g_scheduledMessages[i].date >= date)
                    {
                        LogConsole("Game::scheduleMessage() - scheduling message at position " + i + " for date: " + date);
                        g_scheduledMessages.Insert(i, schMsg);
                        inserted = true;
                        break;
                    }
                }

                // A date later than every queued message is appended at the end.
                if (!inserted)
                {
                    g_scheduledMessages.Add(schMsg);
                }
            }
        }

        /// <summary>
        /// Lists the club's league fixtures against rivals as date, opponent and "home" or "away".
        /// </summary>
        public List<FirstFixtureDetails> GetImportantFixtures(int clubid)
        {
            List<FirstFixtureDetails> firstFixOfImp = new List<FirstFixtureDetails>();
            Schedule sched = g_season.Schedule;
            int calendarLengthSetlist = sched.schedule.Count();
            // Each schedule entry adds at most one fixture, because the inner loop breaks after
            // the first rival match for the club.
            for (int i = 5; i < calendarLengthSetlist; i++)
            { // start fixtres 5 because no important earlier than that
                int numFixtures = sched.schedule[i].Fixtures.Count;
                for (int j = 0; j < numFixtures; j++)
                {
                    Fixture fixt = sched.schedule[i].Fixtures[j];
                    if (fixt.competitiontype == (int)Fixture.CompetitionTypes.LeagueFixture)
                    {
                        if (fixt.clubid[0] == clubid || fixt.clubid[1] == clubid)
                        {
                            if (Club.AreRivals(fixt.clubid[0], fixt.clubid[1]))
                            {
                                if (fixt.clubid[0] == clubid)
                                {
                                    FirstFixtureDetails singleFixDetail = new FirstFixtureDetails();
                                    singleFixDetail.Date = sched.schedule[i].Date;
                                    singleFixDetail.Opponent = fixt.clubid[1];
                                    singleFixDetail.Venue = "home";
                                    firstFixOfImp.Add(singleFixDetail);
                                    break;
                                }
                                else
                                {
                                    FirstFixtureDetails singleFixDetail = new FirstFixtureDetails();
                                    singleFixDetail.Date = sched.schedule[i].Date;
                                    singleFixDetail.Opponent = fixt.clubid[0];
                                    singleFixDetail.Venue = "away";
                                    firstFixOfImp.Add(singleFixDetail);
                                    break;
                                }
                            }
                        }
                    }
                }
            }
            return firstFixOfImp;
        }

        /// <summary>
        /// Lists every random-match fixture involving the club, with the same date, opponent and
        /// venue fields. A null schedule gives an empty list.
        /// </summary>
        public List<FirstFixtureDetails> GetFriendlyFixtures(int clubID)
        {
            List<FirstFixtureDetails> firstFixOfImp = new List<FirstFixtureDetails>();
            FixtureSetList sched = g_season.Schedule.schedule;
            if (sched != null)
            {
                int calendarLengthSetlist = sched.Count();
                for (int i = 0; i < calendarLengthSetlist; i = i + 1)
                {
                    int numFixtures = sched[i].Fixtures.Count;
                    for (int j = 0; j < numFixtures; j = j + 1)
                    {
                        Fixture fixt = sched[i].Fixtures[j];
                        // The club's position in clubid decides the venue: slot 0 is home and slot
                        // 1 is away. Each schedule entry contributes at most one fixture.
                        if (fixt.competitiontype == Constants.COMPETITION_TYPE_RANDOM_MATCH)
                        {
                            if (fixt.clubid[0] == clubID)
                            {
                                FirstFixtureDetails singleFixDetail = new FirstFixtureDetails();
                                singleFixDetail.Date = sched[i].Date;
                                singleFixDetail.Opponent = fixt.clubid[1];
                                singleFixDetail.Venue = "home";
                                firstFixOfImp.Add(singleFixDetail);
                                break;
                            }
                            else if (fixt.clubid[1] == clubID)
                            {
                                FirstFixtureDetails singleFixDetail = new FirstFixtureDetails();
                                singleFixDetail.Date = sched[i].Date;
                                singleFixDetail.Opponent = fixt.clubid[0];
                                singleFixDetail.Venue = "away";
                                firstFixOfImp.Add(singleFixDetail);
                                break;
                            }
                        }
                    }
                }
            }
            return firstFixOfImp;
        }

        /// <summary>
        /// Collects the IDs of all leagues belonging to an association, in the dictionary's
        /// enumeration order. An unknown association gives an empty list.
        /// </summary>
        public List<int> getLeagueIDsForAssoc(int associd)
        {
            List<int> returnLeagueIDs = new List<int>();
            foreach (LeagueData ld in g_LeagueData.Values)
            {
                if (ld.AssociationID == associd)
                {
                    returnLeagueIDs.Add((int)ld.LeagueID);
                }
            }
            return returnLeagueIDs;
        }

    }
}
