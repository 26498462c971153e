/*
 * Runs the set-piece stages of the match engine for one team: free kicks, penalties, corners and
 * injury stoppages. Each process method handles one engine state. It acts only when this team is
 * match.teamInPlay, and it ends by writing the next state, its start time, the ball player and a
 * state-info dictionary into the match's next fields. Some branches instead take the kick and pass
 * the play result to setMatchState. Keys such as "foulPos", "takerNum", "fkType" and "wallPlayers"
 * carry choices from one stage to the next. The positioning helpers send players moving and return
 * the longest move time, and callers fold these with Mathf.Max so the next stage waits until the
 * slowest player arrives.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
namespace cyberio
{
	public partial class cTeam
	{
		/// <summary>
		/// Sends both teams to their free-kick shape and returns the latest arrival time, never
		/// less than the incoming t. The attacking team steers its formation toward formationPos
		/// with offside-aware destinations. The other team keeps clear of the ball by the wall
		/// distance, and any players listed under "wallPlayers" are left in place. At the end, run
		/// speeds are stretched so every run finishes at the returned time.
		/// </summary>
		public float freekickFormations(string fkType, v3d kickPos, v3d formationPos, float t)
		{
			cMatch match = soccerEngine.match;
			cMatchSetup.cDimensions dimensions = soccerEngine.matchSetup.dimensions;
			cTeam otherTeam = getOtherTeam();
			cFormationOptions options = new cFormationOptions();
			options.speed = 4f;
			options.destOffside = true;
			if (fkType == "indirect")
			{
				options.freeKick = true;
			}
			// A wide free kick uses its own positioning and returns early, so none of the
			// formation, wall or encroachment steps below run for it.
			if (fkType == "wide")
			{
				return Mathf.Max(t, wideFreeKickPositioning(kickPos));
			}
			if (fkType == "direct")
			{
				// For a direct kick the formation is anchored at x = 45 toward goalDirection,
				// whatever was passed in. Attackers are also placed beside the ball and in a line
				// along the wall.
				options.pullScale = 1f;
				formationPos = new v3d((float)(45 * goalDirection), 0f, 0f);
				// The other team's position-1 player goes to x = 50.5 toward goalDirection, one
				// metre to the side opposite the ball. Mathf.Sign returns 1 for zero, so a kick on
				// the centre line sends him to y = -1.
				otherTeam.teamPos[1].move(new v3d((float)goalDirection * 50.5f, -1f * Mathf.Sign(kickPos.vy), 0f), 1, 4f, 0f, 0f, 1f);
				float setupTime = buildFreekickCentre(kickPos);
				t = Mathf.Max(t, setupTime);
				setupTime = buildFreekickLine(kickPos);
				t = Mathf.Max(t, setupTime);
				// Possession and ball player are carried forward unchanged before the defenders
				// mark up, with marking timed to t.
				match.nextTeamInPlay = match.teamInPlay;
				match.nextPlayerOnBall = match.playerOnBall;
				otherTeam.markPlayers(t, true);
			}
			t = Mathf.Max(formationToBallPos(formationPos, homeAway, options), t);
			options = new cFormationOptions();
			options.speed = 4f;
			// Players already placed in the wall are excluded from the defenders' formation so
			// their wall spots are not overwritten.
			if (match.engineStateInfo.ContainsKey("wallPlayers"))
			{
				options.playersToIgnore = (List<int>)match.engineStateInfo["wallPlayers"];
			}
			t = Mathf.Max(otherTeam.formationToBallPos(formationPos, homeAway, options), t);
			// Encroachment is tested at time t, the time everyone has reached the position, and
			// any defender left inside dimensions.wall of the ball is pushed back out.
			t = Mathf.Max(otherTeam.fixEncroachment(kickPos, dimensions.wall, t, string.Empty, null), t);
			match.adjustRunSpeeds(t);
			return t;
		}

		/// <summary>
		/// Stages a free kick for the team in play. State 205 picks the taker and kick type and
		/// moves to 206. State 206 repeats while the deadball return is still in progress, and it
		/// builds the wall for a direct kick. It then goes to 66, which places the ball and walks
		/// the taker to his run-up spot. State 65 jogs the taker to the ball and leads to 10, where
		/// the kick is taken. If deadballReturn gives null, the sequence restarts at 205 with
		/// player 1 on the ball.
		/// </summary>
		public void processFreeKick()
		{
			cMatch match = soccerEngine.match;
			cPlaces places = soccerEngine.places;
			cPlayResult playResult = null;
			cTeam otherTeam = getOtherTeam();
			float stateTime = 0.1f;
			int takerNum = 0;
			int ballPlayerNum = match.playerOnBall;
			Dictionary<string, object> engineStateInfo = match.engineStateInfo;
			string fkType;
			cPlayer taker;
			// Half the pitch length, used as the x of the goal lines.
			float goalLineX = 52f;
			v3d foulPos = null;
			if (engineStateInfo.ContainsKey("foulPos"))
			{
				foulPos = (v3d)engineStateInfo["foulPos"];
			}
			Dictionary<string, object> stateInfo = new Dictionary<string, object>
			{
				{
					"type",
					"freeKick"
				},
				{
					"foulPos",
					foulPos
				}
			};
			int nextEngineState = 0;
			// Set on every call, including for the team not in play, before the possession check.
			match.afterGoalmouthDeadball = goalDirection;
			// Only the team in play runs the stage, so the other team's call leaves the next
			// fields untouched.
			if (match.teamInPlay == homeAway)
			{
				if (foulPos == null)
				{
					foulPos = players[ballPlayerNum].getPosition(0f);
				}
				v3d formationPos = v3d.clone(foulPos);
				// The formation anchor lies halfway between the foul and the goal line at 52 *
				// goalDirection. For example, with goalDirection 1 and a foul at x = 20, (20 + 52)
				// * 0.5 = 36. The anchor is recomputed on every call, not stored in the state
				// info.
				formationPos.vx = (foulPos.vx * (float)goalDirection + goalLineX) * 0.5f * (float)goalDirection;
				// State 10 takes the kick itself. The next state comes from setMatchState, so the
				// next fields at the end of this method are not written here.
				if (match.engineState == 10)
				{
					takerNum = match.playerOnBall;
					// The stored ball player may no longer be on the pitch. In that case the
					// nearest player to the foul takes over and is written back to the state info.
					if (!players.ContainsKey(takerNum))
					{
						int[] closestPlayers = getClosestPlayers(foulPos, new List<int>
						{
							1
						}, null, null);
						takerNum = closestPlayers[0];
						engineStateInfo["takerNum"] = takerNum;
						ballPlayerNum = takerNum;
					}
					taker = players[takerNum];
					// The kick type is judged again at kick time with the actual taker, and it
					// selects the queued play state and the afterDirectFreekick flag.
					fkType = match.getFreeKickType(foulPos, taker, goalDirection);
					string queuedState = "freeKickIndirect";
					match.afterDirectFreekick = false;
					if (fkType == "direct")
					{
						queuedState = "freeKickDirect";
						match.afterDirectFreekick = true;
					}
					else if (fkType == "wide")
					{
						queuedState = "freeKickWide";
					}
					// Wall players are handed to the kick as players to ignore.
					Dictionary<string, object> kickOptions = new Dictionary<string, object>();
					if (engineStateInfo.ContainsKey("wallPlayers"))
					{
						kickOptions.Add("ignorePlayers", engineStateInfo["wallPlayers"]);
					}
					playResult = taker.freeKick(queuedState, kickOptions);
					setMatchState(playResult);
					// After the kick, a wide free kick repositions with its own routine. Other
					// kinds move both formations toward the ball's position at the kick's end time
					// playResult.t.
					if (fkType == "wide")
					{
						wideFreeKickPositioning(foulPos);
					}
					else
					{
						formationsToBallPos(playResult.t, match.ball.getPosition(playResult.t), false, 0f, 0f);
					}
					ballPlayerNum = takerNum;
				}
				else
				{
					// State 205 picks the taker. For the managed team this is the right or left
					// deadball taker chosen in the team instructions, by the side of the foul. For
					// the other team it is the best free-kick taker.
					if (match.engineState == 205)
					{
						int candidateNum = 0;
						if (homeAway == match.managedTeam)
						{
							int deadballTakerPos = inst.deadballtakerright + 1;
							// Whether the foul is left or right is measured relative to the
							// attacking direction: foulPos.vy times goalDirection below zero picks
							// the left taker.
							if (foulPos.vy * (float)goalDirection < 0f)
							{
								deadballTakerPos = inst.deadballtakerleft + 1;
							}
							// An instruction of -1 becomes position 0 after the +1 shift. That
							// value, or a position with nobody in it, falls back to the player
							// closest to the foul.
							if (deadballTakerPos == 0 || !teamPos.ContainsKey(deadballTakerPos))
							{
								int[] closestPlayers = getClosestPlayers(foulPos, new List<int>
								{
									1
								}, null, null);
								candidateNum = closestPlayers[0];
							}
							else
							{
								candidateNum = teamPos[deadballTakerPos].playerNum;
							}
						}
						else
						{
							// Highest freekicks attribute wins. The comparison is strict, so on a
							// tie the first player met in dictionary order keeps the job.
							float bestFreekicks = -1f;
							foreach (KeyValuePair<int, cPlayer> pair in players)
							{
								cPlayer player = pair.Value;
								if ((float)player.attributes.freekicks > bestFreekicks)
								{
									bestFreekicks = (float)player.attributes.freekicks;
									candidateNum = player.playerNum;
								}
							}
						}
						// The candidate's kick type decides who actually takes it. Direct keeps
						// the candidate, wide uses the corner taker, and an indirect kick within
						// 30 m of (-52 * goalDirection, 0) goes to the team-position-1 player.
						fkType = match.getFreeKickType(foulPos, players[candidateNum], goalDirection);
						if (fkType == "direct")
						{
							takerNum = candidateNum;
							formationPos = new v3d((float)(45 * goalDirection), 0f, 0f);
						}
						else if (fkType == "wide")
						{
							takerNum = getCornerTaker(foulPos);
						}
						else
						{
							float goalDist = v3d.dist(foulPos, new v3d(goalLineX * (float)(-(float)goalDirection), 0f, 0f));
							if (goalDist < 30f)
							{
								takerNum = teamPos[1].playerNum;
							}
						}
						// Any branch that left no taker, such as an indirect kick 30 m or more
						// from that point, falls back to the player closest to the foul.
						if (takerNum == 0)
						{
							int[] closestToFoul = getClosestPlayers(foulPos, new List<int>
							{
								1
							}, null, null);
							takerNum = closestToFoul[0];
						}
						taker = players[takerNum];
						stateInfo.Add("takerNum", takerNum);
						stateInfo.Add("fkType", fkType);
						// deadballPlayerSelect supplies the time this stage lasts and who holds
						// the ball during it. The chosen taker and kick type travel on in the
						// state info.
						cDeadballPlayerNum deadballPlayer = deadballPlayerSelect(taker, foulPos, formationPos, fkType);
						nextEngineState = 206;
						stateTime = deadballPlayer.time;
						ballPlayerNum = deadballPlayer.playerNum;
					}
					else if (match.engineState == 206)
					{
						// State 206 repeats while deadballReturn reports state 0. A non-zero state
						// moves on to 66.
						fkType = (string)engineStateInfo["fkType"];
						cDeadballPlayerNum returnInfo = deadballReturn(foulPos, formationPos, fkType);
						if (returnInfo != null)
						{
							if (returnInfo.state == 0)
							{
								nextEngineState = 206;
							}
							else
							{
								nextEngineState = 66;
							}
							stateTime = returnInfo.time;
							ballPlayerNum = returnInfo.playerNum;
						}
						else
						{
							// With no return info the whole sequence restarts at 205 after 0.1 s,
							// and player number 1 is on the ball.
							nextEngineState = 205;
							stateTime = 0.1f;
							ballPlayerNum = 1;
						}
						// From here on the incoming state info is passed forward, so additions
						// such as "wallPlayers" reach the later stages.
						stateInfo = engineStateInfo;
						if (fkType == "direct")
						{
							// The wall size is 2, or 4 when the foul's pitch x lies between 10 m
							// short of and 20 m beyond the penalty-area edge measured here. For
							// example, 5 m beyond the edge gives a four-player wall.
							int scaleType = 2;
							v3d pitchPos = v3d.pitchPos(goalDirection, foulPos, true);
							float penaltyAreaEdge = places.penaltyArea[0].bottomRight.vx * -1f;
							if (fkType == "direct" && pitchPos.vx > penaltyAreaEdge - 10f && pitchPos.vx < penaltyAreaEdge + 20f)
							{
								scaleType = 4;
							}
							List<int> wallPlayers = new List<int>();
							// The wall is built by the defending team, and its members are
							// recorded so that later formation steps and the kick leave them
							// alone.
							float wallTime = otherTeam.buildWall(foulPos, scaleType, wallPlayers);
							stateTime = Mathf.Max(wallTime, stateTime);
							stateInfo["wallPlayers"] = wallPlayers;
						}
						freekickFormations(fkType, foulPos, formationPos, stateTime);
					}
					else
					{
						// States 66 and 65 reread kick type and taker from the state info. If the
						// taker has gone off, they pick a replacement as in state 10.
						fkType = (string)engineStateInfo["fkType"];
						takerNum = (int)engineStateInfo["takerNum"];
						if (!players.ContainsKey(takerNum))
						{
							int[] closestToFoul = getClosestPlayers(foulPos, new List<int>
							{
								1
							}, null, null);
							takerNum = closestToFoul[0];
							engineStateInfo["takerNum"] = takerNum;
							ballPlayerNum = takerNum;
						}
						taker = players[takerNum];
						stateInfo = engineStateInfo;
						if (match.engineState == 66)
						{
							// State 66 frees the ball and places it still at the foul on the
							// ground. It then walks the taker to his run-up position and freezes
							// the wall. The stage lasts until the slowest of these movements ends.
							match.ball.player = null;
							match.ball.kick(new p3d(new v3d(foulPos.vx, foulPos.vy, 0f), new v3d(0f, 0f, 0f)), false, false);
							v3d kickerPos = match.getKickerPos(foulPos, goalDirection, taker, 5f);
							stateTime = Mathf.Max(stateTime, taker.move(kickerPos, 1, mov.walkRange[0], 0f, 0f, 1f));
							getOtherTeam().freezeWall();
							stateTime = freekickFormations(fkType, foulPos, formationPos, stateTime);
							nextEngineState = 65;
						}
						else if (match.engineState == 65)
						{
							// State 65 jogs the taker to the ball and leads to state 10. The
							// formations are rescaled with the same offside-aware options for both
							// sides.
							stateTime = taker.move(foulPos, 1, mov.randSpeed("jog"), 0f, 0f, 1f);
							getOtherTeam().freezeWall();
							freekickFormations(fkType, foulPos, formationPos, stateTime);
							nextEngineState = 10;
							cFormationOptions options = new cFormationOptions();
							options.speed = 4f;
							options.destOffside = true;
							scaleFormations(formationPos, homeAway, options, options, stateTime);
						}
						ballPlayerNum = takerNum;
					}
					// Shared tail for states 205, 206, 66 and 65: the stage ends stateTime seconds
					// from now and possession stays with the team in play.
					match.nextEngineState = nextEngineState;
					match.nextStateTime = match.time + stateTime;
					match.nextTeamInPlay = match.teamInPlay;
					match.action = 0;
					match.nextPlayerOnBall = ballPlayerNum;
					match.nextEngineStateInfo = stateInfo;
				}
			}
		}

		/// <summary>
		/// Sets up both teams for a penalty and returns the latest arrival time, at least 0.01. The
		/// other team's position-1 player jogs to the goal at index 1 - dirIndex. Both formations
		/// then shift toward the spot, and each team clears the penalty areas and the wall distance
		/// around the spot. The taker and the ball player of this team are exempt from that
		/// clearing.
		/// </summary>
		public float formationToPenalty(cPlayer kickTaker, int playerOnBall)
		{
			cMatchSetup.cDimensions dimensions = soccerEngine.matchSetup.dimensions;
			int goalIndex = 1 - dirIndex;
			v3d aPos = soccerEngine.places.goal[goalIndex];
			cTeam otherTeam = getOtherTeam();
			cPlayer keeper = otherTeam.teamPos[1];
			float maxTime = 0.01f;
			List<int> ignore = new List<int>
			{
				kickTaker.playerNum,
				playerOnBall
			};
			v3d[] penaltyBallAndKickerPos = getPenaltyBallAndKickerPos(kickTaker, 0);
			v3d spotPos = penaltyBallAndKickerPos[1];
			// The spot comes from index 1 of the ball-and-kicker pair.
			maxTime = Mathf.Max(keeper.move(aPos, 1, cMatchSetup.movements["jog"], 0f, 0f, 1f), maxTime);
			maxTime = Mathf.Max(formationToBallPos(spotPos, homeAway, null), maxTime);
			maxTime = Mathf.Max(fixEncroachment(spotPos, dimensions.wall, maxTime, "pen", ignore), maxTime);
			maxTime = Mathf.Max(otherTeam.formationToBallPos(spotPos, homeAway, null), maxTime);
			maxTime = Mathf.Max(otherTeam.fixEncroachment(spotPos, dimensions.wall, maxTime, "pen", null), maxTime);
			return maxTime;
		}

		/// <summary>
		/// Returns the number of the on-pitch player nearest vPos at time t, not counting those in
		/// ignore. Nearness is Manhattan distance in x and y, so (3, 4) away counts as 7. An empty
		/// pitch returns 0, and ties keep the earlier player in the list.
		/// </summary>
		public int getClosePlayer(v3d vPos, float t = 0f, List<int> ignore = null)
		{
			int closestNum = 0;
			float closestDist = float.PositiveInfinity;
			v3d position = null;
			float dist = 0f;
			List<int> playersOnPitch = getPlayersOnPitch(ignore);
			int i = 0;
			int count = playersOnPitch.Count;
			while (i < count)
			{
				cPlayer player = players[playersOnPitch[i]];
				position = player.getPosition(t);
				dist = Mathf.Abs(vPos.vx - position.vx) + Mathf.Abs(vPos.vy - position.vy);
				if (dist < closestDist)
				{
					closestDist = dist;
					closestNum = player.playerNum;
				}
				i++;
			}
			return closestNum;
		}

		/// <summary>
		/// Same search as getClosePlayer, but it returns the player and the distance together. With
		/// nobody on the pitch the result holds null and positive infinity.
		/// </summary>
		public cNearest getClosePlayer2(v3d vPos, float t, List<int> ignore = null)
		{
			cPlayer closest = null;
			float closestDist = float.PositiveInfinity;
			v3d position = null;
			float dist = 0f;
			List<int> playersOnPitch = getPlayersOnPitch(ignore);
			int i = 0;
			int count = playersOnPitch.Count;
			while (i < count)
			{
				cPlayer player = players[playersOnPitch[i]];
				position = player.getPosition(t);
				dist = Mathf.Abs(vPos.vx - position.vx) + Mathf.Abs(vPos.vy - position.vy);
				if (dist < closestDist)
				{
					closestDist = dist;
					closest = player;
				}
				i++;
			}
			return new cNearest(closest, closestDist);
		}

		/// <summary>
		/// Stages a penalty for the team in play. State 106 selects the deadball player and goes to
		/// 112, which repeats until deadballReturn reports a non-zero state and then goes to 63.
		/// State 63 places the ball and waits a random moment. State 64 starts the run-up and leads
		/// to 11, where the shot is taken. A taker already chosen in the state info is kept, and
		/// otherwise the available penalty taker is used.
		/// </summary>
		public void processPenalty()
		{
			cMatch match = soccerEngine.match;
			float stateTime = 0f;
			Dictionary<string, object> engineStateInfo = match.engineStateInfo;
			Dictionary<string, object> stateInfo = engineStateInfo;
			v3d kickPos = null;
			cPlayer keeper = null;
			cPlayResult playResult = null;
			v3d kickerPos = null;
			int nextEngineState = 0;
			cPlayer taker = null;
			int takerNum = 0;
			if (stateInfo.ContainsKey("takerNum"))
			{
				takerNum = (int)stateInfo["takerNum"];
			}
			if (match.teamInPlay == homeAway)
			{
				int ballPlayerNum = takerNum;
				if (takerNum > 0)
				{
					taker = players[takerNum];
				}
				else
				{
					takerNum = getAvailablePenaltyTaker();
					taker = players[takerNum];
				}
				// The kick position is the spot at index 1 of the pair, the same point
				// formationToPenalty uses.
				v3d[] penaltyBallAndKickerPos = getPenaltyBallAndKickerPos(taker, 0);
				kickPos = penaltyBallAndKickerPos[1];
				// State 11 shoots as a penalty special type. Both formations then re-form around
				// the ball where it will be when the shot ends, and the new ball player is left
				// out of his team's move.
				if (match.engineState == 11)
				{
					Dictionary<string, object> shotOptions = new Dictionary<string, object>
					{
						{
							"specialType",
							cSoccerEngine.specialShotTypes.PEN
						}
					};
					playResult = taker.shoot(shotOptions);
					setMatchState(playResult);
					cFormationOptions options = new cFormationOptions();
					options.playersToIgnore = new List<int>
					{
						match.nextPlayerOnBall
					};
					match.teams[match.nextTeamInPlay].formationToBallPos(match.ball.getPosition(playResult.t), homeAway, options);
					match.teams[soccerEngine.otherTeam(match.nextTeamInPlay)].formationToBallPos(match.ball.getPosition(playResult.t), homeAway, null);
					// debugPens counts penalties taken, with index 0 for home and 1 for away.
					if (homeAway == "home")
					{
						match.debugPens[0]++;
					}
					else
					{
						match.debugPens[1]++;
					}
				}
				else
				{
					if (match.engineState == 106)
					{
						// Starts a fresh state info that holds the kick position and taker for the
						// later stages.
						cDeadballPlayerNum deadballPlayer = deadballPlayerSelect(taker, kickPos, kickPos, string.Empty);
						stateTime = deadballPlayer.time;
						ballPlayerNum = deadballPlayer.playerNum;
						stateInfo = new Dictionary<string, object>
						{
							{
								"type",
								"pen"
							},
							{
								"kickPos",
								kickPos
							},
							{
								"takerNum",
								takerNum
							}
						};
						nextEngineState = 112;
					}
					else if (match.engineState == 112)
					{
						cDeadballPlayerNum returnInfo = deadballReturn(kickPos, kickPos, string.Empty);
						if (returnInfo.state == 0)
						{
							nextEngineState = 112;
						}
						else
						{
							nextEngineState = 63;
						}
						stateTime = returnInfo.time;
						ballPlayerNum = returnInfo.playerNum;
						stateInfo = engineStateInfo;
					}
					else if (match.engineState == 63)
					{
						// The ball is released from any player and set on the spot. The taker
						// walks to a run-up spot.
						match.ball.player = null;
						match.ball.move(kickPos);
						kickerPos = match.getKickerPos(kickPos, goalDirection, taker, 5f);
						taker.move(kickerPos, 1, mov.walkSpeed, 0f, 0f, 1f);
						// The pause before the run-up is random and grows with urgency. For
						// example, a random value of 0.5 and urgency 1 give 2 + 1.5 = 3.5 s.
						stateTime = 2f + 3f * soccerEngine.rand.Float() * getUrgency();
						nextEngineState = 64;
					}
					else if (match.engineState == 64)
					{
						// The taker's start velocity is zeroed before the sprint, and the run's
						// duration becomes the stage length. The keeper is likewise reset and
						// sprints back to his start position.
						kickPos = (v3d)stateInfo["kickPos"];
						taker.startVelocity = new v3d(0f, 0f, 0f);
						stateTime = taker.move(kickPos, 1, mov.randSpeed("sprint"), 0f, 0f, 1f);
						nextEngineState = 11;
						keeper = getOtherTeam().teamPos[1];
						keeper.startVelocity = new v3d(0f, 0f, 0f);
						keeper.move(keeper.startPosition, 1, mov.randSpeed("sprint"), 0f, 0f, 1f);
						formationToBallPos(kickPos, homeAway, null);
						getOtherTeam().formationToBallPos(kickPos, homeAway, null);
					}
					// The penalty formation is refreshed in every stage except 11. If it finishes
					// before the stage ends, run speeds are adjusted to stateTime.
					float formationTime = formationToPenalty(taker, ballPlayerNum);
					if (formationTime < stateTime)
					{
						soccerEngine.match.adjustRunSpeeds(stateTime);
					}
					match.nextEngineState = nextEngineState;
					match.nextStateTime = match.time + stateTime;
					match.nextTeamInPlay = match.teamInPlay;
					match.action = 0;
					match.nextPlayerOnBall = ballPlayerNum;
					match.nextEngineStateInfo = stateInfo;
				}
			}
		}

		/// <summary>
		/// Pushes this team's players away from a dead ball and returns the longest resulting jog
		/// time, or 0 if nobody moved. Team position 1 is skipped, and so is anyone on a run that
		/// did not come from the formation. Positions are tested at testTime, so players are judged
		/// where they will be.
		/// </summary>
		public float fixEncroachment(v3d vBallPos, float minDist, float testTime, string type = "", List<int> ignore = null)
		{
			cPlaces places = soccerEngine.places;
			v3d vPos = null;
			v3d vPos2 = null;
			v3d offset = null;
			float maxTime = 0f;
			float moveTime = 0f;
			bool isPenalty = false;
			bool moved = false;
			if (type == "pen")
			{
				isPenalty = true;
			}
			foreach (KeyValuePair<int, cPlayer> keyValuePair in teamPos)
			{
				cPlayer value = keyValuePair.Value;
				if (value.teamPos != 1)
				{
					if (!value.hasRun() || value.runFromFormation)
					{
						moved = false;
						vPos = value.getPosition(testTime);
						if (isPenalty)
						{
							// In penalty mode, bottomRight.vx of penaltyArea[0] is taken as the
							// inner edge at the negative end, with its mirror at the positive end.
							// A player inside either area in x, and within bottomRight.vy of the
							// centre in y, is put 0.5 m outside that edge.
							cRect penaltyArea = places.penaltyArea[0];
							float areaEdgeX = penaltyArea.bottomRight.vx;
							if (vPos.vx < areaEdgeX)
							{
								if (Mathf.Abs(vPos.vy) < penaltyArea.bottomRight.vy)
								{
									vPos.vx = areaEdgeX + 0.5f;
									moved = true;
								}
							}
							else if (vPos.vx > -areaEdgeX && Mathf.Abs(vPos.vy) < penaltyArea.bottomRight.vy)
							{
								vPos.vx = -areaEdgeX - 0.5f;
								moved = true;
							}
						}
						if (value.team.tooCloseToDeadBall(minDist, vBallPos, vPos))
						{
							// A player too close is placed exactly minDist from the ball along the
							// line from ball to player.
							vPos2 = v3d.sub(vPos, vBallPos, true);
							offset = v3d.clone(vPos2);
							v3d.normalize(offset, false);
							v3d.scale(offset, minDist, false);
							vPos = v3d.add(vBallPos, offset, true);
							// If that spot falls beyond the corner in x or y, that offset
							// component is mirrored so the player lands on the pitch side of the
							// ball.
							if (Mathf.Abs(vPos.vx) > places.corner.vx)
							{
								offset.vx *= -1f;
							}
							if (Mathf.Abs(vPos.vy) > places.corner.vy)
							{
								offset.vy *= -1f;
							}
							vPos = v3d.add(vBallPos, offset, true);
							moved = true;
						}
						// The player's current run is dropped before the jog to the corrected
						// spot.
						if (moved)
						{
							value.removeRun();
							moveTime = value.move(vPos, 1, mov.randSpeed("jog"), 0f, 0f, 1f);
							if (moveTime > maxTime)
							{
								maxTime = moveTime;
							}
						}
					}
				}
			}
			return maxTime;
		}

		/// <summary>
		/// Returns a vector of length dimensions.wall pointing from the kick toward the near post,
		/// worked out with the other team's goalDirection and a 1 m y offset.
		/// </summary>
		public v3d getWallOffset(v3d vKickPos)
		{
			cMatchSetup.cDimensions dimensions = soccerEngine.matchSetup.dimensions;
			cTeam otherTeam = getOtherTeam();
			v3d freeKickNearPost = getFreeKickNearPost(vKickPos, 1f, otherTeam.goalDirection);
			v3d wallOffset = v3d.normalize(v3d.sub(freeKickNearPost, vKickPos, true), false);
			v3d.scale(wallOffset, dimensions.wall, false);
			return wallOffset;
		}

		/// <summary>
		/// Places up to numPlayersInWall of this team in a line across the kick's path, at the wall
		/// distance from the ball. Each player placed is added to wallPlayers, and the longest jog
		/// time is returned. The team-position-1 player and the player furthest forward are never
		/// used.
		/// </summary>
		public float buildWall(v3d vKickPos, int numPlayersInWall, List<int> wallPlayers)
		{
			float pitchLength = 104f;
			// Wall spots more than 52.5 m from the centre in x lie off the pitch and are skipped.
			float maxX = pitchLength * 0.5f + 0.5f;
			cTeam otherTeam = getOtherTeam();
			v3d wallOffset = getWallOffset(vKickPos);
			v3d vBallPos = v3d.add(vKickPos, wallOffset, true);
			int otherDirection = otherTeam.goalDirection;
			float angle = 1.5707964f;
			// The wall line is the offset turned by 90 degrees. The sign of the turn depends on
			// the other team's direction and the side of the kick, so the line runs the same way
			// relative to the goal from either side.
			if ((otherDirection < 0 && vKickPos.vy > 0f) || (otherDirection > 0 && vKickPos.vy <= 0f))
			{
				angle = -angle;
			}
			v3d wallLine = v3d.rotateXY(wallOffset, angle, true);
			v3d.normalize(wallLine, false);
			float spacing = 0.75f;
			int slot = 0;
			v3d step = null;
			v3d wallPos = null;
			float maxTime = 0f;
			float moveTime = 0f;
			step = v3d.scale(wallLine, -1.2f, true);
			v3d.add(vBallPos, step, false);
			cPlayer furthestPlayer = null;
			float furthestX = -10000f;
			// The player furthest toward goalDirection is found so that he can be kept out of the
			// wall.
			foreach (KeyValuePair<int, cPlayer> keyValuePair in players)
			{
				cPlayer value = keyValuePair.Value;
				float forwardX = value.getPosition(0f).vx * (float)goalDirection;
				if (forwardX > furthestX)
				{
					furthestPlayer = value;
					furthestX = forwardX;
				}
			}
			List<int> list = new List<int>();
			foreach (KeyValuePair<int, cPlayer> keyValuePair2 in teamPos)
			{
				int key = keyValuePair2.Key;
				if (key != 1 && key != furthestPlayer.teamPos)
				{
					list.Add(key);
				}
			}
			// Surplus candidates are dropped from the front of the list, in the order they were
			// gathered from teamPos.
			while (list.Count > numPlayersInWall)
			{
				list.RemoveAt(0);
			}
			int i = 0;
			int count = list.Count;
			while (i < count)
			{
				cPlayer wallPlayer = teamPos[list[i]];
				// Slots are 0.75 m apart starting at the wall centre. For example, four players
				// sit at 0, 0.75, 1.5 and 2.25 m along the line. A skipped off-pitch slot still
				// uses up its spacing.
				step = v3d.scale(wallLine, (float)slot * spacing, true);
				wallPos = v3d.add(vBallPos, step, true);
				if (Mathf.Abs(wallPos.vx) < maxX)
				{
					moveTime = wallPlayer.move(wallPos, 1, mov.randSpeed("jog"), 0f, 0f, 1f);
					wallPlayers.Add(wallPlayer.playerNum);
					if (moveTime > maxTime)
					{
						maxTime = moveTime;
					}
				}
				slot++;
				i++;
			}
			return maxTime;
		}

		/// <summary>
		/// Lines up this team's free players along the wall for a direct kick and returns the
		/// longest move time, at least 0.1. The line starts at the wall point, 10 m across toward
		/// the side away from the ball. Each placed player then shifts it by the next step from the
		/// offset table, which starts at a random entry and wraps around.
		/// </summary>
		public float buildFreekickLine(v3d kickPos)
		{
			cMatch match = soccerEngine.match;
			float maxTime = 0.1f;
			// side is -1 when the kick is at positive y and 1 otherwise, and it steers every y
			// shift away from the ball's side.
			int side = 1;
			if (kickPos.vy > 0f)
			{
				side = -1;
			}
			v3d[] array = new v3d[]
			{
				new v3d(0.1f, 3f, 0f),
				new v3d(-0.15f, 2.5f, 0f),
				new v3d(0.1f, 2.5f, 0f),
				new v3d(0.35f, 3f, 0f),
				new v3d(-0.25f, 2.5f, 0f),
				new v3d(0.2f, 3f, 0f),
				new v3d(-0.15f, 2f, 0f),
				new v3d(0.1f, 4f, 0f),
				new v3d(-0.2f, 2.5f, 0f),
				new v3d(-0.25f, 2f, 0f)
			};
			int offsetCount = array.Length;
			int offsetIndex = soccerEngine.rand.Int(offsetCount);
			cTeam otherTeam = getOtherTeam();
			v3d linePos = otherTeam.getWallOffset(kickPos);
			linePos = v3d.add(linePos, kickPos, false);
			linePos.vy += (float)(10 * side);
			float speed = 4f;
			// In state 10 the players run at 10 rather than 4. Three times in four, each one's
			// target is also moved 15 m toward goalDirection and 8 m back across.
			if (match.engineState == 10)
			{
				speed = 10f;
			}
			float val = speed;
			int i = 0;
			for (int j = 11; j > 1; j--)
			{
				if (teamPos.ContainsKey(j))
				{
					cPlayer player = teamPos[j];
					if (!player.hasRun())
					{
						v3d targetPos = v3d.clone(linePos);
						targetPos = v3d.add(targetPos, soccerEngine.rand.randXY(1.75f), false);
						if (match.engineState == 10)
						{
							if (soccerEngine.rand.Float() > 0.25f)
							{
								targetPos.vx += (float)goalDirection * 15f;
								targetPos.vy += -8f * (float)side;
							}
							val = speed + soccerEngine.rand.Float() * 3f;
						}
						float moveTime = player.move(targetPos, 1, speed, 0f, 0f, 1f);
						maxTime = Mathf.Max(maxTime, moveTime);
						// Offset steps are flipped in x by goalDirection and in y by side, so the
						// pattern mirrors with the attack direction.
						v3d offset = v3d.clone(array[offsetIndex]);
						offset.vx *= (float)goalDirection;
						offset.vy *= (float)side;
						linePos = v3d.add(linePos, offset, false);
						offsetIndex = (offsetIndex + 1) % offsetCount;
					}
				}
				// The counter advances for every position tried, whether or not it holds a free
				// player. The loop stops after positions 11 down to 4, so it places at most 8
				// players.
				if (i++ > 6)
				{
					break;
				}
			}
			return maxTime;
		}

		/// <summary>
		/// Places this team's first free player from positions 2–10 as a sidekick beside the ball
		/// and records him in freeKickSidekick, which is -1 if none is found. It also sends free
		/// players from positions 2 and 3 near (0, -5) and (0, 5), and the other team's first free
		/// player from positions 11 down to 2 near the centre spot. The longest move time is
		/// returned, at least 0.1.
		/// </summary>
		public float buildFreekickCentre(v3d kickPos)
		{
			cMatch match = soccerEngine.match;
			cTeam otherTeam = getOtherTeam();
			match.freeKickSidekick = -1;
			float maxTime = 0.1f;
			v3d[] array = new v3d[]
			{
				new v3d(0f, -5f, 0f),
				new v3d(0f, 5f, 0f)
			};
			float max = 4f;
			int i = 0;
			for (int j = 2; j < 11; j++)
			{
				if (teamPos.ContainsKey(j))
				{
					cPlayer player = teamPos[j];
					if (!player.hasRun())
					{
						// The sidekick stands 3.5 m from the ball toward the centre in x and 3 m
						// toward it in y, with a random jitter.
						v3d sidekickPos = v3d.add(kickPos, new v3d(Mathf.Sign(kickPos.vx) * -3.5f, Mathf.Sign(kickPos.vy) * -3f, 0f), true);
						sidekickPos = v3d.add(sidekickPos, soccerEngine.rand.randXY(1.5f), false);
						float moveTime = player.move(sidekickPos, 1, max, 0f, 0f, 1f);
						maxTime = Mathf.Max(maxTime, moveTime);
						match.freeKickSidekick = player.playerNum;
						break;
					}
				}
			}
			for (int k = 2; k < 11; k++)
			{
				if (teamPos.ContainsKey(k))
				{
					cPlayer player2 = teamPos[k];
					if (!player2.hasRun())
					{
						v3d centrePos = array[i];
						centrePos = v3d.add(centrePos, soccerEngine.rand.randXY(3.75f), false);
						float moveTime2 = player2.move(centrePos, 1, max, 0f, 0f, 1f);
						maxTime = Mathf.Max(maxTime, moveTime2);
					}
				}
				// Each position tried uses up an array entry, so only positions 2 and 3 are tried,
				// with entry 0 for position 2 and entry 1 for position 3.
				if (i++ > 0)
				{
					break;
				}
			}
			for (int l = 11; l > 1; l--)
			{
				if (otherTeam.teamPos.ContainsKey(l))
				{
					cPlayer player3 = otherTeam.teamPos[l];
					if (!player3.hasRun())
					{
						v3d spotPos = new v3d(0f, 0f, 0f);
						spotPos = v3d.add(spotPos, soccerEngine.rand.randXY(2.75f), false);
						float moveTime3 = player3.move(spotPos, 1, max, 0f, 0f, 1f);
						maxTime = Mathf.Max(maxTime, moveTime3);
						break;
					}
				}
			}
			return maxTime;
		}

		/// <summary>
		/// Cycles shootout kicks through this team's penalty ranking, wrapping at the smaller
		/// number of on-pitch players of the two teams. For example, kick 12 with 10 and 11 on the
		/// pitch gives 12 % 10 = 2, the third-best taker.
		/// </summary>
		public int getShootoutTakerNum(int count)
		{
			cTeam otherTeam = getOtherTeam();
			int ownCount = squad.getPlayersOnPitch().Count;
			int otherCount = otherTeam.squad.getPlayersOnPitch().Count;
			int takerCount = Mathf.Min(ownCount, otherCount);
			int bestPenaltyTaker = getBestPenaltyTaker(count % takerCount);
			return bestPenaltyTaker;
		}

		/// <summary>
		/// Ranks every player in players by the penalties attribute, highest first, and returns the
		/// number at index idx. List.Sort is not stable, so the order of tied players is not fixed.
		/// </summary>
		public int getBestPenaltyTaker(int idx)
		{
			List<cPlayer> list = new List<cPlayer>();
			foreach (KeyValuePair<int, cPlayer> keyValuePair in players)
			{
				list.Add(keyValuePair.Value);
			}
			list.Sort(delegate(cPlayer x, cPlayer y)
			{
				return y.attributes.penalties.CompareTo(x.attributes.penalties);
			});
			return list[idx].playerNum;
		}

		/// <summary>
		/// The managed team uses the penalty taker set in its instructions, shifted to a 1-based
		/// team position. If that position is empty, or the team is not managed, the best penalty
		/// taker is used.
		/// </summary>
		public int getAvailablePenaltyTaker()
		{
			int takerNum = 0;
			if (homeAway == cMatch.instance.managedTeam)
			{
				int takerPos = inst.penaltytaker + 1;
				if (teamPos.ContainsKey(takerPos))
				{
					takerNum = teamPos[takerPos].playerNum;
				}
			}
			if (takerNum == 0)
			{
				takerNum = getBestPenaltyTaker(0);
			}
			return takerNum;
		}

		/// <summary>
		/// Stages a corner for the team in play. An entry state goes to 110, then 72, then 204,
		/// then 9, and each stage reruns prepareCorner for its length. State 9 takes the kick and
		/// hands over through setMatchState. Between stages both formations re-form around (0, 0,
		/// 0), with the taker left out of his own team's move.
		/// </summary>
		public void processCornerKick()
		{
			float maxError = 12f;
			float minError = 7f;
			cMatch match = soccerEngine.match;
			float stateTime = 0f;
			v3d vPos = new v3d(0f, 0f, 0f);
			Dictionary<string, object> engineStateInfo = match.engineStateInfo;
			v3d cornerPos = (v3d)engineStateInfo["pPos"];
			int[] boundaryInfo = (int[])engineStateInfo["boundaryInfo"];
			cPlayResult playResult = null;
			if (match.teamInPlay == homeAway)
			{
				int cornerTaker = getCornerTaker(cornerPos);
				cPlayer taker = players[cornerTaker];
				float kickError = 0f;
				if (match.engineState == 9)
				{
					stateTime = prepareCorner(cornerPos, boundaryInfo);
					Dictionary<string, object> cross = taker.crossBall(5f);
					// Kick error scales down linearly with the corners attribute. A value of 0
					// gives 12, 1 gives 7, and 0.5 gives 9.5. A debug flag sets it to zero.
					kickError = maxError - (maxError - minError) * taker.attributes.corners;
					if (soccerEngine.match.seController.debugNoCornerError)
					{
						kickError = 0f;
					}
					v3d passPos = (v3d)cross["passPos"];
					float angle = (float)cross["angle"];
					v3d crossCurl = taker.getCrossCurl(passPos);
					playResult = taker.longKick(passPos, angle, kickError, string.Empty, new List<cPlayer>
					{
						taker
					}, crossCurl, false, 1000f, false);
					taker.removeRun();
					// After crossing, the taker drops his run and heads toward (52 *
					// goalDirection, 0) at speed 9.
					taker.move(new v3d((float)(52 * goalDirection), 0f, 0f), 1, 9f, 0f, 0f, 1f);
					match.afterGoalmouthDeadball = goalDirection;
					setMatchState(playResult);
					return;
				}
				stateTime = prepareCorner(cornerPos, boundaryInfo);
				// Each stage maps to the next one. Only one of the checks can match the current
				// state, and any other state starts the chain at 110.
				int nextEngineState = 110;
				if (match.engineState == 110)
				{
					nextEngineState = 72;
				}
				if (match.engineState == 72)
				{
					nextEngineState = 204;
				}
				if (match.engineState == 204)
				{
					nextEngineState = 9;
				}
				match.nextEngineState = nextEngineState;
				match.nextStateTime = match.time + stateTime;
				match.nextTeamInPlay = match.teamInPlay;
				match.action = 0;
				match.nextPlayerOnBall = cornerTaker;
				match.nextEngineStateInfo = engineStateInfo;
				cFormationOptions options = new cFormationOptions();
				options.playersToIgnore = new List<int>
				{
					match.nextPlayerOnBall
				};
				match.teams[match.nextTeamInPlay].formationToBallPos(vPos, homeAway, options);
				match.teams[soccerEngine.otherTeam(match.nextTeamInPlay)].formationToBallPos(vPos, homeAway, null);
			}
		}

		/// <summary>
		/// Returns a post position with its y shifted by yOffset. A ball at positive y uses
		/// backPost, and any other ball uses frontPost with the offset negated. The post table
		/// index is shotDirection with negatives clamped to 0, so -1 reads entry 0 and 1 reads
		/// entry 1.
		/// </summary>
		public v3d getFreeKickNearPost(v3d vBallPos, float yOffset, int shotDirection)
		{
			cPlaces places = soccerEngine.places;
			int postIndex = shotDirection;
			if (postIndex < 0)
			{
				postIndex = 0;
			}
			v3d post = v3d.clone(places.frontPost[postIndex]);
			if (vBallPos.vy > 0f)
			{
				post = v3d.clone(places.backPost[postIndex]);
			}
			else
			{
				yOffset *= -1f;
			}
			post.vy += yOffset;
			return post;
		}

		/// <summary>
		/// Stages an injury stoppage for the team in play. State 401 goes to 402 if the injury
		/// needs the physio and to 405 if not. State 402 runs the physio to the player and leads to
		/// 403, which goes to 404 when medics are needed and to 407 otherwise. States 404 and 408
		/// lead to 406. States 405, 406 and 407 end the stoppage by resuming the state and state
		/// info stored under "foulEs" and "foulEsi".
		/// </summary>
		public void processInjury()
		{
			cMatch match = soccerEngine.match;
			cInjuries injuries = soccerEngine.injuries;
			int engineState = match.engineState;
			Dictionary<string, object> engineStateInfo = match.engineStateInfo;
			// These defaults are the interrupted play state, used by any stage that does not set
			// its own.
			int nextEngineState = (int)engineStateInfo["foulEs"];
			Dictionary<string, object> nextStateInfo = (Dictionary<string, object>)engineStateInfo["foulEsi"];
			Dictionary<string, object> foulStateInfo = (Dictionary<string, object>)engineStateInfo["foulEsi"];
			v3d foulPos = null;
			cInjuries.cInjuredPart injuredPart = null;
			cPlayer ballPlayer = null;
			cPlayer injuredPlayer = null;
			cTeam otherTeam = null;
			cPlayer cardedPlayer = null;
			float stateTime = 5f;
			injuredPart = injuries.data[(int)engineStateInfo["injID"]];
			if (match.teamInPlay == homeAway)
			{
				injuredPlayer = playerCache[(int)engineStateInfo["playerNum"]];
				foulPos = (v3d)engineStateInfo["foulPos"];
				if (players.ContainsKey(match.playerOnBall))
				{
					ballPlayer = players[match.playerOnBall];
					ballPlayer.standStill();
				}
				match.referee.standStill();
				injuredPlayer.standStill();
				// Under a card, the carded player on the other team is also frozen if he is still
				// on the pitch.
				if ((string)foulStateInfo["type"] == "card")
				{
					otherTeam = getOtherTeam();
					int cardedNum = (int)foulStateInfo["playerNum"];
					if (otherTeam.players.ContainsKey(cardedNum))
					{
						cardedPlayer = otherTeam.players[cardedNum];
						cardedPlayer.standStill();
					}
				}
				match.ball.stop();
				if (engineState == 401)
				{
					if (injuries.needsPhysio(injuredPart))
					{
						nextEngineState = 402;
					}
					else
					{
						nextEngineState = 405;
					}
					nextStateInfo = engineStateInfo;
				}
				else if (engineState == 402)
				{
					// The physio's target sits 0.7 m off the player toward the centre in x and 0.7
					// m toward negative y.
					v3d v2 = injuredPlayer.getPosition(0f);
					v3d physioOffset = new v3d((v2.vx > 0f) ? -0.7f : 0.7f, -0.7f, 0f);
					v3d.add(v2, physioOffset, false);
					stateTime = match.physio.runToFoulPos(v2, stateTime);
					nextEngineState = 403;
					nextStateInfo = engineStateInfo;
				}
				else if (engineState == 403)
				{
					stateTime = 4f;
					if (injuries.needsMedics(injuredPart))
					{
						nextEngineState = 404;
					}
					else
					{
						nextEngineState = 407;
					}
					nextStateInfo = engineStateInfo;
				}
				else if (engineState == 404)
				{
					stateTime = 3f;
					nextEngineState = 406;
					nextStateInfo = engineStateInfo;
				}
				else if (engineState == 408)
				{
					nextEngineState = 406;
					nextStateInfo = engineStateInfo;
				}
				else if (engineState == 405)
				{
					// A player who needs no physio gets up, and his animation is backdated by 2 s.
					stateTime = 3f;
					injuredPlayer.removeRun();
					match.AddPlayerAnimation(injuredPlayer, PlayerAnimation.GET_UP, match.time - 2f);
				}
				else if (engineState == 407)
				{
					stateTime = Mathf.Max(match.physio.withdrawFromPos(mov.jogSpeed), stateTime);
					injuredPlayer.removeRun();
					match.AddPlayerAnimation(injuredPlayer, PlayerAnimation.GET_UP, match.time - 2f);
				}
				else if (engineState == 406 && match.prevEngineState == 404)
				{
					// After a medics visit the physio withdraws at walking pace. The injured
					// player follows his movement with a 0.02 lag and plays the injured get-up
					// animation, backdated by 3 s.
					stateTime = Mathf.Max(match.physio.withdrawFromPos(mov.walkSpeed), stateTime);
					injuredPlayer.removeRun();
					cRun followRun = cMovement.createFollowingRun(match.physio.movement, new Dictionary<string, object>
					{
						{
							"followStartPos",
							injuredPlayer.getPosition(0f)
						},
						{
							"lag",
							0.02f
						}
					});
					injuredPlayer.setRun(followRun);
					match.AddPlayerAnimation(injuredPlayer, PlayerAnimation.GET_UP_INJURED, match.time - 3f);
				}
				formationToBallPos(foulPos, homeAway, null);
				getOtherTeam().formationToBallPos(foulPos, homeAway, null);
				float nextStateTime = match.time + stateTime;
				// In the recording stage the injury goes into the squad under a zero-based index,
				// playerNum - 1. The stoppage length from the foul's time "t" to this stage's end
				// is also logged with the referee.
				if (soccerEngine.injuries.isInjuryRecordState(engineState))
				{
					squad.injure((int)engineStateInfo["playerNum"] - 1, match.time, (int)engineStateInfo["injID"], (int)engineStateInfo["injLen"]);
					match.referee.recordStoppage(nextStateTime, nextStateTime - (float)foulStateInfo["t"], match.currentPeriod);
				}
				match.nextEngineState = nextEngineState;
				match.nextEngineStateInfo = nextStateInfo;
				match.nextStateTime = nextStateTime;
				match.nextTeamInPlay = match.teamInPlay;
				match.nextPlayerOnBall = match.playerOnBall;
			}
		}
	}
}
