/*
 * Builds end-of-month and end-of-season awards, sums club income, keeps manager and club points,
 * scales shop prices and restores the UI after a match. The two team awards work the same way:
 * they look at one league's clubs, keep players who played in at least three quarters of their
 * club's games in the date window, group them by position bits, sort each group by average, and
 * fill fixed slots. Results go into g_TeamOfTheMonth, and the monthly version also posts a
 * message. The player-of-the-month award uses form scores per league and is stored at most once
 * per month number in g_playersOfTheMonth. ResumeGameAfterMatch starts setupScreenAftermatch,
 * which later clears ReturningFromMatchday.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;


namespace cyberio {

	#region Game

	public partial class Game : MonoBehaviour {

		//Key is Year, Value is the best team of the season
		private void TeamOfTheSeason(bool isSeason = true)
		{
			// The managed club's ID is used only to find its association, which gives the season
			// start date used as the award key.
			short clubid = this.ManagedClub[g_currUser].ClubID;

			DateTime startDate = getTeamAwardMinDate(isSeason);

			//to include last match.
			DateTime endDate = this.CurrentDate;
			// Adding one day and then subtracting the new day-of-month gives the last day of the
			// previous month, unless today is the month's last day. Example: 15 March gives 16
			// March, minus 16 days, so the end of February. 31 March gives 1 April, minus 1 day,
			// so 31 March.
			endDate = endDate.AddDays(1);
			endDate = endDate.AddDays(-endDate.Day);

			string sName = instance.g_season.SeasonID;

			DateTime sDate = Association.GetSeasonStartDate(Club.GetAssociationID(clubid),sName);
			// The season award is keyed by the year the season started, in the same dictionary
			// that holds monthly teams keyed by month number.
			int Year = sDate.Year;

			if( !g_TeamOfTheMonth.ContainsKey(Year))
			{
				g_TeamOfTheMonth.Add(Year, new BestTeamDictionary());
			}
			else
			{
				// Any earlier team stored for this year is replaced with an empty one first, so if
				// the early return below is taken the entry is left empty.
				g_TeamOfTheMonth[Year] = new BestTeamDictionary();
			}

			short id = GetCurrentUserClubID();

			byte div = Club.GetDivision(id);
			int associd = Club.GetAssociationID(id);

			League league = null;

			for (int i = 0; i < g_season.Leagues.Count; i++)
			{
				// The season award always uses the top division (Division 1) of the user's
				// association, not the user's own league.
				if (g_season.Leagues[i].AssocID == associd && g_season.Leagues[i].Division == 1)
				{
					league = g_season.Leagues[i];
					break;
				}
			}

			int k = league.NumClubs;

			Dictionary<string, Dictionary<int, float>> playerList = new Dictionary<string, Dictionary<int, float>>();

			for (int j = 0; j < k; j++)
			{
				short id2 = league.ClubID[league.ClubIX[j]];

				List<int> players = Club.GetPlayers(id2);
				// Stats are limited to the award window, so appearances and averages count only
				// matches between startDate and endDate.
				Dictionary<int,PlayerStats> docMapping = Club.GetCurrentSeasonStats(id2, startDate, endDate);

				//get total games played in the season.
				int totalGames = Club.GetNumberOfGames(id2, startDate, endDate);

				for (int i = 0; i < players.Count; i++)
				{
					int pid = players[i];
					float average = 0;

					int pp = PlayerData.GetPosition(pid);
					string posString = String.Empty;

					// The checks run in order and the first match wins, so a position value that
					// has the goalkeeper bit and other bits is grouped as "gk". A value with none
					// of these bits leaves posString empty.
					if ((pp & 1) != 0) // goalkeeper
					{
						posString = "gk";
					}
					else if ((pp & 14) != 0) // defenders
					{
						posString = "def";
					}
					else if ((pp & 8176) != 0) // midfielders
					{
						posString = "mid";
					}
					else if ((pp & 57344) != 0) // forwards
					{
						posString = "forward";
					}

					//Add percentage  - 75%
					if (docMapping.ContainsKey(pid) && docMapping[pid].App >= (0.75 * totalGames))
					{
						average = docMapping[pid].AvP;
					}

					if (average > 0)
					{
						if (!playerList.ContainsKey(posString))
							playerList.Add(posString, new Dictionary<int, float>());

						if (!playerList[posString].ContainsKey(pid))
							playerList[posString].Add(pid, average);
						else
							playerList[posString][pid] = average;
					}
				}
			}

			// Fewer than four position groups means at least one line could not be filled, so no
			// team is built.
			if (playerList.Count < 4)
			{
				return;
			}

			// Each group is rebuilt in descending order of average, so the selection loops below
			// meet the best players first.
			playerList["gk"] = playerList["gk"].OrderByDescending(kv => kv.Value).ToDictionary(kv => kv.Key, kv => kv.Value);
			playerList["def"] = playerList["def"].OrderByDescending(kv => kv.Value).ToDictionary(kv => kv.Key, kv => kv.Value);
			playerList["mid"] = playerList["mid"].OrderByDescending(kv => kv.Value).ToDictionary(kv => kv.Key, kv => kv.Value);
			playerList["forward"] = playerList["forward"].OrderByDescending(kv => kv.Value).ToDictionary(kv => kv.Key, kv => kv.Value);

			BestTeamDictionary awards = new BestTeamDictionary();

			#region player stats
			foreach (string key in playerList.Keys)
			{
				awards.Add(key, new PlayerForBestTeamList());

				// These counters cap each line at one left, one right and two central slots, which
				// is four defenders or midfielders at most. The side is taken from the preferred
				// position, not the position used for grouping.
				int switchForCentre = 0;
				int switchForLeft = 0;
				int switchForRight = 0;
				int pc = 0;

				foreach (int pid in playerList[key].Keys)
				{
					int preferredPos = PlayerData.GetPreferredPosition(pid);
					float gAverage = playerList[key][pid];
					short pClubID = Player.GetClubID(pid);

					if (key == "def" || key == "mid")
					{
						//Left-sided, right-sided and central positions across all lines
						if ((preferredPos & 9362) != 0 && switchForLeft == 0)
						{
							PlayerForBestTeam pl = new PlayerForBestTeam();
							pl.playerID = pid;
							pl.playerPosition = preferredPos;
							pl.posString = key + "-left";
							pl.playerAvg = gAverage;
							pl.clubID = pClubID;
							awards[key].Add(pl);
							pc++;
							switchForLeft++;
						}
						else if ((preferredPos & 37448) != 0 && switchForRight == 0)
						{
							PlayerForBestTeam pr = new PlayerForBestTeam();
							pr.playerID = pid;
							pr.playerPosition = preferredPos;
							pr.posString = key + "-right";
							pr.playerAvg = gAverage;
							pr.clubID = pClubID;
							awards[key].Add(pr);
							pc++;
							switchForRight++;
						}
						else if ((preferredPos & 18724) != 0 && switchForCentre < 2)
						{
							PlayerForBestTeam pc1 = new PlayerForBestTeam();
							pc1.playerID = pid;
							pc1.playerPosition = preferredPos;
							pc1.posString = key + "-centre-" + switchForCentre;
							pc1.playerAvg = gAverage;
							pc1.clubID = pClubID;
							awards[key].Add(pc1);
							pc++;
							switchForCentre++;
						}
						else if (pc == 4)
						{
							break;
						}
					}
					else
					{
						if (key == "gk")
						{
							PlayerForBestTeam pgk = new PlayerForBestTeam();
							pgk.playerID = pid;
							pgk.playerPosition = preferredPos;
							pgk.posString = key;
							pgk.playerAvg = gAverage;
							pgk.clubID = pClubID;
							awards[key].Add(pgk);
							// Only the highest-rated goalkeeper is taken.
							break;
						}
						else if (key == "forward" && switchForCentre < 2)
						{
							PlayerForBestTeam fow = new PlayerForBestTeam();
							fow.playerID = pid;
							fow.playerPosition = preferredPos;
							fow.posString = key + "-" + switchForCentre;
							fow.playerAvg = gAverage;
							fow.clubID = pClubID;
							awards[key].Add(fow);
							switchForCentre++;
						}
						else if (pc == 2)
						{
							break;
						}
					}
				}
			}
			#endregion

			g_TeamOfTheMonth[Year] = awards;

		}
		
		//Key is Month, Value is the best team of the month
		private void TeamOfTheMonth(bool isSeason = false)
		{
			// Going back 28 days from the day the awards run lands in the month being judged. That
			// month's number is the key for this award.
			DateTime oneMonthAgo = CurrentDate.AddDays(-28);
			int monthNumber = oneMonthAgo.Month;
			DateTime startDate = getTeamAwardMinDate(isSeason);

			//to include last match.
			DateTime endDate = this.CurrentDate;
			endDate = endDate.AddDays(1);
			endDate = endDate.AddDays(-endDate.Day);

			short id = GetCurrentUserClubID();

			// When the window has fewer than two fixture sets, the method returns before any entry
			// is created for the month.
			List<FixtureSet> f = g_season.Schedule.GetNumFixturesInDateRange(startDate, endDate);

			//Prevents Table Shows up in Your Cup.
			if (f.Count < 2)
				return;

			if (!g_TeamOfTheMonth.ContainsKey(monthNumber))
			{
				g_TeamOfTheMonth.Add(monthNumber, new BestTeamDictionary());
			}
			else
			{
				g_TeamOfTheMonth[monthNumber] = new BestTeamDictionary();
			}

			byte div = Club.GetDivision(id);
			int associd = Club.GetAssociationID(id);

			League league = null;

			for (int i = 0; i < g_season.Leagues.Count; i++)
			{
				// Unlike the season award, this picks the league the user's club actually plays
				// in, matched by its league data ID.
				if (g_season.Leagues[i].AssocID == associd && g_season.Leagues[i].LeagueDataID == Club.GetLeagueDataId(id))
				{
					league = g_season.Leagues[i];
					break;
				}
			}

			int k = league.NumClubs;

			Dictionary<string, Dictionary<int, float>> playerList = new Dictionary<string, Dictionary<int, float>>();

			for (int j = 0; j < k; j++)
			{
				short id2 = league.ClubID[league.ClubIX[j]];

				List<int> players = Club.GetPlayers(id2);
				Dictionary<int,PlayerStats> docMapping = Club.GetCurrentSeasonStats(id2, startDate, endDate);

				//get total games played in the season.
				int totalGames = Club.GetNumberOfGames(id2, startDate, endDate);

				for (int i = 0; i < players.Count; i++)
				{
					int pid = players[i];
					float average = 0;

					int pp = PlayerData.GetPosition(pid);
					string posString = String.Empty;

					if ((pp & 1) != 0) // goalkeeper
					{
						posString = "gk";
					}
					else if ((pp & 14) != 0) // defenders
					{
						posString = "def";
					}
					else if ((pp & 8176) != 0) // midfielders
					{
						posString = "mid";
					}
					else if ((pp & 57344) != 0) // forwards
					{
						posString = "forward";
					}

					//Add percentage  - 75%
					if (docMapping.ContainsKey(pid) && docMapping[pid].App >= (0.75 * totalGames))
					{
						average = docMapping[pid].AvP;
					}

					if (average > 0)
					{
						if (!playerList.ContainsKey(posString))
							playerList.Add(posString, new Dictionary<int, float>());

						if (!playerList[posString].ContainsKey(pid))
							playerList[posString].Add(pid, average);
						else
							playerList[posString][pid] = average;
					}
				}
			}


			if (playerList.Count < 4)
			{
				return;
			}

			// the outer key is the position.
			playerList["gk"] = playerList["gk"].OrderByDescending(kv => kv.Value).ToDictionary(kv => kv.Key, kv => kv.Value);
			playerList["def"] = playerList["def"].OrderByDescending(kv => kv.Value).ToDictionary(kv => kv.Key, kv => kv.Value);
			playerList["mid"] = playerList["mid"].OrderByDescending(kv => kv.Value).ToDictionary(kv => kv.Key, kv => kv.Value);
			playerList["forward"] = playerList["forward"].OrderByDescending(kv => kv.Value).ToDictionary(kv => kv.Key, kv => kv.Value);

			BestTeamDictionary awards = new BestTeamDictionary();

			#region player stats
			foreach (string key in playerList.Keys)
			{
				awards.Add(key, new PlayerForBestTeamList());

				int switchForCentre = 0;
				int switchForLeft = 0;
				int switchForRight = 0;
				int pc = 0;

				foreach (int pid in playerList[key].Keys)
				{
					int preferredPos = PlayerData.GetPreferredPosition(pid);
					float gAverage = playerList[key][pid];
					short pClubID = Player.GetClubID(pid);

					if (key == "def" || key == "mid")
					{
						//Left-sided, right-sided and central positions across all lines
						if ((preferredPos & 9362) != 0 && switchForLeft == 0)
						{
							PlayerForBestTeam pl = new PlayerForBestTeam();
							pl.playerID = pid;
							pl.playerPosition = preferredPos;
							pl.posString = key + "-left";
							pl.playerAvg = gAverage;
							pl.clubID = pClubID;
							awards[key].Add(pl);
							pc++;
							switchForLeft++;
						}
						else if ((preferredPos & 37448) != 0 && switchForRight == 0)
						{
							PlayerForBestTeam pr = new PlayerForBestTeam();
							pr.playerID = pid;
							pr.playerPosition = preferredPos;
							pr.posString = key + "-right";
							pr.playerAvg = gAverage;
							pr.clubID = pClubID;
							awards[key].Add(pr);
							pc++;
							switchForRight++;
						}
						else if ((preferredPos & 18724) != 0 && switchForCentre < 2)
						{
							PlayerForBestTeam pc1 = new PlayerForBestTeam();
							pc1.playerID = pid;
							pc1.playerPosition = preferredPos;
							pc1.posString = key + "-centre-" + switchForCentre;
							pc1.playerAvg = gAverage;
							pc1.clubID = pClubID;
							awards[key].Add(pc1);
							pc++;
							switchForCentre++;
						}
						else if (pc == 4)
						{
							break;
						}
					}
					else
					{
						if (key == "gk")
						{
							PlayerForBestTeam pgk = new PlayerForBestTeam();
							pgk.playerID = pid;
							pgk.playerPosition = preferredPos;
							pgk.posString = key;
							pgk.playerAvg = gAverage;
							pgk.clubID = pClubID;
							awards[key].Add(pgk);
							break;
						}
						else if (key == "forward" && switchForCentre < 2)
						{
							PlayerForBestTeam fow = new PlayerForBestTeam();
							fow.playerID = pid;
							fow.playerPosition = preferredPos;
							fow.posString = key + "-" + switchForCentre;
							fow.playerAvg = gAverage;
							fow.clubID = pClubID;
							awards[key].Add(fow);
							switchForCentre++;
						}
						else if (pc == 2)
						{
							break;
						}
					}
				}
			}
			#endregion

			g_TeamOfTheMonth[monthNumber] = awards;
			// The month's team is also posted as message 904 so it can be shown to the user.
			Messages.Add(904, awards);

		}

		/// <summary>
		/// Maps a rating to a text colour in bands: up to 2 white, up to 4 red, up to 6 orange, up
		/// to 8 olive, above 8 green. Example: 6.5 is olive and 8.01 is green.
		/// </summary>
		public Color getColourForText(float Value)
		{
			if (Value <= 2) { return Color.white; }
			if(Value <= 4) { return redTextColour; }
			if(Value <= 6) { return orangeTextColour; }
			if(Value <= 8) { return oliveTextColour; }

			return greenTextColour;
		}

		//Key is Month, Value is the best players per league
		private void BestPlayerOfTheMonth()
		{
			//need to see if the month has rolled over
			DateTime oneMonthAgo = CurrentDate.AddDays(-28);
			// Subtracting Day-1 days moves to the first of the month being judged. Example: on 1
			// April, 28 days back is 4 March, so the window starts on 1 March, and endDate below
			// is 31 March.
			int monthNumber = oneMonthAgo.Month;
			DateTime startOfMonth = oneMonthAgo;
			startOfMonth = startOfMonth.AddDays(-(startOfMonth.Day - 1));

			//to include last match.
			DateTime endDate = this.CurrentDate;
			endDate = endDate.AddDays(1);
			endDate = endDate.AddDays(-endDate.Day);

			BestPlayerDictionary awards = new BestPlayerDictionary();

			#region player of the month 
			// An existing entry for this month means the award has already been made, so the
			// method does nothing. This keeps the award to one run per month number.
			if (!g_playersOfTheMonth.ContainsKey(monthNumber))
			{
				g_playersOfTheMonth.Add(monthNumber, new BestPlayerDictionary());
			}
			else
			{
				return;
			}

			for (int i = 0; i < g_season.Leagues.Count; i++)
			{
				League league = g_season.Leagues[i];

				string leagueName = LeagueData.GetName(league.LeagueDataID);

				int k = league.NumClubs;
				// The best averages so far are reset for each league, so each league gets its own
				// winner.
				int older = 0;
				int younger = 0;
				for (int j = 0; j < k; j++)
				{
					short id = league.ClubID[league.ClubIX[j]];
					List<int> players = Club.GetPlayers(id);
					Dictionary<int,PlayerStats> docMapping = Club.GetCurrentSeasonStats(id, startOfMonth, endDate);

					for (int n = 0; n < players.Count; n++)
					{
						int pid = players[n];
						int olderPointAverage = 0;         //hold the points
						int youngerPointAverage = 0;//hold the points average
						int sum = 0;
						int age = Player.GetAge(pid);

						//The following take the form scores within the last month (the number of games played in the last month depends on how many are scheduled)
						if (docMapping.ContainsKey(pid) && docMapping[pid].form.Count >= 3)
						{
							for (int i1 = 0; i1 < docMapping[pid].form.Count; i1++)
							{
								sum += docMapping[pid].form[i1];
							}

							if (age <= 23)
							{
								// Integer division drops the fraction. Example: form scores 7, 8
								// and 8 sum to 23, and 23 / 3 gives 7.
								youngerPointAverage = sum / docMapping[pid].form.Count;
								if (youngerPointAverage > younger)
								{
									BestPlayer bp = new BestPlayer();
									bp.playerID = pid;
									bp.clubID = id;
									bp.averagePoints = youngerPointAverage;
									bp.leagueName = leagueName;
									younger = youngerPointAverage;
								}
							}
							else
							{
								olderPointAverage = sum / docMapping[pid].form.Count;
								// The comparison is strictly greater, so on a tie the first player
								// met keeps the award.
								if (olderPointAverage > older)
								{
									BestPlayer bp = new BestPlayer();
									bp.playerID = pid;
									bp.clubID = id;
									bp.averagePoints = olderPointAverage;
									bp.leagueName = leagueName;
									// Keyed by the league's index in the season's league list, so
									// each league keeps its own award.
									if (!awards.ContainsKey(i))
										awards.Add(i, new BestPlayer());
									awards[i] = bp;
									older = olderPointAverage;
								}
							}
						}
					}
				}
			}

			// With no award in any league, the month's entry stays as the empty dictionary added
			// above, and no message is posted.
			if (awards.Count() == 0)
			{
				return;
			}

			g_playersOfTheMonth[monthNumber] = awards;
			// The awards are posted as message 905 after they are stored.
			Messages.Add(905, awards);

			#endregion
		}

		public void calculateGoldenAwards()
		{
		}

		public void resetAwards()
		{
			// All four award histories are replaced with new empty dictionaries.
			g_TeamOfTheMonth = new Dictionary<int, BestTeamDictionary>();
			g_playersOfTheMonth = new Dictionary<int, BestPlayerDictionary> ();
			g_ManagersOfTheMonth = new Dictionary<int, ManagerList>();
			g_youthPlayersOfTheMonth = new Dictionary<int, BestPlayerDictionary> ();
		}

		/// <summary>
		/// Adds the eight income fields of every balance sheet entry of the current user's club.
		/// Expenses are not subtracted.
		/// </summary>
		public double getIncome()
		{
			double total = 0;

			for(int bb = 0; bb < ManagedClub[g_currUser].BalanceSheet.Count; bb++)
			{
				total +=
					(ManagedClub[g_currUser].BalanceSheet[bb].GateReceipts
					 + ManagedClub[g_currUser].BalanceSheet[bb].Merchandise
					 + ManagedClub[g_currUser].BalanceSheet[bb].OtherIncome
					 + ManagedClub[g_currUser].BalanceSheet[bb].PrizeMoney
					 + ManagedClub[g_currUser].BalanceSheet[bb].SeasonTicketReceipts
					 + ManagedClub[g_currUser].BalanceSheet[bb].Sponsor
					 + ManagedClub[g_currUser].BalanceSheet[bb].TransfersIn
					 + ManagedClub[g_currUser].BalanceSheet[bb].TVRevenue);
			}

			return total;
		}
		
		public double getWeekIncome()
		{
			List<BalanceSheet> balancesheet = ManagedClub[g_currUser].BalanceSheet;
			// Uses the second-to-last balance sheet entry, not the last. Returns 0 when there are
			// fewer than two entries.
			if(balancesheet.Count >= 2)
				return (balancesheet[balancesheet.Count-2].GateReceipts
				       + balancesheet[balancesheet.Count-2].Merchandise
				       + balancesheet[balancesheet.Count-2].OtherIncome
				       + balancesheet[balancesheet.Count-2].PrizeMoney
				       + balancesheet[balancesheet.Count-2].SeasonTicketReceipts
				       + balancesheet[balancesheet.Count-2].Sponsor
				       + balancesheet[balancesheet.Count-2].TransfersIn
				       + balancesheet[balancesheet.Count-2].TVRevenue);
			else
				return 0;
		}

		public List<int> getTransferList(int id)
		{
			// Returns null, not an empty list, for a club with no transfer list entry.
			if (g_clubdata_transferlist.ContainsKey(id))
				return g_clubdata_transferlist[id].List;
			else
				return null;
		}

		public void SetClubPoints(int points)
		{
			clubPoints = points;
		}

		public void AddClubPoints(int points)
		{
			clubPoints += points;
		}

		public void SpendClubPoints(int points)
		{
			clubPoints -= points;
		}

		/// <summary>
		/// With VIP the award object itself is doubled, so the toast shown later displays the
		/// doubled points.
		/// </summary>
		public void AddManagerPoints(ManagerPointAward award, bool Recreate)
		{
			//work out if we have VIP on
			if (Game.instance.VIP == 1)
				award.ManagerPoints = award.ManagerPoints * 2;

			ManagerPoints += award.ManagerPoints;
			// At most one level is gained per call. Points above the threshold carry over.
			// Example: a threshold of 100 with 90 points plus a 30-point award gives the next
			// level with 20 points. The length check stops indexing past the last level.
			if (ManagerLevel < Constants.CONST_MANAGER_LEVEL_POINTS.Length && ManagerPoints >= Constants.CONST_MANAGER_LEVEL_POINTS[ManagerLevel])
			{
				int club = Game.instance.ManagedClub[Game.instance.g_currUser].ClubID;
				// The rewards are those of the level being reached, hence ManagerLevel + 1.
				ManagerLevelReward levelRewards = Constants.CONST_MANAGER_LEVEL_REWARDS[ManagerLevel + 1];

				clubPoints += levelRewards.ClubPoints;
				int cashReward = Helpers.GetManagerLevelCashReward(ManagerLevel + 1, Club.GetClubsLeagueReputation((short)club));

				ManagerPoints -= Constants.CONST_MANAGER_LEVEL_POINTS[ManagerLevel];

				ManagerLevel++;

				// The level-up modal is only flagged while debug-tool processing is off.
				if (!Game.instance.DEBUG_TOOLS_PROCESSING)
					showLevelUpModalOnContinue = true;
			}

			// No toast is shown once the top level is reached or when Recreate is false.
			if (ManagerLevel != Constants.CONST_MANAGER_LEVEL_POINTS.Length && Recreate)
			{
				StartCoroutine(ShowXPToastAfterMatch(award));

			}
			else {
				//Don't show toast if already at max manager level.
			}

			ui.updateBottomBar();
		}

		IEnumerator ShowXPToastAfterMatch(ManagerPointAward award) {
			// Waiting for the end of the frame delays the toast until the current frame has been
			// drawn.
			yield return new WaitForEndOfFrame();
				// Without a reason key the toast shows only the points.
				if (award.ReasonTextKey != null) {
					ModalController.Instance().showXPToast(Translation.GetText(award.ReasonTextKey) + " ", award.ManagerPoints);
				}
				else {
					ModalController.Instance().showXPToast(string.Empty, award.ManagerPoints);
				}
		}

		public float GetCashAmount(long cashAmount)
		{
			int formationid = Game.instance.ManagedClub[Game.instance.g_currUser].currentTactics.inst.formationid;
			Team team = new Team();
			team.clubid = Game.instance.ManagedClub[Game.instance.g_currUser].ClubID;

			int avgRating = (int)Shop.AverageTeamRatingForShopPrices(15);
			// The price grows very fast with team rating because of the 15th power. Example:
			// avgRating 79 gives 0.8^15 ≈ 0.0352, so 10,000,000 becomes about 351,844.
			float Shop_VenueCost = cashAmount * Mathf.Pow((avgRating + 1f) / 100f, 15f);

			double round;
			// Prices under 250,000 round to the nearest 1,000, larger ones to the nearest 250,000.
			// The example above gives 250,000. Math.Round here rounds exact halves to the even
			// multiple.
			if (Shop_VenueCost < 250000) //Round to nearest thousand
				round = Math.Round(Shop_VenueCost / 1000d) * 1000d;
			else //Round to nearest 250 thousand
				round = Math.Round(Shop_VenueCost / 250000d) * 250000d;

			Shop_VenueCost = (float)round;

			return Shop_VenueCost;
		}

		public void ResumeGameAfterMatch()
		{
			// Runs only while ReturningFromMatchday is set. setupScreenAftermatch clears it later,
			// so a second call in between would repeat these steps.
			if (ReturningFromMatchday)
			{
				// The UI object is looked up again before it is used here.
				ui = GameObject.Find("UI").GetComponent<UI>();
				
				// Preload the interstitial for later
				if (!isDesktop && !instance.IsChinaBuild)
					AdsController.Instance.LoadInterstitial();

				tutorial = ui.getTutorialObject();
				tutorial.setSkipMatch(false);
				ui.CheckForOverlayElement(Constants.OverlayElement.TOP_BAR);
				ui.CheckForOverlayElement(Constants.OverlayElement.SIDE_BAR);
				ui.CheckForOverlayElement(Constants.OverlayElement.BOTTOM_BAR);

				matchReportVisible = true;

				// After-match processing runs after the overlay bars are checked and before the
				// games-played counters are raised and tracked.
				Matchday.ProcessAfterMatchDay();

				//Wee fix for desktop.
				if (isDesktop) {
					ui.topBar.gameObject.SetActive (true);
				}

				ui.ShowNormalModeBackground();

				NumGamePlayed ++;
				NumGamesPlayedThisSave++;
				TrackCustomEvent(NumGamesPlayedThisSave,NumGamePlayed,"MatchComplete");
				
				StartCoroutine(setupScreenAftermatch());

				
				// The stadium material references are cleared once the match scene has been left.
				StadiumGenerator.seatsMaterial = null;
				StadiumGenerator.seatsMaterialAway = null;
				StadiumGenerator.crowdMaterial = null;
				StadiumGenerator.pitchMaterial = null;
			}
		}

		public IEnumerator setupScreenAftermatch()
		{
			// The in-game UI is redrawn three seconds later, and only then is the Continue button
			// enabled and the matchday flag cleared.
			yield return new WaitForSeconds(3);

			ui = GameObject.Find("UI").GetComponent<UI>();
			ui.DrawInGameUI();

			if (isDesktop) {
				ui.topBar.gameObject.SetActive (true);
			}

			ReturningFromMatchday = false;

			// Desktop and other layouts keep the Continue buttons under different paths in the
			// match report screen.
			GameObject matchReportScreen = UI.screens[(int)Constants.Screens.MATCH_REPORT];
			if (!isDesktop)
			{
				matchReportScreen.transform.Find("TopPanel/ContinueBtn").gameObject.SetActive(true);
				matchReportScreen.transform.Find("TopPanel/ContinueBtnDisabled").gameObject.SetActive(false);
			}
			else
			{
				matchReportScreen.transform.Find("Continue/ContinueBtn").gameObject.SetActive(true);
				matchReportScreen.transform.Find("Continue/ContinueBtnDisabled").gameObject.SetActive(false);
			}

			yield return null;
		}

		/// <summary>
		/// Converts a player data ID to its key in g_PlayerData. Returns 0 when it is not found.
		/// </summary>
		public int playerDataIDToIndex(int playerDataID)
		{
			int idx = 0;
			// When the lookup table has entries it is the only source, with no fallback scan for a
			// missing ID. When it is null or empty, g_PlayerData is searched one entry at a time.
			if (g_playerDataIDLookup != null && g_playerDataIDLookup.Count > 0)
			{
				if (g_playerDataIDLookup.ContainsKey(playerDataID))
				{
					idx = g_playerDataIDLookup[playerDataID];
				}
			}
			else
			{
				foreach (KeyValuePair<int, PlayerData> keyValuePair in g_PlayerData)
				{
					if (playerDataID == keyValuePair.Value.PlayerDataID)
					{
						idx = keyValuePair.Key;
						break;
					}
				}
			}

			return idx;
		}
	}
}
#endregion
