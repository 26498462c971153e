/*
 * Picks players and scores passes for one team, and sets where players stand and move for blocks,
 * long balls, passes into space, kick-offs, penalties, goal kicks, corners and shoot-outs. Most
 * methods read shared match state through soccerEngine.match, and read team instructions
 * (pressing, tempo, passing and attacking style) from getTeamTactics. Positions are mapped with
 * v3d.pitchPos by goalDirection so one set of thresholds serves both ends, and
 * cGameutil.scoreFromArray turns distances and offsets into weights from the team's lookup arrays.
 * Movement methods call player.move, which sets each player's run and returns its duration; the
 * callers take the largest of these durations as the time the phase needs.
 */
using System.Linq;
using System.Collections.Generic;
using PlayerRoles = cyberio.Tactics.PlayerRoles;
using UnityEngine;
namespace cyberio
{
    public partial class cTeam
    {
        /// <summary>
        /// Scans the given players in order and returns the one with the smallest
        /// getInterceptPointTime to vPoint, together with that time.
        /// </summary>
        public cClosestPlayer firstToPointList(v3d vPoint, List<cPlayer> include)
        {
            cPlayer hitter = null;
            // Starting value for the best time. If the list is empty, or no player beats 10000,
            // the result holds a null player and a time of 10000.
            float fastestTime = 10000f;
            int includeSize = include.Count;
            for(int i =0;i< includeSize;i++)
            {
                cPlayer player = include[i];
                float t = player.getInterceptPointTime(vPoint);
                // Strict comparison, so on equal times the earlier player in the list is kept.
                if (t < fastestTime)
                {
                    fastestTime = t;
                    hitter = player;
                }
            }
            return new cClosestPlayer(hitter, fastestTime);
        }

        /// <summary>
        /// Sends the teammate that firstToPoint picks toward the attacker's predicted position and
        /// records the pairing on both players. Returns null when the pressing setting says the
        /// attacker is still too deep to engage.
        /// </summary>
        public cPlayer block(cPlayer attacker, float time = 0)
        {
            cTactics tactics = soccerEngine.match.getTeamTactics(homeAway, true);
            cInstructions inst = tactics.inst;
            int pressing = inst.pressingid;
            float time0 = time;
            // A time of 0 means no time was given; the prediction then looks 1.7 seconds ahead.
            // The original time is still used below to decide whether to stretch the run.
            if (time0 == 0)
            {
                time0 = 1.7f;
            }

            // Attacker position in the attacker's own direction-normalised frame, so the
            // thresholds below measure how far up the pitch the attacker is.
            v3d pos = v3d.pitchPos(attacker.team.goalDirection, attacker.getPosition(0), false);
            // Pressing 1 blocks only once the attacker's x reaches 15, and pressing 2 once it
            // reaches -10. Any other pressing id always blocks.
            if (pressing == 1)
            {
                if(pos.vx < 15)
                    return null;
            }
            else if (pressing == 2)
            {
                if(pos.vx < -10)
                    return null;
            }
            v3d awayPos = attacker.getPosition(time0);
            List<int> include = new List<int>();
            cClosestPlayer closestTeamPos = firstToPoint(awayPos, new List<int> { teamPos[1].playerNum });
            cPlayer blockPlayer = closestTeamPos.player;

            // move returns the time the run takes, at the player's top speed.
            float t = blockPlayer.move(awayPos, 1, blockPlayer.maxSpeed(), 0, 0, 1);
            // Applies only when the caller supplied a time and the run would finish early. The run
            // is scaled by time / run.stop, so a 1 s run with time 2 gets a factor of 2. The
            // 0.0001 guard avoids dividing by a zero stop time.
            if (time > 0 && t > 0 && t < time && blockPlayer.run.stop > 0.0001)
            {
                cRun.scale(blockPlayer.run, time / blockPlayer.run.stop);
            }

            // Stores the link both ways: the attacker keeps its blocker's number, and debugMarkee
            // holds the attacker's number offset by 100.
            attacker.blockerNum = blockPlayer.playerNum;
            blockPlayer.debugMarkee = attacker.playerNum + 100;
            return blockPlayer;
        }

        /// <summary>
        /// Returns the closest-player result from firstToPoint for vPoint, or null when the
        /// pressing setting rules out engaging at that point.
        /// </summary>
        public cClosestPlayer checkBlock(v3d vPoint)
        {
            cTactics tactics = soccerEngine.match.getTeamTactics(homeAway, true);
            cInstructions inst = tactics.inst;
            int pressing = inst.pressingid;
            v3d pos = v3d.pitchPos(goalDirection, vPoint, true);
            if (pressing == 1)
            {
                // Goal 0 mapped with the opposite direction. With pressing 1, points more than 25
                // from it are ignored.
                v3d hisGoal = v3d.pitchPos(-goalDirection, soccerEngine.places.goal[0], true);
                float dist = v3d.dist(hisGoal, pos);
                if (dist > 25)
                {
                    return null;
                }
            }
            else if (pressing == 2)
            {
                // Pressing 2 rejects points whose normalised x is above the SIDE_WEIGHT value of
                // this class.
                if(pos.vx > SIDE_WEIGHT)
                    return null;
            }

            cClosestPlayer closestTeamPos = firstToPoint(vPoint, new List<int> { teamPos[1].playerNum });
            return closestTeamPos;
        }

        /// <summary>
        /// Returns a number that starts at 0.5, moves by 0.25 with tempo and then by the score
        /// situation. Tempo 1 gives 0.25 and tempo 3 gives 0.75; other tempo ids leave 0.5.
        /// </summary>
        public float getUrgency()
        {
            cMatch match = soccerEngine.match;
            float urgency = 0.5f;
            cTactics tactics = soccerEngine.match.getTeamTactics(homeAway, true);
            cInstructions inst = tactics.inst;
            int tempo = inst.tempoid;
            if (tempo == 1)
            {
                urgency -= 0.25f;
            }
            else if (tempo == 3)
            {
                urgency += 0.25f;
            }
            // Urgency grows with match time (in seconds). At time 0 the factor is 1; at minute 40 it
            // is 40/80*60 = 30, so trailing then adds 7.5. The result is not kept within 0..1.
            float relativity = Mathf.Max(1f, ((float)match.time / 60f / 80f) * 60f);
            // Score difference from this team's point of view: positive when it leads.
            int scoreDiff = match.homeScore - match.awayScore;
            if (homeAway == "away")
            {
                scoreDiff *= -1;
            }

            // Trailing adds 0.25 × relativity and leading subtracts 0.15 × relativity; a level
            // score adds nothing. At time 0, a leading tempo-1 side gets 0.25 - 0.15 = 0.1.
            if (scoreDiff < 0)
            {
                urgency += relativity * 0.25f;
            }
            else if (scoreDiff > 0)
            {
                urgency -= relativity * 0.15f;
            }
            return urgency;
        }

        /// <summary>
        /// Collects the players in teamPos whose current x, multiplied by the goalDirection
        /// argument, is below xpos. The argument hides the team's own goalDirection field.
        /// </summary>
        public List<cPlayer> GetPlayersBehindLine(float xpos, int goalDirection)
        {
            int total = totalPlayers;
            List<cPlayer> players = new List<cPlayer>();
            
            foreach(KeyValuePair<int, cPlayer> entry in teamPos)
            {
                cPlayer player = entry.Value;
                v3d pos = player.getPosition(0);
                // With goalDirection -1, a player at x = 10 gives -10, which is below an xpos of
                // 0, so that player is included.
                if (pos.vx * goalDirection < xpos)
                {
                    players.Add(player);
                }
            }
            return players;
        }

        /// <summary>
        /// Picks the best teammate for a long ball from kicker and returns a dictionary with
        /// "player", "score" and "errorRadius". Returns null when the kicker is close to goal or no
        /// candidate is found. Candidates are scored from lookup tables for distance and forward
        /// gain, then the score is scaled by passing style and role bonuses are added.
        /// </summary>
        public Dictionary<string, object> longBallScore(cPlayer kicker, int kickType)
        {
            // Fixed weights. SIDE_WEIGHT is also reused as the multiplier for the mixed passing
            // style and as the penalty for a stopper kicker.
            float SIDE_WEIGHT       = 10f;
            float ABS_POS_WEIGHT    = 30f;
            float FORWARD_WEIGHT    = 30f;
            float TARGET_MAN_WEIGHT = 20f;
            float PLAYMAKER_WEIGHT  = 20f;
            float AIR_QUALITY       = 4f;
            float GROUNDED_WEIGHT   = 5f;
            float FORTY_FIVE_DEGREE_BUFF = 100;
            float EXTRA_SCALE = 385;
            float formationWeight = 50;

            int total = totalPlayers;
            float kickerScore = -100000;
            cPlayer kickTarget = null;
            float kickTargetDist = 0f;

            // Half-length of the pitch in metres; the attacked goal sits at x = 52 in the
            // normalised frame.
            int xSide = 52;

            // Work out the from,to of the long ball
            int goalDirection = this.goalDirection;
            v3d kickerPos = v3d.pitchPos(goalDirection, kicker.getPosition(0), false);
            cTactics tactics = soccerEngine.match.getTeamTactics(homeAway, true);
            cInstructions inst = tactics.inst;
            int tempoId = inst.tempoid;
            int passingStyle = inst.passingstyleid;
            int attackingStyle = inst.attackingstyle;
            // Distance to goal with y scaled by 0.66. A kicker at (40, 15) gives (12, 9.9), with
            // length about 15.6; that is under 17, so no long ball is offered.
            v3d distToGoal = new v3d(xSide - kickerPos.vx, kickerPos.vy * 0.66f, 0);
            if(v3d.length(distToGoal) < 17)
                return null;

            float rangeMod = 1;

            // Score player, i, from absolute kicker position
            float topScore = cGameutil.scoreFromArray(kickerPos.vx, this.longBallAbsPos) * ABS_POS_WEIGHT;

            foreach(KeyValuePair<int, cPlayer> entry in teamPos)
            {
                cPlayer player = entry.Value;
                if (player == kicker)
                    continue;
                
                Tactics.PlayerRoles role = player.GetPlayerRole();
                // Uses each candidate's predicted position 0.7 s ahead.
                v3d from = v3d.pitchPos(goalDirection, player.getPosition(0.7f), false);
                // Skips candidates within 17 of the centre line in y whose x is below -38, which
                // is the band in front of the team's own goal.
                if (Mathf.Abs(from.vy) < 17.0f && xSide + from.vx < 14)
                {
                    continue;
                }
                v3d fromKicker = v3d.sub(from, kickerPos, true);

                float fromKickerDist = v3d.length(fromKicker);
                // Score player, i, intercept point distance to player movement request ideal range
                float interceptDistScore = cGameutil.scoreFromArray(fromKickerDist, this.longBallDist);

                // Score player, i, going forward relative to kicker
                float forward = cGameutil.scoreFromArray(fromKicker.vx,this.longBallForward);
                // Base score: distance-table score × 10, plus forward-gain score × 30, plus the
                // shared kicker-position score.
                float score = (interceptDistScore * SIDE_WEIGHT) + (forward * FORWARD_WEIGHT) + topScore; // Add up scores

                // Attacking-style side scores count only when the kicker's x is between -37 and
                // 32. Styles 2 to 5 select the both-flanks, left, right or middle table; other
                // styles add nothing.
                if (kickerPos .vx > -xSide+15 && kickerPos .vx < xSide - 20)
                {
                    float fromY = from.vy;
                    float sideScore = 0f;
                    switch (attackingStyle)
                    {
                        case 2:
                            sideScore =  cGameutil.scoreFromArray(fromY, this.longBallSideBothFlanks);
                            break;
                        case 3:
                            sideScore = cGameutil.scoreFromArray(fromY, this.longBallSideLeftFlank);
                            break;
                        case 4:
                            sideScore = cGameutil.scoreFromArray(fromY, this.longBallSideRightFlank);
                            break;
                        case 5:
                            sideScore = cGameutil.scoreFromArray(fromY, this.longBallSideMiddle);
                            break;
                    }

                    score += sideScore * formationWeight;
                }

                // Passing style multiplies the whole score: 1 → 5, 2 → 10, 3 → 100, anything else
                // → 385. Styles other than 1 and 2 also widen the error radius by 1.5.
                switch (passingStyle)
                {
                    case 1: // Grounded
                        score *= GROUNDED_WEIGHT;
                        break;
                    case 2: // Mixed
                        score *= SIDE_WEIGHT;
                        break;
                    case 3: // 45up
                        score *= FORTY_FIVE_DEGREE_BUFF;
                        rangeMod = 1.50f;
                        break;
                    default: // Aerial
                        score *= EXTRA_SCALE;
                        rangeMod = 1.50f;
                        break;
                }

                // Role bonuses are added after the multiplier, so 20 points weigh little against
                // scaled scores.
                if (role ==  PlayerRoles.TARGET_MAN)
                {
                    score += TARGET_MAN_WEIGHT;
                }
                else if (role == PlayerRoles.ADV_PLAYMAKER ||
                         role == PlayerRoles.DEEP_LYING_PLAYMAKER ||
                         role == PlayerRoles.PLAYMAKER ||
                         role == PlayerRoles.BALL_PLAYING_DEF) // Boost Playmakers as target players
                {
                    score += PLAYMAKER_WEIGHT;
                }

                // Strict comparison from a start of -100000, so the first candidate with the top
                // score wins ties.
                if (score > kickerScore)
                {
                    kickerScore = score;
                    kickTarget = player;
                    kickTargetDist = fromKickerDist;
                }
            }
            if (kickTarget != null)
            {
                float errorRadius = 0;
                // Error radius grows with pass length and shrinks with the target's skill. For
                // example, longPassing 0.5, length 30 and rangeMod 1.5 give (4 - 2 × 0.5) × 30 ×
                // 0.1 × 1.5 = 13.5. Kick type 2 uses freekicks and the 4.9/2.9 constants with no
                // range factor.
                if (kickType != 2)
                {
                    errorRadius = (AIR_QUALITY - ((AIR_QUALITY - 2f) * kickTarget.attributes.longPassing)) * kickTargetDist * 0.1f * rangeMod;
                }
                else
                {
                    errorRadius = (4.9f - ((4.9f - 2.9f) * kickTarget.attributes.freekicks)) * kickTargetDist * 0.1f;
                }
                if (soccerEngine.match.seController.debugNoLongballError)
                {
                    errorRadius = 0;
                }

                // Halves the score when the kicker is within 25 of the attacked goal's centre.
                if (v3d.dist(kickerPos, new v3d(xSide,0,0)) < 25)
                {
                    kickerScore *= 0.5f;
                }

                if (kicker.GetPlayerRole() == Tactics.PlayerRoles.STOPPER)
                {
                    kickerScore -= SIDE_WEIGHT;
                }

                // The score is scaled by 0.3 on return; the error radius is not.
                return new Dictionary<string, object> { { "player", kickTarget }, { "score", kickerScore * 0.3f }, { "errorRadius", errorRadius}};
            }
            return null;
        }

        /// <summary>
        /// Scores passes into space ahead of each outfield teammate and keeps those that beat a
        /// rising threshold and are not cut out by the opposition. Results go into the team's
        /// spaceBallPlayers list, which is cleared at the start and returned, so every call
        /// replaces the previous contents.
        /// </summary>
        public List<cSpaceBallResult> spaceBallScore(cPlayer kicker, float threshold)
        {
            cTeam otherTeam = getOtherTeam();
            spaceBallPlayers.Clear();

            cRange kickRange = soccerEngine.matchSetup.kick.place;
            float xSide = 52;
            // Work out the from,to of the long ball
            int goalDirection = this.goalDirection;
            v3d kickerPos = v3d.pitchPos(goalDirection, kicker.getPosition(0), false);
            v3d hisGoal = new v3d(xSide, 0, 0);
            cTactics tactics = soccerEngine.match.getTeamTactics(homeAway, true);
            cInstructions inst = tactics.inst;
            int attackingStyle = inst.attackingstyle;
            // Spread factor for the result's error, d × pass length × 0.1. longPassing 1 gives d =
            // 0.2, so a 30 m pass gets 0.6. The debug flag sets it to 0.
            float d = 0.5f - (0.3f * kicker.attributes.longPassing);
            if (soccerEngine.match.seController.debugNoSpaceballError)
            {
                d = 0;
            }
            float kickerGoalDist = v3d.dist(kickerPos, hisGoal);

            // Five target offsets tried for each player: 25 and 15 straight ahead, 6 ahead with 10
            // to either side, and 8 ahead.
            v3d[] tests = new v3d[] {
            new v3d(25f,0f,0f), new v3d(15f,0f,0), new v3d(6f, 10f,0), new v3d(6f,-10,0), new v3d(8, 0, 0), };
            
            foreach (KeyValuePair<int, cPlayer> entry in teamPos)
            {
                cPlayer player = entry.Value;
                // The player with teamPos 1 and the kicker are never candidates.
                if (player.teamPos == 1 || player == kicker)
                    continue;

                int testLength = tests.Length;
                for (int i = 0; i < testLength; i++)
                {
                    v3d test = tests[i];

                    //------------------------------------------------------------------
                    // From where will this player be when wants to receive the ball?
                    //------------------------------------------------------------------
                    float receiveT = player.receiveBallTime(kicker.getPosition(0), kickRange.min, kickRange.max);

                    // What is this position, flipped back to the opposition goal?
                    v3d to = v3d.pitchPos(goalDirection, player.getPosition(receiveT), false);

                    // Offset the position according to our improved weightings
                    v3d.add(to, test, false);

                    // Clamp to the pitch (North, South, East and West)
                    to = cMatch.instance.clampToPitch(to, 5f);

                    // Return the distance between that position and the kicker's position
                    v3d fromKicker = v3d.sub(to, kickerPos, true);

                    float fromKickerDist = v3d.length(fromKicker);
                    // Spots more than 40 from the kicker are dropped before any scoring.
                    if (fromKickerDist > 40)
                    {
                        continue;
                    }
                    //Score how much farther from our goal this pass is compared to the kicker
                    float goalDiffScore = 0f;
                    // Goal-gain scoring applies only when the kicker is within 30 of goal and the
                    // spot is more than 12 from it; the gain is the kicker's distance minus the
                    // spot's distance.
                    if (kickerGoalDist < 30)
                    {
                        float playerGoalDist = v3d.dist(to, hisGoal);
                        if (playerGoalDist > 12)
                        {
                            float goalDiff = kickerGoalDist - playerGoalDist;
                            goalDiffScore = cGameutil.scoreFromArray(goalDiff, spaceBallGoalDiff);
                        }
                    }

                    // Score 'difference' between kicker and possible receiver distance from kicker
                    float fromKickerScore = cGameutil.scoreFromArray(fromKicker.vx, this.spaceBallDiff);

                    // Score player, i, intercept point distance to player movement request ideal range
                    float interceptDistScore = cGameutil.scoreFromArray(fromKickerDist, this.spaceBallDist);

                    // Score player, i, movement towards our goal forward
                    v3d playerVel = v3d.pitchPos(goalDirection, player.getVelocity(0), true);
                    float forward = cGameutil.scoreFromArray(playerVel.vx, this.spaceBallVel);

                    // Add up scores
                    float score = fromKickerScore * 8 + interceptDistScore * 1f + forward * 2f + goalDiffScore * 1;

                    // Same kicker-x window as the long ball, -37 to 32, but side scores are
                    // weighted by 10 here.
                    if (kickerPos.vx > -xSide + 15 && kickerPos.vx < xSide - 20)
                    {
                        float toY = to.vy;
                        float sideScore = 0f;
                        switch (attackingStyle)
                        {
                            case 2:
                                sideScore = cGameutil.scoreFromArray(toY, spaceBallSideBothFlanks);
                                break;
                            case 3:
                                sideScore = cGameutil.scoreFromArray(toY, spaceBallSideLeftFlank);
                                break;
                            case 4:
                                sideScore = cGameutil.scoreFromArray(toY, spaceBallSideRightFlank);
                                break;
                            case 5:
                                sideScore = cGameutil.scoreFromArray(toY, spaceBallSideMiddle);
                                break;
                        }

                        score += sideScore * 10;
                    }

                    Tactics.PlayerRoles role = player.GetPlayerRole();
                    if (role == PlayerRoles.TARGET_MAN)
                    {
                        score += 20;
                    }
                    // Separate checks, but no role is in both sets, so at most 20 is added.
                    if (role == PlayerRoles.ADV_PLAYMAKER ||
                        role == PlayerRoles.DEEP_LYING_PLAYMAKER ||
                        role == PlayerRoles.PLAYMAKER ||
                        role == PlayerRoles.BALL_PLAYING_DEF)
                    {
                        score += 20;
                    }
                    // Scales the score into the range used by the threshold passed in.
                    score *= 100.5f;
                    // The threshold is raised to each accepted score, so each later entry must
                    // beat the previous one, and the last entry in the list has the highest score.
                    if (score > threshold)
                    {
                        bool isDink = false;
                        // Under 15 m the pass is always a dink. From 15 to 25 m the chance of a
                        // normal kick is (length - 15) / 10, so 20 m gives 50%. From 25 m the pass
                        // is never a dink.
                        if (fromKickerDist < 25)
                        {
                            isDink = true;
                            if (fromKickerDist > 15)
                            {
                                float dinkScore = (fromKickerDist - 15) / 10;
                                if (soccerEngine.rand.Float() < dinkScore)
                                {
                                    isDink = false;
                                }
                            }
                        }
                        v3d flPos = v3d.pitchPos(goalDirection, to, true);
                        p3d debugKick = null;
                        if (!isDink)
                        {
                            // A non-dink is a lofted kick launched at 30 degrees toward the spot;
                            // a dink uses calcKick within the setup's kick range.
                            debugKick = kicker.calcKickFromAngle(Mathf.Deg2Rad * 30, kicker.getPosition(0), flPos, 9.81f, null);
                        }
                        else
                        {
                            debugKick = kicker.calcKick(flPos, kickRange, 0, null, 0.1f, 0.1f, true);
                        }

                        // Simulates the ball path and the receiver's interception of it at
                        // spaceBallTimestep.
                        cInterceptPointGenSingleResult result = player.interceptPointGenSingle(debugKick, spaceBallTimestep, 0f, true);
                        if (result != null && result.hit)
                        {
                            v3d[] ballPath = result.ballPoints;
                            List<int> intPoints = result.idxList;

                            int idx0 = (intPoints.Count - 1);
                            // Checks the opposition against the path up to the receiver's last
                            // intercept index.
                            cInterception interception = otherTeam.checkInterception(ballPath, intPoints, spaceBallTimestep, idx0, 0.15f, null, 0f);
                            // Accepted when no opponent intercepts (index below 0), or when the
                            // score is exactly 100000.
                            if (interception.index < 0 || score == 100000)
                            {
                                cSpaceBallResult result2 = new cSpaceBallResult(score, player, flPos, d * fromKickerDist * 0.1f, isDink);
                                spaceBallPlayers.Add(result2);
                                threshold = score;
                            }
                        }
                    }
                }
            }

            return spaceBallPlayers;
        }

        /// <summary>
        /// Runs one step for the team in possession: the player on the ball either completes a
        /// keeper save or chooses an action. The result becomes the next match state, and the
        /// formation is then shifted toward where the ball will be.
        /// </summary>
        public void processPlayerInControl()
        {
            cMatch match = soccerEngine.match;
            cPlayResult result = null;
            if (match.teamInPlay == homeAway)
            {
                cPlayer player = players[match.playerOnBall];
                // In SAVE_COMP state the player on the ball is handling a save, so orchestrate is
                // not called.
                if (match.engineState == kEngineState.SAVE_COMP)
                {
                    result = player.processKeeperMakingSave(false, 0);
                }
                else
                {
                    result = player.orchestrate();
                }
                setMatchState(result);

                float backpass = 0;
                // Backpass bias of 0.3 when the ball carrier is more than 20 from the centre line
                // in y and in the attacking half of the normalised frame.
                v3d play = v3d.pitchPos(player.team.goalDirection, player.getPosition(00), true);
                if (Mathf.Abs(play.vy) > 20.0f && play.vx > 0)
                {
                    backpass = 0.3f;
                }

                // Checks the current engine state; setMatchState only filled the next-state
                // fields.
                if (match.engineState == kEngineState.POSSESSION ||
                    match.engineState == kEngineState.RESTART_KICK)
                {
                    float t = result.t;
                    // Formations follow the ball position predicted at the result's time, using
                    // both the result's backpass value and the local one.
                    formationsToBallPos(t, match.ball.getPosition(t), result.backpass, backpass, 0);
                }
            }
        }

        /// <summary>
        /// Copies a play result into the match's next-state fields. The change takes effect when
        /// the match moves to that state, at the current time plus result.t.
        /// </summary>
        public void setMatchState(cPlayResult result)
        {
            cMatch match = soccerEngine.match;

            match.nextEngineState = result.engineState;
            match.nextEngineStateInfo = result.engineStateInfo;
            match.nextStateTime = match.time + result.t;
            match.nextTeamInPlay = result.teamInPlay;
            match.action = result.action;
            match.nextPlayerOnBall = result.playerOnBall;
        }

        // retTime (out)
        public int[] returnPlayersToKickOffPositions(int speed, string teamInPlay, float[] retTime = null, bool notMoved = false)
        {
            // Resets the formation, places each player on the pitch at an own-half spot, and
            // pushes players out of the centre circle as kick-off rules require. Runs players to
            // those spots and returns the two players closest to the centre. Each player's slot is
            // found by teamPos - 1 in the formation list.
            formationToDefault();
            v2d[] teamPosList = formationToOwnHalf(formationMetres);

            float x = 0;
            float y = 0;
            int tp = 0;
            float dist = 0;
            float maxTime = 0;
            float t = 0;
            int play0 = 0;
            int play1 = 0;

            v3d origin = new v3d(0, 0, 0);
            v3d vEndToStart = null;
            float penWall = soccerEngine.matchSetup.dimensions.penwall;
            v3d diff = null;
            v2d[] outTeamPosList = new v2d[11];

            List<int> idList = getPlayersOnPitch(null);
            int players = idList.Count;

            for (int i = 0; i < players; i++)
            {
                cPlayer player = this.players[idList[i]];
                tp = player.teamPos;
                x = teamPosList[tp - 1].x;
                y = teamPosList[tp - 1].y;
                // Formation spots are built for the positive direction and flipped for a team
                // attacking the negative way.
                if (goalDirection < 0)
                {
                    v3d pos = flipCoords(new v3d(x, y, 0), true);
                    x = pos.vx;
                    y = pos.vy;
                }

                // The side not kicking off keeps every player at least penWall from the centre.
                if (teamInPlay != homeAway)
                {
                    vEndToStart = v3d.sub(new v3d(x, y, 0), origin, true);
                    dist = v3d.length(vEndToStart);
                    // A player on the centre point is nudged one unit toward its own side, so
                    // normalising has a direction. With a penWall of 9.15, that player ends at x =
                    // -9.15 × goalDirection, y = 0.
                    if (dist == 0)
                    {
                        vEndToStart.vx -= goalDirection;
                    }
                    // Projects a spot inside the circle radially onto its edge.
                    if (dist < penWall)
                    {
                        v3d.normalize(vEndToStart, false);
                        v3d.scale(vEndToStart, penWall, false);
                        diff = v3d.add(origin, vEndToStart, true);
                        x = diff.vx;
                        y = diff.vy;
                    }
                }

                outTeamPosList[tp - 1] = new v2d(x, y);
            }

            // Closeness is measured on the unflipped, unadjusted formation spots, not on live
            // positions.
            int[] closestPlayers = getClosestPlayers(new v3d(0, 0, 0), null, null, teamPosList);

            // Only the kicking side uses the closest player; play0 stays 0 otherwise.
            if (teamInPlay == homeAway)
            {
                play0 = closestPlayers[0];
                play1 = closestPlayers[1];
            }
            idList = getPlayersOnPitch(null);
            players = idList.Count;
            for (int i1 = 0; i1 < players; i1++)
            {
                cPlayer player = this.players[idList[i1]];
                tp = player.teamPos - 1;
                float handcuff = 0;

                if (teamInPlay == homeAway)
                {
                    if (player.playerNum == play0)
                    {

                        // The nearest player stands one metre behind the centre spot, on its own
                        // side.
                        outTeamPosList[tp].x = origin.vx - goalDirection;
                        outTeamPosList[tp].y = origin.vy;
                    }
                    else
                    {
                        // Teammates of the kick-off taker are also moved out to the circle edge.
                        diff = v3d.sub(new v3d(outTeamPosList[tp].x, outTeamPosList[tp].y, 0), origin, true);
                        if (v3d.length(diff) < penWall)
                        {
                            v3d.normalize(diff, false);
                            v3d.scale(diff, penWall, false);
                            diff = v3d.add(origin, diff, true);
                            outTeamPosList[tp].x = diff.vx;
                            outTeamPosList[tp].y = diff.vy;
                        }
                    }
                }

                x = outTeamPosList[tp].x;
                y = outTeamPosList[tp].y;

                // Players who already have a run keep it and add nothing to the returned time.
                if (!player.hasRun())
                {
                    if (speed != 0)
                    {
                        // Speed 1, 2 and 3 pick a random walk, jog or sprint speed. Only these
                        // keys exist, so other non-zero speeds have no entry.
                        Dictionary<int, string> speedTypes = new Dictionary<int, string>
                        {
                            { 1, "walk" },
                            { 2, "jog" },
                            { 3, "sprint" }
                        };
                        t = player.move(new v3d(x, y, 0), 1, mov.randSpeed(speedTypes[speed]), 0, 0, 1 - handcuff);
                        // A stationary run at the destination is combined after the movement run.
                        player.run = cRun.combine(new List<cRun> { player.run,
                            new cRun(new v3d(x, y, 0), new v3d(0, 0, 0), 0f, null) });
                    }
                    else
                    {
                        // Speed 0 uses move mode 0 at speed 9; notMoved then clears the
                        // playerMoved flag.
                        t = player.move(new v3d(x, y, 0), 0, 9f, 0, 0, 1 - handcuff);
                        if (notMoved) player.playerMoved = false;
                    }
                    player.runFromFormation = true;
                    if (t > maxTime)
                    {
                        maxTime = t;
                    }
                }

            }
            // The caller receives the longest run time through the first slot of retTime.
            if (retTime != null) retTime[0] = maxTime;

            return closestPlayers;
        }

        /// <summary>
        /// Finds the two players on the pitch nearest vPos and returns their numbers, nearest
        /// first. Position comes from posOverrides by player number, otherwise from
        /// teamPosOverrides by teamPos - 1, otherwise from the live position.
        /// </summary>
        public int[] getClosestPlayers(v3d vPos, List<int> playersToIgnore = null, 
          Dictionary<int, v2d> posOverrides = null, v2d[] teamPosOverrides = null)
        {
          // With fewer than two players on the pitch, the unfilled slots keep the defaults 1 and
          // 2.
          int[] playerNumOut = new int[] { 1, 2 };
          float[] distOut = new float[] { Mathf.Infinity, Mathf.Infinity };
          v3d vPlayerPos = null;
          v2d tPos = null;
      
          List<int> idList = this.getPlayersOnPitch(playersToIgnore);
          int players = idList.Count;

          for (int i = 0; i < players; i++)
          {
            cPlayer player = this.players[idList[i]];
            int playerNum = idList[i];
            if (posOverrides != null && posOverrides.ContainsKey(playerNum))
            {
              tPos = posOverrides[playerNum];
              vPlayerPos = new v3d(tPos.x, tPos.y, 0);
            }
            else if (teamPosOverrides != null)
            {
              tPos = teamPosOverrides[player.teamPos - 1];
              vPlayerPos = new v3d(tPos.x, tPos.y, 0);
            }
            else
            {
              vPlayerPos = player.getPosition(0);
            }

            v3d vDiff = v3d.sub(vPos, vPlayerPos, true);
            float d = v3d.length(vDiff);
            // A new nearest player moves the previous nearest into second place.
            if (d < distOut[0])
            {
              distOut[1] = distOut[0];
              playerNumOut[1] = playerNumOut[0];
              distOut[0] = d;
              playerNumOut[0] = playerNum;
            }
            else if (d < distOut[1])
            {
              distOut[1] = d;
              playerNumOut[1] = playerNum;
            }
          }
          return playerNumOut;
        }

        /// <summary>
        /// Returns the player whose own-half formation spot is nearest the centre spot, ignoring
        /// live positions. Strict comparison keeps the first of equally near players in dictionary
        /// order; the result is null if none is within 1000.
        /// </summary>
        public cPlayer getKickoffTaker()
        {
            v2d[] teamPosList = formationToOwnHalf(formationMetres);

            v3d vCenterPitch = new v3d(0, 0, 0);
            float d = 1000;
            cPlayer tClosestPlayer = null;
            foreach (KeyValuePair<int, cPlayer> entry in players)
            {
                cPlayer player = entry.Value;
                int tp = player.teamPos;
                v3d vPlayerPos = new v3d(teamPosList[tp - 1].x, teamPosList[tp - 1].y, 0);
                float ds = v3d.dist(vPlayerPos, vCenterPitch);
                if (ds < d)
                {
                    d = ds;
                    tClosestPlayer = player;
                }
            }
            return tClosestPlayer;
        }
        /// <summary>
        /// Ranks players by how much sooner they reach the line from vStart to vEnd than a ball at
        /// maximum strike speed reaches the same point. Players whose ratio exceeds minRatio are
        /// returned, together with the best ratio and that player's index in posArray.
        /// </summary>
        public cInterceptors getInterceptors(v3d vStart, v3d vEnd, List<cPlayer> posArray, float minRatio)
        {
          cMatchSetup matchSetup = this.soccerEngine.matchSetup;
          float maxBallVel = matchSetup.kick.strike.max;
          float maxPlayerVel = this.soccerEngine.movement.sprintSpeed;
          float dPointToPlayer = 0.0f;
          v3d vPointToPlayer = null;
          float dStartToPoint = 0;
          float playerBallTime = 0;
          float playerRunTime = 0;
          float playerBallRatio = 0;
          v3d vPoint = null;

          List<cInterceptor> iPlayers = new List<cInterceptor>();
          cMinPath pl = null;
          float maxRatio = 0;
          int playerIndex = 0;
          int len = posArray.Count;
          for (int i = 0; i < len; i++)
          {
            cPlayer player = posArray[i];
            v3d pPos = player.getPosition(0);
            // Nearest point on the line to the player's position flattened to the ground.
            pl = v3d.minPathToLine(v3d.flattenZ(pPos, true), vStart, vEnd, false);

            vPointToPlayer = pl.vStartToIntercept;
            dPointToPlayer = pl.dPointToIntercept;
            dStartToPoint = pl.dStartToIntercept;
            vPoint = v3d.add(vStart, vPointToPlayer, true);
            // Example: a point 20 m along the line with a maximum strike speed of 25 gives 0.8 s
            // for the ball. A player 4 m away with a sprint speed of 8 needs 0.5 s, so the ratio
            // is 1.6; values above 1 mean the player arrives first.
            playerBallTime = dStartToPoint / maxBallVel;
            playerRunTime = dPointToPlayer / maxPlayerVel;
            // A player standing on the line has a run time of 0, which gives an infinite ratio
            // when the ball distance is positive.
            playerBallRatio = playerBallTime / playerRunTime;
            if (playerBallRatio > minRatio)
            {
              iPlayers.Add(new cInterceptor(player.playerNum, vPoint, playerBallRatio, dPointToPlayer, playerRunTime, dStartToPoint, playerBallTime));
              if (playerBallRatio > maxRatio)
              {
                maxRatio = playerBallRatio;
                // An index into posArray, not a player number. If no player qualifies, the result
                // holds 0 and a ratio of 0.
                playerIndex = i;
              }
            }
          }
          return new cInterceptors(maxRatio, playerIndex, iPlayers);
        }


        /// <summary>
        /// Jogs each player toward the tunnel position and returns the longest run time, at least
        /// 0.1.
        /// </summary>
        public float returnPlayersToTunnel(float speed)
        {
            float handcuff = 0f;
            // Floor for the returned time when nobody needs to move.
            float maxTime = 0.1f;
            float t = 0;
            float threshold = 0f;

            v3d outPos = v3d.clone(soccerEngine.places.tunnel);

            foreach (KeyValuePair<int, cPlayer> entry in players)
            {
                cPlayer player = entry.Value;

                v3d thisOutPos = v3d.clone(outPos);
                // Players starting within 3 of the tunnel, or with a start y below 34, aim 8 lower
                // in y.
                if (v3d.dist(player.startPosition, outPos) < 3 || player.startPosition.vy < 34) // Starts BOX
                {
                    thisOutPos.vy -= 8;
                }
                // Players already within 3 of their target are not moved.
                if (v3d.dist(player.startPosition, thisOutPos) > 3)
                {
                    t = player.move(thisOutPos, 1, mov.randSpeed("jog"), 0, 0, 1 - handcuff);
                    // Each run is told to stop at its end, with 100 passed as the hold value.
                    cRun.stopAtEnd(player.run, 100);
                    if (t > maxTime)
                    {
                        maxTime = t;
                    }
                }
            }
            return maxTime;
        }

        /// <summary>
        /// Returns the penalty kicker's start point and the ball spot, in that order. The run-up
        /// has a random length and a random 5 to 10 degree angle set by the taker's foot. A
        /// non-zero direction overrides the team's goalDirection.
        /// </summary>
        public v3d[] getPenaltyBallAndKickerPos(cPlayer kickTaker, int direction = 0)
        {
            int goalDirection = this.goalDirection;
            if (direction != 0)
            {
                goalDirection = direction;
            }
            cPlaces places = soccerEngine.places;

            // Penalty spot 1, with x signed by direction so the spot is at the correct end.
            v3d penPos = v3d.clone(places.penaltySpot[1]);
            penPos.vx *= goalDirection;
            v3d vPenStart = null;

            float endLine = places.penaltyArea[0].bottomRight.vx;
            float penLine = places.penaltySpot[0].vx;
            float goalDiff = endLine - penLine;
            // Run-up length is random between half and all of the gap between the penalty area
            // edge x and the spot x; a gap of 6 gives 3 to 6.
            float dist = soccerEngine.rand.minMax(goalDiff / 2, goalDiff);
            float angle = soccerEngine.rand.minMax(Mathf.PI * 5 / 180, Mathf.PI * 10 / 180);

            v3d angledDist = new v3d(dist, 0, 0);

            // A two-footed taker ("b") is given a random foot; a right-footer's angle is negated
            // so the run-up comes from the other side.
            string foot = kickTaker.attributes.foot;
            if (foot == "b")
            {
                foot = soccerEngine.rand.list(new List<string> { "r", "l" });
            }
            if (foot == "r")
            {
                angle = -angle;
            }

            v3d.rotateXY(angledDist, angle, false);


            // The rotated offset is applied toward the team's own half of the spot: x is
            // subtracted when attacking the positive way and added otherwise.
            if (goalDirection > 0)
            {
                vPenStart = new v3d(penPos.vx - angledDist.vx, penPos.vy + angledDist.vy, 0);// (page 639)
            }
            else
            {
                vPenStart = v3d.add(penPos, angledDist, true);//(page 639)
            }

            v3d[] res = new v3d[] { vPenStart, penPos };

            return res;
        }


        /// <summary>
        /// Builds goal-kick positions for the kicker ("xPos", "yPos") and the ball ("xBallPos",
        /// "yBallPos") as floats, on the team's own goal-area side and on the y side stored in the
        /// state info.
        /// </summary>
        public Dictionary<string, object> getGoalKickBallAndKickerPos() //page 675
        {
            float d = 104f;
            cMatchSetup.cDimensions dim = soccerEngine.matchSetup.dimensions;
            // Reads the y of "pPos" from the engine state info to choose the side; the key must be
            // present.
            float y = ((v3d)soccerEngine.match.engineStateInfo["pPos"]).vy;
            // With a length of 104, the kicker stands at x = -49. The ball sits goalarea.x in from
            // the goal line; a goalarea.x of 5.5 gives -46.5. Both sit 1 inside the goal-area
            // half-width in y.
            Dictionary<string, object> outp = new Dictionary<string, object>
            {
                { "xPos", 3 - (d / 2) },
                { "yPos", (dim.goalarea.y / 2) - 1 },
                { "xBallPos", dim.goalarea.x - (d / 2) },
                { "yBallPos", (dim.goalarea.y / 2) - 1 }
            };
            // The x values are mirrored for a team attacking the negative way, and the y values
            // for a negative pPos.
            if (goalDirection < 0)
            {
                outp["xBallPos"] = -(float)outp["xBallPos"];
                outp["xPos"] = -(float)outp["xPos"];
            }
            if (y < 0)
            {
                outp["yBallPos"] = -(float)outp["yBallPos"];
                outp["yPos"] = -(float)outp["yPos"];
            }
            return outp;
        }
        
        /// <summary>
        /// Returns fixed shoot-out standing points, keyed by player number, for players without a
        /// run, mapped into the given direction's frame. Home uses the first table and away the
        /// second; each row is chosen by teamPos - 1.
        /// </summary>
        public Dictionary<int, v3d> getShootoutPositions(int goalDirection) // page 702, 672(1547)
        {
            float[][][] positions = new float[][][]
            {
                new float[][]
                {
                    new float[] {53f , 18f}, // ball
                    new float[] {-1f , 8f}, new float[] {-5f , 7f },
                    new float[] {-5f , 6.2f} , new float[] {-4.5f , 5.5f},
                    new float[] {-4.3f , 4.3f} , new float[] {-3f , 3.8f },
                    new float[] {-3.1f , 2f} , new float[] {-2.9f , 1f},
                    new float[] {-5.5f , 2.3f} , new float[] {-5.5f , 5.5f},
                },
                new float[][]
                {
                    new float[]{53f , -18f}, // ball
                    new float[]{-1f , -1f} , new float[]{-1.6f , -2.7f},
                    new float[]{-2.2f , -5.5f} , new float[]{-3f , -3.8f},
                    new float[]{-3.5f , -4.2f} , new float[]{-4.2f , -4.7f},
                    new float[]{-4.8f , -5f} , new float[]{-5f , -2.5f},
                    new float[]{-4.5f , -6.5f} , new float[]{-5f , -7f},
                }
            };

            int overrideId = 0; // Should be home team always
            if (homeAway == "away")
            {
                overrideId = 1;
            }

            float[][] positions2 = positions[overrideId];
            Dictionary<int, v3d> outp = new Dictionary<int, v3d>();
            v3d vTargPos = null;

            float[] target = null;
            foreach (KeyValuePair<int, cPlayer> entry in players)
            {
                cPlayer player = entry.Value;
                if(!player.hasRun())
                {
                    // teamPos 1 takes the first row, the one marked as the ball position at (53,
                    // ±18); the other rows are the remaining slots.
                    target = positions2[player.teamPos - 1];
                    vTargPos = v3d.pitchPos(goalDirection, new v3d(target[0], target[1], 0), false);
                    outp.Add(player.playerNum, vTargPos);
                }
            }

            return outp;
        }

        /// <summary>
        /// Returns two points for the corner nearest crossPos: the corner itself first, then a
        /// point cornerarc away along the 45 degree line into the pitch. boundaryInfo[1] == 1
        /// selects the positive-x end and any other value the negative end.
        /// </summary>
        public v3d[] getCornerKickBallAndKickerPos(int[] boundaryInfo, v3d crossPos) //page 673
        {
            float x = 52;
            float y = 39;
            v3d vStart = null;
            v3d vEnd = null;

            cMatchSetup.cDimensions dim = soccerEngine.matchSetup.dimensions;
            // 0.7071 is cos 45°, so each axis moves in by the same amount. A cornerarc of 1 puts
            // the second point at (51.29, 38.29) for the positive top corner.
            float diag = dim.cornerarc * 0.7071f;
            if (boundaryInfo[1] == 1)
            {
                if (crossPos.vy < 0)
                {
                    vStart = new v3d(x - diag, -y + diag, 0);
                    vEnd = new v3d(x, -y, 0);
                }
                else
                {
                    vStart = new v3d(x - diag, y - diag, 0);
                    vEnd = new v3d(x, y, 0);
                }
            }
            else
            {
                if (crossPos.vy < 0)
                {
                    vStart = new v3d(-x + diag, -y + diag, 0);
                    vEnd = new v3d(-x, -y, 0);
                }
                else
                {
                    vStart = new v3d(-x + diag, y - diag, 0);
                    vEnd = new v3d(-x, y, 0);
                }
            }

            v3d[] res = new v3d[] { vEnd, vStart };

            return res;
        }
        
        /// <summary>
        /// Kicks the ball toward a point short of kickPos, works out when the kick taker can
        /// collect it at a jog, runs the taker there, and returns the largest of the given time,
        /// the collection time and the run time.
        /// </summary>
        public float kickerIntercept(cPlayer kickTaker, v3d kickPos, float time)
        {
            cMatch match = soccerEngine.match;
            v3d ballPos = match.ball.getPosition(0);

            // The target is 60% of the way from the ball to kickPos; the kick uses strike speeds
            // 15 to 35 at 30 degrees.
            v3d ballTemp = v3d.add(ballPos, v3d.scale(v3d.sub(kickPos, ballPos, true), 0.6f, false), false);
            p3d kick = kickTaker.calcKick(ballTemp, new cRange(15f, 35f), Mathf.Deg2Rad * 30f, null, 0, 0, false);
            
            // This sets the match ball moving; later getPosition calls on the ball follow this
            // kick.
            soccerEngine.match.ball.kick(kick, false, false);


            v3d tPos = null;
            // Ball path over 2 s at 1/30 s steps, pruned before the taker's intercept search.
            v3d[] points = kick.genPoints(match.ball, 2f, 0.0333333f, true);
            List<int> idList = p3d.prunePoints(points, match.ball.posListLength, true);
            float res = kickTaker.interceptPointList(idList, points, idList.Count - 1, 0.0333333f,
                                                     0, cMatchSetup.movements["jog"]);
            // A found index is converted back to time; a pruned index of 45 gives 1.5 s.
            if (res >= 0)
            {
                int idAtRes = idList[(int)res];
                time = Mathf.Max(time, idAtRes * 0.0333333f);
                tPos = match.ball.getPosition(time);
            }
            else
            {
                // With no interception, the taker heads for the ball's position at 6 s, and the
                // time is at least 6.
                tPos = match.ball.getPosition(6f);
                time = Mathf.Max(time, 6f);
            }
            time = Mathf.Max(time, kickTaker.move(tPos, 1, cMatchSetup.movements["jog"],0,0,1));
            return time;
        }
        /// <summary>
        /// Lets the ball continue with its current velocity and finds which teammate at jog speed
        /// collects it first. That player runs to the collection point; if nobody collects it, the
        /// player nearest the ball's position at 8 s runs there. Also sends the kick taker to
        /// kickPos and, for most restart types, scales the formation. Returns the chosen player and
        /// the time.
        /// </summary>
        public cDeadballPlayerNum deadballPlayerSelect(cPlayer kickTaker, v3d kickPos, v3d formationPos, string type = "") //page 673
        {
            cMatch match = soccerEngine.match;
            cBall ball = match.ball;
            float sprintVel = cMatchSetup.movements["jog"];

            v3d bPos = ball.getPosition(0);
            v3d bVel = ball.getVelocity(0);
            p3d kick = new p3d(bPos, bVel);//page 674

            // The current ball state becomes a new kick so its path can be generated over 4 s.
            match.ball.kick(kick, true, true);
            int num = 0;
            float t = 8;
            v3d pPos = null;
            v3d[] points = kick.genPoints(ball, 4f, 0.0333333f, true);
            List<int> idList = p3d.prunePoints(points, ball.posListLength, true);
            // Searches this team for interceptors of the pruned path at jog speed, with no players
            // excluded.
            cInterception interception = checkInterception(points, idList, 0.0333333f, idList.Count - 1, 0, new List<int>(), sprintVel);
            if (interception.player != null)
            {
                // The interception index is mapped through idList to a step, then to time at 1/30
                // s per step.
                num = interception.player.playerNum;
                int index = idList[interception.index];
                t = index * 0.0333333f;
                pPos = match.ball.getPosition(t);
                cPlayer player = players[num];
                player.move(pPos, 2, sprintVel, t, 0, 1);
            }
            else
            {
                // Fallback target: the ball position at 8 s, given to getClosePlayer's choice.
                pPos = match.ball.getPosition(t);
                num = getClosePlayer(pPos, 0, null);
                cPlayer player = players[num];
                player.move(pPos, 1, sprintVel, 0, 9, 1);
            }

            // The kick taker walks to kickPos unless it is the collector.
            if (kickTaker.playerNum != num)
            {
                kickTaker.move(kickPos, 1, sprintVel, 0, 9, 1);
            }
            // Kick-off, shoot-out and throw-in leave formations alone. Indirect kicks set
            // freeKick; direct and wide set pullScale to 1.
            if (type != "kickoff" && type != "shootout" && type != "throwin")
            {
                cFormationOptions opts = new cFormationOptions();
                opts.speed = 4;
                opts.destOffside = true;
                if (type == "indirect")
                {
                    opts.freeKick = true;
                }
                if (type == "throwin" || type == "direct" || type == "wide")
                {
                    opts.pullScale = 1;
                }
                scaleFormations(formationPos, homeAway, opts, opts, t);
            }

            return new cDeadballPlayerNum(num, t, 0);
        }
        /// <summary>
        /// Returns the ball to the taker stored under "takerNum" in the state info. If that taker
        /// is the player on the ball, it jogs to kickPos and the ball is attached to it; otherwise
        /// kickerIntercept kicks the ball to the taker. Returns null if either player is not in
        /// this team.
        /// </summary>
        public cDeadballPlayerNum deadballReturn(v3d kickPos, v3d formationPos, string type = "") // page 676
        {
            cMatch match = soccerEngine.match;
            Dictionary<string, object> stateInfo = match.engineStateInfo;

            int animNum = (int)stateInfo["takerNum"];

            float t = 0.01f;
            int animate = 0;

            // Both the match's player on the ball and the stored taker must belong to this team.
            if (!(players.ContainsKey(match.playerOnBall) && players.ContainsKey(animNum)))
                return null;

            cPlayer animTaker = players[animNum];
            cPlayer matchTaker = players[match.playerOnBall];
            // The taker already on the ball carries it at heights 0 to 1.2 and sets animate to 1.
            // The returned time is at least 0.01 and covers the jog.
            if (animNum == match.playerOnBall)
            {
                matchTaker.move(kickPos, 1, cMatchSetup.movements["jog"], 0, 9, 1);
                t = Mathf.Max(t, matchTaker.run.stop);
                match.ball.player = matchTaker;
                match.ball.playerZPos0 = 0;
                match.ball.playerZPos1 = 1.2f;
                animate = 1;
            }
            else
            {
                // A different taker is given the ball by kickerIntercept, starting from 0.01 s.
                t = kickerIntercept(animTaker, kickPos, t);
            }

            // Formations are scaled only for types not in this list, such as "indirect", with
            // offside-aware destinations at speed 4.
            if (type != "kickoff" && type != "shootout" && type != "direct" && type != "wide" && type != "throwin")
            {
                cFormationOptions opts = new cFormationOptions();
                opts.speed = 4;
                opts.destOffside = true;
                if (type == "throwin")
                {
                    opts.pullScale = 1;
                }
                scaleFormations(formationPos, homeAway, opts, opts, t);
            }
            return new cDeadballPlayerNum((int)stateInfo["takerNum"], t, animate);
        }
        /// <summary>
        /// Stops every player listed under "wallPlayers" in the state info: each gets a stationary
        /// run at its current position and is marked as moved. Does nothing if the key is absent.
        /// </summary>
        public void freezeWall()//page 698a
        {
            cMatch match = soccerEngine.match;
            if (match.engineStateInfo.ContainsKey("wallPlayers"))
            {
                List<int> wallPlayerNums = (List<int>)match.engineStateInfo["wallPlayers"];
                for (int i = 0; i < wallPlayerNums.Count; i++)
                {
                    cPlayer player = players[wallPlayerNums[i]];
                    player.run = new cRun(player.getPosition(0), new v3d(0, 0, 0), 0f, null);
                    players[wallPlayerNums[i]].playerMoved = true;
                }
            }
        }
    }
}
