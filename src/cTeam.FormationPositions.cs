/*
 * Works out where each player of a team should stand or run for the current ball position, and
 * sends them there as runs. getFormationEdges turns a ball position into a box of backline,
 * rightline, top and bottom edges plus a deepness value, and formationToPos passes that box with
 * formationMetres to formationCompress to get one target per team slot, indexed by teamPos − 1.
 * formationsToBallPos drives one update: it clears after-goalmouth state, runs offsideTrap,
 * formation moves and man-marking for both teams in a fixed order, then updates travel and work
 * done. offsideTrap writes the offsideTrapLine field, and formationToBallPos and
 * formationToCornerBallPos read it as a floor for outfield targets and then reset it to
 * −pitchLeft. Targets are built in a frame flipped by v3d.pitchPos with goalDirection and flipped
 * back just before each run is made.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace cyberio
{
    public partial class cTeam
    {
        /// <summary>
        /// Returns five floats, {backline, rightline, top, bottom, deepness}, in a frame shifted so
        /// x runs 0..104 and y runs 0..78. Tactics come from match.teamInPlay whatever teamInPlay
        /// is passed; the teamInPlay argument only picks the in-possession or out-of-possession
        /// branch. tactics.inst.backline and tactics.inst.width must each be 1..5, since they index
        /// five-entry lists.
        /// </summary>
        public float[] getFormationEdges(v3d vPos, string teamInPlay = "", float biasMod = 0)
        {
            var match = this.soccerEngine.match;
            // The pitch is taken as a fixed 104 × 78 here; only the penalty-area depth comes from
            // the match setup dimensions.
            float pitchSizeX = 104f;
            float pitchSizeY = 78f;
            float pitchLeft = pitchSizeX / 2f;
            float pitchDown = pitchSizeY / 2f;

            var dims = soccerEngine.matchSetup.dimensions;
            float boxEdge = dims.penaltyarea.x;
            float backlineDefault = boxEdge + 4f;
            float rightline = 0f;

            var tactics = match.getTeamTactics(match.teamInPlay);
            var inst = tactics.inst;
            var mentality = inst.mentality;
            var deepness = 0.6f;
            var sideIn = false;

            // sideIn is set only when the raw ball x is past 30, engineState is 1 and no player
            // holds the ball; it widens the out-of-possession push to 25 m and lifts the 62 m cap
            // below.
            if (vPos.vx > 30 && match.engineState == 1 && match.ball.player == null)
            {
                sideIn = true;
            }

            float rightlineAdjust = 25f;
            float mentalityAdjustMetres = sideIn ? 25 : 5;

            // Mentality 3 leaves the 0.6 base deepness as it is; every step above or below moves
            // it by PASS_ERROR_LOW, and biasMod is then added on top.
            deepness += (mentality - 3) * PASS_ERROR_LOW;

            deepness += biasMod;

            // Shifts the ball position by half the pitch on each axis, so the centre spot (0,0)
            // becomes (52,39).
            v3d vPosT = v3d.flattenZ(vPos, true);
            vPosT.vx += pitchLeft;
            vPosT.vy += pitchDown;

            // In possession the rightline sits 25 m ahead of the ball, capped at the far end
            // (104). Example: ball at raw x = −20 gives shifted x 32 and rightline 57.
            if (teamInPlay == homeAway)
            { // in possession
              // get rightline from x
                rightline = vPosT.vx + rightlineAdjust;
                if (rightline > pitchSizeX)
                {
                    rightline = pitchSizeX;
                }

                // get backline from rightline
                backlineDefault = vPosT.vx * 0.7f;
                // The backline is 70% of the shifted ball x, at most 53 and, except in
                // engineStates 102, 107 and 7, at least 30. Example: shifted x 32 gives 22.4,
                // which is raised to 30.
                if (backlineDefault > 53f)
                {
                    backlineDefault = 53f;
                }
                else if (backlineDefault < 30f && match.engineState != 102 && match.engineState != 107 && match.engineState != 7)
                {
                    backlineDefault = 30f;
                }
            }
            else
            {  // reacting to opposition
                // Out of possession the rightline sits 5 m (or 25 m when sideIn) ahead of the
                // ball, held between 39 and 62. Hitting the 39 floor also forces deepness to 0.1,
                // so it overrides the mentality and bias terms.
                rightline = vPosT.vx + mentalityAdjustMetres;
                if (rightline < 39f)
                {
                    deepness = 0.1f;
                    rightline = 39f;
                }
                else if (rightline > 62f && sideIn == false)
                {
                    rightline = 62f;
                }

                // A higher backline tactic uses a smaller fraction of the ball x: setting 1 gives
                // 0.58·x + 2 and setting 5 gives 0.46·x + 2. Example: shifted x 40 with setting 3
                // gives 40 · 0.52 + 2 = 22.8.
                List<float> backlines = new List<float>() { 0.58f, 0.55f, 0.52f, 0.49f, 0.46f };
                // get backline from rightline
                backlineDefault = vPosT.vx * backlines[tactics.inst.backline - 1] + 2f;
            }

            // Whichever branch ran, the rightline never falls below the halfway line (52).
            if (rightline < pitchLeft)
            {
                rightline = pitchLeft;
            }

            float wingWidth;

            // Width tactic 1..5 maps to 20, 16, 12, 8 or 4 m, so a higher width setting gives a
            // smaller wingWidth.
            List<int> widths = new List<int>() { 20, 16, 12, 8, 4 };
            wingWidth = widths[tactics.inst.width - 1];

            float vPosY = vPosT.vy;
            // topline is the ball's offset from the centre line across the pitch, clamped to
            // ±wingWidth. Example: wingWidth 12 and ball at raw y 10 gives topline 10, top 22 and
            // bottom 10 + 78 − 12 = 76.
            float topline = vPosY - pitchDown;
            if (topline < -wingWidth)
            {
                topline = -wingWidth;
            }
            else if (topline > wingWidth)
            {
                topline = wingWidth;
            }

            float top = topline + wingWidth;

            float bottomline = topline + pitchSizeY - wingWidth;

            float[] formationEdges = { backlineDefault, rightline, top, bottomline, deepness };

            return formationEdges;
        }

        /// <summary>
        /// An empty teamInPlay is replaced by the match's current team in play. The result holds
        /// one target per slot, indexed by teamPos − 1, and the compress flag is true only when
        /// that team is this one.
        /// </summary>
        public v2d[] formationToPos(v3d vPos, string teamInPlay = "", float biasMod = 0)
        {
            if (teamInPlay == string.Empty)
            {
                teamInPlay = soccerEngine.match.teamInPlay;
            }

            float[] formationEdges = getFormationEdges(vPos, teamInPlay, biasMod);

            v2d[] destFormationDetail = formationCompress(
                 this.formationMetres,
                 formationEdges[0],     // backline
                 formationEdges[1],     // rightline
                 formationEdges[2],     // top
                 formationEdges[3],     // bottom
                 teamInPlay == homeAway, // if on the right of the pitch
                 teamInPlay,
                 formationEdges[4]      // deepness
            );

            return destFormationDetail;
        }

        /// <summary>
        /// Mirrors the formation when this team plays towards negative x, then sends every slotted
        /// player to formation[teamPos − 1] at a random jog speed. Returns the longest of their
        /// move times, or 0 if teamPos is empty. The formation needs an entry for every slot number
        /// in use.
        /// </summary>
        public float moveToFormation(v2d[] formation)
        {
            float time = 0;
            if (this.goalDirection < 0)
            {
                formation = formationFlip(formation);
            }

            foreach (KeyValuePair<int, cPlayer> rec in this.teamPos)
            {
                cPlayer player = rec.Value;
                v2d xy = formation[player.teamPos - 1];

                v3d toPos = new v3d(xy.x, xy.y, 0);
                time = Mathf.Max(time, player.move(toPos, 1, mov.randSpeed("jog")));
            }

            return time;
        }

        /// <summary>
        /// Finds the best outfield marker for a point. The goalkeeper (slot 1) and players on a run
        /// not started from formation are skipped. Each cost is intercept time plus half the
        /// distance, e.g. 2 s + 0.5 · 6 m = 5. If nobody qualifies, it returns a null player with
        /// cost 10000.
        /// </summary>
        public cNearest firstToMark(v3d vPoint)
        {
            cPlayer firstMarker = null;
            float time = 10000f;
            float weight = 0.5f;
            foreach (KeyValuePair<int, cPlayer> rec in this.teamPos)
            {
                cPlayer markerPlayer = rec.Value;
                if (markerPlayer.teamPos == 1)
                {
                    continue;
                }
                if ((markerPlayer.hasRun() && markerPlayer.runFromFormation == false))
                {
                    continue;
                }
                float playerTime = markerPlayer.getInterceptPointTime(vPoint);
                float dist = v3d.dist(markerPlayer.getPosition(), vPoint);
                playerTime += dist * weight;
                if (playerTime < time)
                {
                    time = playerTime;
                    firstMarker = markerPlayer;
                }
            }

            return new cNearest(firstMarker, time);
        }

        /// <summary>
        /// Costs each eligible marker by its intercept time to vPoint plus half its distance to the
        /// attacker's current position, then sorts the list by that cost, which is kept in the dist
        /// field. The local SIDE_WEIGHT threshold is 10, or 100 for a free kick.
        /// </summary>
        public List<cNearest> getMarkers(cPlayer attacker, v3d vPoint, bool freekick)
        {
            List<cNearest> markers = new List<cNearest>();
            float SIDE_WEIGHT = 10f;

            if (freekick)
            {
                SIDE_WEIGHT = 100f;
            }

            float weight = 0.5f;

            var attackPos = attacker.getPosition();

            foreach (KeyValuePair<int, cPlayer> rec in this.teamPos)
            {
                cPlayer markerPlayer = rec.Value;
                if (markerPlayer.teamPos == 1)
                {
                    continue;
                }
                if ((markerPlayer.hasRun() && markerPlayer.runFromFormation == false))
                {
                    continue;
                }
                float playerTime = markerPlayer.getInterceptPointTime(vPoint);
                float dist = v3d.dist(markerPlayer.getPosition(), attackPos);
                playerTime += dist * weight;
                markers.Add(new cNearest(markerPlayer, playerTime));
            }

            markers.Sort((x, y) => x.dist.CompareTo(y.dist));

            // Trims from the costly end while more than two remain, so at least two candidates
            // always stay when available. Example with threshold 10: costs [3, 8, 12, 15] become
            // [3, 8], while [12, 15, 20] become [12, 15].
            while (markers.Count > 2 && markers[markers.Count - 1].dist > SIDE_WEIGHT)
            {
                markers.RemoveAt(markers.Count - 1);
            }
            return markers;
        }

        /// <summary>
        /// Assigns this team's players to man-mark opposition players; in this method "defender"
        /// means the opponent being marked. Opponents are scored, only those above 0.92 are
        /// handled, and they are taken highest score first. Each gets the cheapest marker from
        /// getMarkers, who runs to where the opponent will be half a second ahead.
        /// </summary>
        public void markPlayers(float time, bool freekick = false)
        {
            float[] markCalc = { 0.0f, 1.0f, 5.0f, 1.0f, SIDE_WEIGHT, 0.8f, 20f, 0.5f, 100, 0.0f };
            float[] markCalcFreekick = { 0.0f, 1.0f, 15.0f, 1.0f, 20, 0.8f, 30f, 0.4f, 100, 0.0f };
            var dims = soccerEngine.matchSetup.dimensions;

            float keyDistModifier = 0.8f;
            float minLookScore = 0.92f;
            float furtherUpPitch = -10f;

            var match = soccerEngine.match;
            var nextTeamInPlay = match.nextTeamInPlay;
            var otherTeam = match.teams[soccerEngine.otherTeam(homeAway)];

            Dictionary<int, float> lookScores = new Dictionary<int, float>();

            // A fixed point 53 m out on the x side opposite the sign of goalDirection. Opponents
            // are scored by their distance to it through markCalc.
            var attackingEnd = new v3d(-53 * goalDirection, 0, 0);

            cPlayer ballCarrier = null;
            // Falls back to the ball's start position unless the next player on the ball can be
            // found in the next team in play. When found, that player's position at the given time
            // is used instead.
            var ballPos = v3d.clone(match.ball.startPosition);
            if (match.teams.ContainsKey(match.nextTeamInPlay) && match.teams[match.nextTeamInPlay].players.ContainsKey(match.nextPlayerOnBall))
            {
                ballCarrier = match.teams[match.nextTeamInPlay].players[match.nextPlayerOnBall];
                ballPos = ballCarrier.getPosition(time);
            }

            var vBallLocation = v3d.pitchPos(goalDirection, ballPos, true);

            // Slot targets for this marking team, read later for type-2 markers when it is not a
            // free kick.
            var otherTeamFormation = formationToPos(vBallLocation, nextTeamInPlay);

            foreach (KeyValuePair<int, cPlayer> rec in otherTeam.teamPos)
            {
                cPlayer defender = rec.Value;
                if (defender.teamPos == 1)
                {
                    continue;
                }

                // Skips the free-kick taker when freekick is set, and the free-kick sidekick in
                // every case.
                if ((freekick && defender == ballCarrier) || defender.playerNum == match.freeKickSidekick)
                {
                    continue;
                }

                var defenderPos = defender.getPosition(time);

                // Only opponents whose x · goalDirection is below −10 are considered. Example with
                // goalDirection 1: x = −5 is skipped and x = −20 is kept.
                if (defenderPos.vx * goalDirection > furtherUpPitch)
                {
                    continue;
                }

                // Score = markCalc curve on distance to attackingEnd, plus 0.5 when blockerNum is
                // 0, plus 1 for the ball carrier, plus the markCalcFreekick curve on distance to
                // the ball when the opponents are next in play.
                float score = 0;
                var btog = v3d.sub(attackingEnd, defenderPos, true);
                var btogLength = v3d.length(btog);
                score += cGameutil.scoreFromArray(btogLength, markCalc);

                if (defender.blockerNum == 0)
                {
                    score += 0.5f;
                }

                // score for opposing ball carrier
                if (defender == ballCarrier)
                {
                    score += 1f;
                }

                if (otherTeam.homeAway == nextTeamInPlay)
                {
                    var btdef = v3d.sub(ballPos, defenderPos, true);
                    var btdefLength = v3d.length(btdef);
                    score += cGameutil.scoreFromArray(btdefLength, markCalcFreekick);
                }

                if (score > minLookScore)
                {
                    lookScores.Add(defender.playerNum, score);
                }
            }

            // OrderBy sorts ascending, so the loop below walks from the end to handle the highest
            // score first; debugMarkSort records that rank, starting at 1.
            var lookOrder = lookScores.OrderBy((kv) => kv.Value).ToList();

            // going backwards, (from highest to lowest lookscore)
            int n = lookOrder.Count - 1;
            for (int i = n; i >= 0; i--)
            {   // calc dest;
                var defender = otherTeam.players[lookOrder[i].Key];
                if (defender != null)
                {
                    defender.debugMarkSort = n - i + 1;
                    var velocity = defender.getVelocity(time);

                    var defenderPos = defender.getPosition(time);
                    // The aim point is moved forward by half a second of the opponent's current
                    // velocity before markers are costed against it.
                    v3d.add(defenderPos, v3d.scale(velocity, 0.5f, true), false);

                    var markerCandidates = getMarkers(defender, defenderPos, freekick);
                    if (markerCandidates.Count > 0)
                    {
                        cPlayer marker = markerCandidates[0].player;

                        if (marker != null)
                        {
                            if (marker != null && marker.type == 2 && !freekick)
                            {
                                // A type-2 marker in open play keeps the opponent's y but takes
                                // the x of its own formation slot, mirrored by goalDirection.
                                defenderPos.vx = otherTeamFormation[marker.teamPos - 1].x * goalDirection;
                            }

                            // At a free kick, a target too close to the dead ball is pushed out
                            // along the ball-to-target direction to exactly dims.wall from the
                            // ball.
                            if (freekick && this.tooCloseToDeadBall(dims.wall, ballPos, defenderPos))
                            {
                                var btod = v3d.normalize(v3d.sub(defenderPos, ballPos, true), false);
                                defenderPos = v3d.add(ballPos, v3d.scale(btod, dims.wall, false), false);
                            }

                            // Marking speed runs from 80% of max speed at marking 0 to full speed
                            // at marking 1. Example: max speed 8 and marking 0.5 gives 8 · 0.9 =
                            // 7.2.
                            float ttask = marker.maxSpeed();
                            ttask *= keyDistModifier + (marker.attributes.marking * (1f - keyDistModifier));

                            // Any current run is dropped before the move. Because of that, a
                            // marker chosen again for a later, lower-scored opponent ends up on
                            // that later target.
                            marker.removeRun();

                            var ttm = marker.move(defenderPos, 1, ttask);

                            // A run that would finish before the time window is scaled by the
                            // ratio time / ttm, e.g. 3 / 2 = 1.5.
                            if (ttm < time)
                            {
                                cRun.scale(marker.run, time / ttm);
                            }

                            marker.debugMarkee = defender.playerNum;
                        }
                    }
                } // if defender
            }
        }

        /// <summary>
        /// At a throw-in, marks every opposition player, keeper included, who is within 20 m of the
        /// throw and is not the thrower. The aim point is half a second ahead on the player's
        /// velocity, then 1 m further from the throw. Each aim point gets the cheapest marker from
        /// firstToMark, who moves at a fixed speed of 6.
        /// </summary>
        public void markThrowin(float time, v3d pos, int throwerNum)
        {
            var match = soccerEngine.match;
            cTeam otherTeam = match.teams[soccerEngine.otherTeam(homeAway)];
            foreach (KeyValuePair<int, cPlayer> rec in otherTeam.players)
            {
                cPlayer defender = rec.Value;

                var defenderPos = defender.getPosition(time);
                var dist = v3d.dist(pos, defenderPos);
                if (dist < 20 && defender.playerNum != throwerNum)
                {
                    var velocity = defender.getVelocity(time);
                    v3d.add(defenderPos, v3d.scale(velocity, 0.5f, true), false);
                    var vMovement = v3d.normalize(v3d.sub(defenderPos, pos, true), false);
                    v3d.add(defenderPos, v3d.scale(vMovement, 1, false), false);

                    cNearest markerCandidates = this.firstToMark(defenderPos);
                    cPlayer marker = markerCandidates.player;
                    if (marker != null)
                    {
                        int playerSpeed = 6;

                        marker.removeRun();

                        float ttm = marker.move(defenderPos, 1, playerSpeed);
                        if (ttm < time)
                        {
                            // As in markPlayers, a run that ends before the window is scaled by
                            // time / ttm.
                            cRun.scale(marker.run, time / ttm);
                        }
                    }
                }
            }
        }

        public void offsideTrap()
        {

            var match = soccerEngine.match;
            var tactics = match.getTeamTactics(match.teamInPlay);
            var inst = tactics.inst;

            int goalDirection = this.goalDirection;

            bool offsideTrap = inst.playoffside;

            if (offsideTrap == true)
            {
                cTeam otherTeam = match.teams[match.nextTeamInPlay];
                if (otherTeam != this)
                {
                    v3d ballPos = v3d.pitchPos(goalDirection, match.ball.getPosition(0), false);

                    if (ballPos.vx < 0)
                    {
                        // Example: findOffsideLine returning 20 gives a line at −18.5, so the ball
                        // must be in (−15.5, 0) for the check to go on.
                        float furtherBackOffsideLine = -this.findOffsideLine() + 1.5f;

                        if (ballPos.vx > furtherBackOffsideLine + 3)
                        {
                            foreach (KeyValuePair<int, cPlayer> rec in teamPos)
                            {
                                cPlayer attacker = rec.Value;

                                v3d vPosition = v3d.pitchPos(goalDirection, attacker.getPosition(0), false);
                                if (vPosition.vx < furtherBackOffsideLine)
                                {
                                    float distSquared = v3d.distSquared(ballPos, vPosition);
                                    // The field is only ever lowered, and the first qualifying
                                    // player ends the method, so the line is set at most once per
                                    // call.
                                    if (distSquared < 30 * 30 && this.offsideTrapLine > furtherBackOffsideLine)
                                    {
                                        offsideTrapLine = furtherBackOffsideLine;
                                        return;
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Brings every player without a run to a halt along their current heading. The stopping
        /// distance is speed² / 6 plus randDist, which is the distance needed at a steady 3 m/s²
        /// deceleration; a player at 6 m/s stops 6 m ahead. playersToIgnore holds playerNum values.
        /// Returns the longest stop time, at least 0.1.
        /// </summary>
        public float standstill(List<int> playersToIgnore = null, float randDist = 0)
        {
            float maxTime = 0.1f;
            float maxRunTime = 0.1f;
            int n = this.totalPlayers;
            cPlayer player = null;
            float time;

            foreach (KeyValuePair<int, cPlayer> rec in teamPos)
            {
                player = rec.Value;

                if (playersToIgnore != null && playersToIgnore.IndexOf(player.playerNum) != -1)
                {
                    continue;
                }

                if (!player.hasRun())
                {
                    v3d velocity = player.getVelocity();
                    var speed = v3d.length(velocity);
                    float standstillDist = (speed * speed / 6) + randDist;
                    // A stationary player gets scale factor 0, so their target is their current
                    // position and randDist has no effect.
                    var placeToLook = v3d.add(player.getPosition(), v3d.scale(velocity, speed > 0 ? standstillDist / speed : 0, false), false);
                    // The stopping point is clamped to the pitch with a −2 margin before the move
                    // is made.
                    soccerEngine.match.clampToPitch(placeToLook, -2f);
                    time = player.move(placeToLook, 1, 0);
                    player.runFromFormation = true;
                    if (time > maxRunTime) { maxRunTime = time; }
                }
            }

            return maxRunTime;
        }

        /// <summary>
        /// Runs one repositioning pass for both teams around ballPos. attackBiasMod shapes the
        /// in-possession team's deepness and defenceBiasMod the other team's. The teamInPlay passed
        /// to both formation calls is this instance's homeAway.
        /// </summary>
        public void formationsToBallPos(float time, v3d ballPos, bool backpass = false, float attackBiasMod = 0, float defenceBiasMod = 0)
        {

            var match = soccerEngine.match;
            cTeam inPossessionTeam = match.teams[match.nextTeamInPlay];
            cTeam otherTeam = match.teams[soccerEngine.otherTeam(inPossessionTeam.homeAway)];

            cFormationOptions options = new cFormationOptions();

            options.maxTime = time;
            options.biasMod = attackBiasMod;
            options.destOffside = true;

            // update next kick info 

            if (match.afterGoalmouthDeadball != 0)
            {
                // After a goalmouth dead ball, the sign of afterGoalmouthDeadball picks an end
                // spot at x = ±52. The state is cleared once the ball is more than 25 m from it or
                // someone holds the ball. Example: spot (52,0) with the ball at (40,10) is about
                // 15.6 m away, so the state stays.
                v3d penSpot = new v3d(52 * match.afterGoalmouthDeadball, 0, 0);
                var btd = v3d.dist(penSpot, ballPos);
                if (btd > 25 || match.ball.player != null)
                { // player has touched ball
                    match.afterGoalmouthDeadball = 0;
                    match.afterDirectFreekick = false;
                }
            }

            // do formulaic ajustments

            if (match.afterGoalmouthDeadball != 0)
            {
                // Corner-style layout: both teams use start positions, and only the defending team
                // marks.
                inPossessionTeam.formationToCornerBallPos(ballPos, homeAway, options);
                otherTeam.markPlayers(time, false);
                options.biasMod = defenceBiasMod;
                otherTeam.formationToCornerBallPos(ballPos, homeAway, options);
                match.afterDirectFreekick = false;
            }
            else
            {
                // Order matters here. offsideTrap must run before each team's formation call,
                // which reads and then resets offsideTrapLine. Formation calls only handle players
                // for which hasRun() is false, so the other team's marking runs, made just before,
                // stay in place. The in-possession team's marking runs last and may replace some
                // formation runs.
                inPossessionTeam.offsideTrap();
                inPossessionTeam.formationToBallPos(ballPos, homeAway, options);
                otherTeam.offsideTrap();
                otherTeam.markPlayers(time, false);
                options.biasMod = defenceBiasMod;
                otherTeam.formationToBallPos(ballPos, homeAway, options);
                inPossessionTeam.markPlayers(time, false);
            }

            // Both teams' pending travels are then advanced over the same time window, and work
            // done is updated for each player.
            otherTeam.updateTravel(time);
            inPossessionTeam.updateTravel(time);
            inPossessionTeam.updateWorkdone(time);
            otherTeam.updateWorkdone(time);
        }

        /// <summary>
        /// Outside engineStates 1, 16 and 13 every travel is deleted. Otherwise each pending travel
        /// is checked. It is dropped once the player is within 2 m of its destination, and it is
        /// only acted on for non-independent formation runners whose travel starts before
        /// match.time + time.
        /// </summary>
        public void updateTravel(float time)
        {
            var match = soccerEngine.match;

            if (match.engineState != 1 && match.engineState != 16 &&
                match.engineState != 13)
            {
                this.deleteTravels();
                return;
            }

            float endTime = match.time + time;
            cPlayer player = null;
            foreach (KeyValuePair<int, cPlayer> rec in this.teamPos)
            {
                player = rec.Value;
                if (player.travel != null)
                {
                    cTravel travel = player.travel;
                    if (v3d.dist(player.getPosition(0), travel.dest) < 2)
                    {
                        player.travel = null;
                    }
                    else if (player.runFromFormation && !player.independent && travel.startTime < endTime)
                    {
                        // A travel starting in the future keeps the current run up to that start
                        // and then appends a run to the destination. Example: match.time 100, time
                        // 2 and startTime 101 chops the run at 1 s. A travel already due replaces
                        // the run with a full-speed move instead.
                        if (travel.startTime > match.time)
                        {   // don't update running players
                            cRun.chopEnd(player.run, travel.startTime - match.time);
                            player.run = cMovement.append(player, travel.dest, travel.speed, player.maxAccel());
                        }
                        else
                        {
                            player.removeRun();
                            player.move(travel.dest, 1, player.maxSpeed());
                        }
                        // RUN STOP CODE
                        cRun.slowToStop(player.run, 30f);
                    }
                }
            }
        }

        public void deleteTravels()
        {
            cPlayer player = null;

            foreach (KeyValuePair<int, cPlayer> rec in teamPos)
            {
                player = rec.Value;
                player.travel = null;
            }
        }

        /// <summary>
        /// Passes the time window to each slotted player's own work-done update.
        /// </summary>
        public void updateWorkdone(float time)
        {
            cPlayer player = null;
            foreach (KeyValuePair<int, cPlayer> rec in this.teamPos)
            {
                player = rec.Value;
                player.updateWorkdone(time);
            }
        }

        /// <summary>
        /// Sends every slotted player that has no run to a formation target built around the ball,
        /// and returns the longest run time, at least 0.1. options.playersToIgnore holds slot
        /// numbers here, not playerNum values. offsideTrapLine is read as a floor for outfield x
        /// and reset to −pitchLeft at the end, so each trap lasts one call.
        /// </summary>
        public float formationToBallPos(v3d vBallLocation, string teamInPlay, cFormationOptions options = null)
        {
            if (options == null)
            {
                options = new cFormationOptions();
            }

            var match = soccerEngine.match;
            int goalDirection = this.goalDirection;

            float pitchSizeX = 104f;
            float pitchSizeY = 78f;
            float pitchLeft = pitchSizeX / 2f;
            float pitchDown = pitchSizeY / 2f;
            var dims = soccerEngine.matchSetup.dimensions;
            float boxEdge = dims.penaltyarea.x;

            float ttm;
            float maxTime = 0.1f;
            float maxRunTime = 0.1f;
            int pn = 0;
            v3d dest = new v3d(0f, 0f, 0f);
            float offsideLine = 0f;

            var otherTeam = match.teams[soccerEngine.otherTeam(this.homeAway)];

            var vBallLocationT = v3d.flattenZ(vBallLocation, true);

            // move out the box when ball is popped back by goalie

            if (teamInPlay == homeAway && match.nextTeamInPlay == homeAway)
            {
                // When this team is in play both by argument and by the match, and the ball has
                // moved back from a previous x already behind −15 in goalDirection terms, the
                // previous x is kept. Example with goalDirection 1: previous −20 and current −30
                // gives −30 < −20 and −20 < −15, so −20 is used.
                var behindness = vBallLocation.vx * goalDirection;
                var lastBehindness = match.prevBallPos.vx * goalDirection;

                if (behindness < lastBehindness && lastBehindness < -15f)
                {
                    vBallLocationT.vx = match.prevBallPos.vx;
                }
            }

            var vBallLocationMatch = v3d.pitchPos(goalDirection, vBallLocationT, true);

            v3d vPlayerTaking = null;

            // The taker point is the ball position plus one second of the ball player's velocity
            // in this team's frame. It is only set when match.playerOnBall is found in
            // match.teamInPlay's players, and kick avoidance below is skipped without it.
            if (match.teams[match.teamInPlay].players.ContainsKey(match.playerOnBall))
            {
                var playerTaking = match.teams[match.teamInPlay].players[match.playerOnBall];
                var vTakersDir = v3d.pitchPos(goalDirection, playerTaking.getVelocity(0), true);
                vPlayerTaking = v3d.add(vBallLocationMatch, v3d.scale(vTakersDir, 1f, true), true);
            }

            float ballDistLeft = v3d.dist(vBallLocationMatch, new v3d(-pitchLeft, 0, 0));
            float ballDistRight = v3d.dist(vBallLocationMatch, new v3d(pitchLeft, 0, 0));

            // With destOffside, the opposition's future formation is predicted around the ball
            // mirrored by pitchPos(−1) and the line is taken from that; otherwise the current line
            // is used. In both cases the line is moved 4 m back, and it caps every destination's
            // x, keeper included.
            if (options.destOffside)
            {
                var vBallLocationMatchSet = v3d.pitchPos(-1, vBallLocationMatch, true);
                v2d[] destFormation = otherTeam.formationToPos(vBallLocationMatchSet, teamInPlay);
                offsideLine = otherTeam.findDestOffsideLine(destFormation, vBallLocationMatchSet) - 4;
            }
            else
            {
                offsideLine = otherTeam.findOffsideLine() - 4;
            }

            float maxTimeSend = options.maxTime;

            // normalX runs 0..1 along the pitch and normalY about −0.5..0.5 across it. Example:
            // ball at (−26,13) gives normalX 0.25 and normalY 1/6.
            float normalX = (vBallLocationMatch.vx + pitchLeft) / pitchSizeX;
            float normalY = vBallLocationMatch.vy / pitchSizeY;

            var destFormationDetail = this.formationToPos(vBallLocationMatch, teamInPlay, options.biasMod);

            cPlayer player = null;

            foreach (KeyValuePair<int, cPlayer> rec in teamPos)
            {
                player = rec.Value;
                var speed = options.speed;

                int num = player.teamPos;

                player = this.teamPos[num];

                if (player == null)
                {
                    continue;
                }

                if (options.playersToIgnore != null && options.playersToIgnore.IndexOf(num) != -1)
                {
                    continue;
                }

                var role = player.GetPlayerRole();

                if (!player.hasRun())
                {

                    pn = player.teamPos;

                    // Only slots 1 to 11 are placed; any other slot number is skipped.
                    if (pn < 1 || pn > 11)
                    {
                        continue;
                    }

                    // Keeper. Within 20 m across and 25 m of its own goal line, the keeper takes a
                    // close guarding spot and is frozen; otherwise it tracks the ball from inside
                    // the box.
                    if (pn == 1)
                    {

                        bool frozen = false;

                        var distToGoal = vBallLocationMatch.vx + pitchLeft;
                        var horizontalDist = Mathf.Abs(vBallLocationMatch.vy);
                        var goaldist = dims.goal.vy * 0.5f + 0.5f;

                        if (horizontalDist < 20f && distToGoal < 25f)
                        {
                            var shotAngle = Mathf.Atan2(horizontalDist, distToGoal) * 0.85f; // account for post

                            // At a steep angle from outside the post but inside the box width, the
                            // keeper stands on the post line at the depth given by similar
                            // triangles. Example: goaldist 4 with the ball 6 m out and 18 m
                            // across, in a box wider than 36 m: atan2(18,6) ≈ 71.6°, times 0.85 ≈
                            // 60.8° > 55°, so x = 6 · 4 / 18 − 52 ≈ −50.7.
                            if (horizontalDist < (dims.penaltyarea.y * 0.5f) && horizontalDist > goaldist && shotAngle > 55 * Mathf.Deg2Rad)
                            {
                                dest.vy = goaldist;

                                if (vBallLocationMatch.vy < 0)
                                {
                                    dest.vy *= -1;
                                }

                                dest.vx = distToGoal * goaldist / horizontalDist - pitchLeft;
                            }
                            else
                            {
                                // Otherwise the keeper stands 6 m along the normalised (distToGoal
                                // + 4, ball y) direction, shifted back by pitchLeft + 2.
                                dest = new v3d(distToGoal + 4f, vBallLocationMatch.vy, 0);
                                v3d.normalize(dest, false);
                                v3d.scale(dest, 6f, false);
                                dest.vx -= (pitchLeft + 2f);
                            }
                            frozen = true;

                            // Dying ball flicked in front of keeper to reward strikers following in
                            var rewardTo = player.getPosition();
                            // Measures the keeper's distance from its goal-line centre in match
                            // coordinates. Inside 7 m, speed 5 switches the run speed to the
                            // distance-based 4..8 range below. Example with goalDirection 1:
                            // keeper at (−48,3) gives (4,3), which is 5 m away.
                            rewardTo.vx -= (-goalDirection * pitchLeft);

                            if (v3d.lengthSquared(rewardTo) < 7 * 7)
                            {
                                speed = 5;
                            }
                        }
                        if (!frozen)
                        {

                            // increase modern keeper sweeping
                            if (role == Tactics.PlayerRoles.MODERN_KEEPER)
                            {

                                // When not frozen, the keeper moves out in proportion to the
                                // ball's progress, to at most the penalty spot (a modern keeper
                                // goes 5% further and up to 5 m past it). Example: boxEdge 16.5
                                // and normalX 0.5 gives 8.25 before the −52 shift. Its y shadows
                                // the ball across the goal width.
                                dest.vx = normalX * boxEdge * 1.05f;

                                if (dest.vx > dims.penaltyspot + 5f)
                                {
                                    dest.vx = dims.penaltyspot + 5f;
                                }

                                dest.vx -= pitchLeft;
                                dest.vy = normalY * dims.goal.vy;
                            }
                            else
                            {
                                dest.vx = normalX * boxEdge;

                                if (dest.vx > dims.penaltyspot)
                                {
                                    dest.vx = dims.penaltyspot;
                                }

                                dest.vx -= pitchLeft;
                                dest.vy = normalY * dims.goal.vy;
                            }
                        }
                    }
                    else
                    {
                        // Outfield players start from their compressed formation slot.
                        dest.vx = destFormationDetail[pn - 1].x;
                        dest.vy = destFormationDetail[pn - 1].y;

                        // Tweak some positions
                        if (teamInPlay == homeAway)
                        {
                            // Role tweaks: in possession some roles push forward, the deep-lying
                            // forward drops 5 m back and wide forwards widen 7 m. Out of
                            // possession the ball-winning midfielder, wing-back and box-to-box
                            // roles drop back.
                            if (role == Tactics.PlayerRoles.FULL_BACK)
                            {
                                dest.vx += SIDE_WEIGHT;
                            }
                            else if (role == Tactics.PlayerRoles.WING_BACK)
                            {
                                dest.vx += 15;
                            }
                            else if (role == Tactics.PlayerRoles.BOX_TO_BOX)
                            {
                                dest.vx += SIDE_WEIGHT;
                            }
                            else if (role == Tactics.PlayerRoles.FINISHER)
                            {
                                dest.vx += 5;
                            }
                            else if (role == Tactics.PlayerRoles.SUPPORT_STRIKER)
                            {
                                dest.vx += 5f;
                            }
                            else if (role == Tactics.PlayerRoles.WIDE_FORWARD)
                            {
                                dest.vy += 7 * Mathf.Sign(dest.vy);
                            }
                            else if (role == Tactics.PlayerRoles.DEEP_LYING_FORWARD)
                            {
                                dest.vx -= 5;
                            }
                        }
                        else
                        {
                            if (role == Tactics.PlayerRoles.BALL_WINNING_MID)
                            {
                                dest.vx -= 5;
                            }

                            if (role == Tactics.PlayerRoles.WING_BACK)
                            {
                                dest.vx -= SIDE_WEIGHT;
                            }
                            else if (role == Tactics.PlayerRoles.BOX_TO_BOX)
                            {
                                dest.vx -= SIDE_WEIGHT;
                            }
                        }

                        if (role == Tactics.PlayerRoles.WIDE_MID)
                        {
                            // Unity's Mathf.Sign returns 1 for 0, so a wide midfielder on the
                            // centre line is pushed to positive y.
                            dest.vy += 5 * Mathf.Sign(dest.vy);
                        }

                        // Adds random noise of ±3 m in x and ±2 m in y when jiggleDist is 0, or
                        // when the target is within jiggleDist of the ball.
                        if (options.jiggleDist == 0 || v3d.dist(vBallLocationMatch, dest) < options.jiggleDist)
                        {
                            dest.vx += soccerEngine.rand.minMax(-3f, 3f);
                            dest.vy += soccerEngine.rand.minMax(-2f, 2f);
                        }

                        if (options.freeKick)
                        {
                            // make a line to discourage straying too close to ball
                            var mid = new v3d(42 * 1, 0, 0);
                            // Free kicks offset the target along the unit direction from the fixed
                            // point (42,0) to the target, scaled by −bow. The bow is a bell curve
                            // peaking at 7 m when the target is 25 m from that point; at 60 m, sd
                            // = 1 and bow ≈ 2.6.
                            var mtod = v3d.sub(dest, mid, true);
                            var sd = (v3d.length(mtod) - 25) * (1.0f / 35);
                            var bow = 7 * Mathf.Exp(-1 * (sd * sd));
                            var mover = v3d.normScale(mtod, -bow, false);
                            dest = v3d.add(dest, mover, false);
                        }
                        else
                        {

                            // With the ball at negative x, y is narrowed by (x + 57) / 52.
                            // Example: x = −30 gives a factor of about 0.52.
                            if (vBallLocationMatch.vx < 0)
                            {
                                dest.vy *= (dest.vx + pitchLeft + 5) / pitchLeft;
                            }

                            v3d homeToDest = v3d.sub(dest, vBallLocationMatch, false);
                            float homeDist = v3d.length(homeToDest);

                            // The ball-to-target distance is rescaled by the pullDist curve,
                            // weighted by pullScale. Example: curve 0.8 with pullScale 1 turns 20
                            // m into 16 m, while pullScale 0 leaves the distance unchanged.
                            float pullModifier = (cGameutil.scoreFromArray(homeDist, this.pullDist) - 1) * options.pullScale + 1;

                            v3d.setLengthXY(homeToDest, homeDist * pullModifier, false);

                            dest = v3d.add(homeToDest, vBallLocationMatch, false);
                        }

                        // offsideTrapLine sets the lowest x an outfield target may have for this
                        // call.
                        if (dest.vx < offsideTrapLine)
                        {
                            dest.vx = offsideTrapLine;
                        }

                        // In possession, away from both goal mouths and not at a throw-in, targets
                        // near the taker's projected point are pushed away by 25 · exp(−d² / 32).
                        // That is 25 m at d = 0, about 15.2 m at 4 m and about 3.4 m at 8 m.
                        // Back-row slots are never pushed more than 4 m back.
                        if (teamInPlay == homeAway && vPlayerTaking != null && !options.throwin && ballDistLeft > 20 && ballDistRight > 20)
                        {

                            var takerToDestDir = v3d.sub(dest, vPlayerTaking, true);
                            var dtLength = v3d.length(takerToDestDir);

                            // weight 25 at distance 0
                            float cosmeticKickAvoid = 25 * Mathf.Exp(-1f * dtLength * dtLength / 32);
                            var tip = v3d.scale(v3d.normalize(takerToDestDir, false), cosmeticKickAvoid, false);
                            if (this.teamPosInfo[player.teamPos - 1].backRow)
                            {
                                if (tip.vx < -4)
                                {
                                    tip.vx = -4;
                                }
                            }

                            dest = v3d.add(dest, tip, false);
                        }
                    }

                    // All targets, the keeper's included, are then capped at the offside line,
                    // kept within the goal lines and held 2 m inside each touchline.
                    if (dest.vx > offsideLine)
                    {
                        dest.vx = offsideLine;
                    }

                    if (dest.vx < -pitchLeft)
                    {
                        dest.vx = -pitchLeft;
                    }

                    // Clamp to touchline
                    if (dest.vy < (2 - pitchDown))
                    {
                        dest.vy = 2 - pitchDown;
                    }
                    else if (dest.vy > (pitchDown - 2))
                    {
                        dest.vy = pitchDown - 2;
                    }

                    dest = v3d.pitchPos(goalDirection, dest, false); // flip dest again if needed

                    // calc Speed
                    float stretchLimit = 0;

                    // With no fixed speed, the limit is max speed within 25 m of the ball (x
                    // distance counted at half) and falls linearly to 2 at 40 m. Example: max
                    // speed 8 at 32.5 m gives 8 − 0.5 · 6 = 5.
                    if (speed == 0)
                    {

                        // accelerationZones
                        float minStretchLimit = 2f;
                        stretchLimit = player.maxSpeed();

                        //	normal accel / decel depending on proximity of ball
                        var btp = v3d.sub(vBallLocationT, dest, true);
                        btp.vx *= 0.5f;

                        var btpDist = v3d.length(btp);
                        if (btpDist > 25)
                        {
                            stretchLimit = Mathf.Max(minStretchLimit, stretchLimit - ((btpDist - 25) / 15f) * (stretchLimit - minStretchLimit));
                        }
                    }
                    else
                    {
                        // With a fixed speed set, the limit instead grows with the distance still
                        // to cover, clamped to 4..8. For example, 15 m gives 4, 40 m gives 6 and
                        // 65 m or more gives 8.
                        float left = v3d.dist(player.getPosition(), dest);

                        stretchLimit = 4 + ((left - 15) / 50) * 4;
                        stretchLimit = Mathf.Max(4, Mathf.Min(8, stretchLimit));
                    }

                    ttm = 0f;

                    if (options.pause != null)
                    {
                        // make run that sets playerOnTheBall and waits for player to get there and stop
                        player.run = cRun.runToStop(player.getPosition(), player.getVelocity(), 8);

                        // append pause section
                        float timeToWait = soccerEngine.rand.minMax(options.pause);

                        // With a pause, the new run stops, holds still for a random wait taken
                        // from options.pause, then appends the run to the target, and ttm becomes
                        // the end of that appended run.
                        cRun.addSection(player.run, player.run.stop, player.getPosition(player.run.stop), new v3d(0, 0, 0));

                        player.run.stop += timeToWait;

                        // append run
                        var runFromPause = cMovement.append(player, dest, stretchLimit, player.maxAccel());

                        ttm = runFromPause.stop;
                    }
                    else
                    {
                        ttm = player.appendRun(dest, 1, stretchLimit);
                    }



                    // Runs that would end before options.maxTime are scaled by maxTimeSend /
                    // run.stop, e.g. 2 / 1.6 = 1.25. Tiny stop values are skipped so the ratio is
                    // not taken over almost zero.
                    if (maxTimeSend > 0 && ttm > 0)
                    {
                        if (ttm < maxTimeSend)
                        {
                            if (player.run.stop > 0.0001f)
                            {
                                cRun.scale(player.run, maxTimeSend / player.run.stop);
                            }
                        }
                    }

                    cRun.checkNaN(player.run);

                    // A run with zero length falls back to a direct move after clearing
                    // playerMoved.
                    if (player.run.stop == 0)
                    {
                        player.playerMoved = false;
                        ttm = player.move(dest, 1, stretchLimit);
                    }

                    // Marking these as formation runs keeps the player eligible for getMarkers and
                    // firstToMark, and lets updateTravel act on their travels.
                    player.runFromFormation = true;

                    if (ttm > maxRunTime)
                    {
                        maxRunTime = ttm;
                    }
                }
            }

            offsideTrapLine = -pitchLeft;

            return maxRunTime;
        }

        /// <summary>
        /// Corner-style counterpart of formationToBallPos used after a goalmouth dead ball.
        /// Outfield players go to their start positions rather than formation slots, with no
        /// offside or trap clamp. The keeper uses tighter post and near-goal spots and, away from
        /// the goal, always the standard (not modern) box tracking. offsideTrapLine is reset at the
        /// end as well.
        /// </summary>
        public float formationToCornerBallPos(v3d vBallLocation, string teamInPlay, cFormationOptions options = null)
        {
            if (options == null)
            {
                options = new cFormationOptions();
            }

            var match = soccerEngine.match;
            int goalDirection = this.goalDirection;

            float pitchSizeX = 104f;
            float pitchSizeY = 78f;
            float pitchLeft = pitchSizeX * 0.5f;
            float pitchDown = pitchSizeY * 0.5f;
            var dims = soccerEngine.matchSetup.dimensions;
            float boxEdge = dims.penaltyarea.x;

            float ttm;
            float maxTime = 0.1f;
            float maxRunTime = 0.1f;
            int pn = 0;
            bool free = false;
            v3d dest = new v3d(0f, 0f, 0f);

            float offsideLine = 52;

            var otherTeam = match.teams[soccerEngine.otherTeam(this.homeAway)];

            v3d vBallLocationT = v3d.flattenZ(vBallLocation, true);

            // move out the box when ball is popped back by goalie

            if (teamInPlay == homeAway && match.nextTeamInPlay == homeAway)
            {
                // Same goalie pop-back rule as formationToBallPos: a ball moving back from behind
                // −15 keeps its previous x.
                var behindness = vBallLocation.vx * goalDirection;
                var lastBehindness = match.prevBallPos.vx * goalDirection;

                if (behindness < lastBehindness && lastBehindness < -15f)
                {
                    vBallLocationT.vx = match.prevBallPos.vx;
                }
            }

            var vBallLocationMatch = v3d.pitchPos(goalDirection, vBallLocationT, true);

            v3d vPlayerTaking = null;

            if (match.teams[match.teamInPlay].players.ContainsKey(match.playerOnBall))
            {
                var playerTaking = match.teams[match.teamInPlay].players[match.playerOnBall];
                var vTakersDir = v3d.pitchPos(goalDirection, playerTaking.getVelocity(0), true);
                vPlayerTaking = v3d.add(vBallLocationMatch, v3d.scale(vTakersDir, 1, true), true);
            }
            float ballDistLeft = v3d.dist(vBallLocationMatch, new v3d(-pitchLeft, 0, 0));
            float ballDistRight = v3d.dist(vBallLocationMatch, new v3d(pitchLeft, 0, 0));

            float maxTimeSend = options.maxTime;

            float normalX = (vBallLocationMatch.vx + pitchLeft) / pitchSizeX;
            float normalY = vBallLocationMatch.vy / pitchSizeY;

            var destFormationDetail = this.formationToPos(vBallLocationMatch, teamInPlay, options.biasMod);

            // An end point at x = ±52 chosen by the sign of afterGoalmouthDeadball, used as the
            // pull target after a direct free kick.
            var cornerBallPos = new v3d(pitchLeft * match.afterGoalmouthDeadball, 0, 0);
            cPlayer player = null;

            foreach (KeyValuePair<int, cPlayer> rec in teamPos)
            {
                player = rec.Value;
                var speed = options.speed;

                int num = player.teamPos;

                player = this.teamPos[num];

                if (player == null)
                {
                    continue;
                }

                if (options.playersToIgnore != null && options.playersToIgnore.IndexOf(num) != -1)
                {
                    continue;
                }

                if (!player.hasRun())
                {

                    pn = player.teamPos;

                    if (pn < 1 || pn > 11)
                    {
                        continue;
                    }

                    if (pn == 1)
                    {

                        var distToGoal = vBallLocationMatch.vx + pitchLeft;
                        var horizontalDist = Mathf.Abs(vBallLocationMatch.vy);
                        var goaldist = dims.goal.vy * 0.5f;

                        if (horizontalDist < 20 && distToGoal < 25)
                        {
                            var shotAngle = Mathf.Atan2(horizontalDist, distToGoal) * 0.85f; // account for post

                            // Post guarding here places the keeper 0.5 m behind the goal line at
                            // the post width, with no +0.5 margin on goaldist. The near-goal
                            // fallback uses 1.5 m instead of 6.
                            if (horizontalDist < (dims.penaltyarea.y * 0.5f) && horizontalDist > goaldist && shotAngle > 55 * Mathf.Deg2Rad)
                            {
                                dest.vy = goaldist;

                                if (vBallLocationMatch.vy < 0)
                                {
                                    dest.vy *= -1;
                                }

                                dest.vx = -pitchLeft - 0.5f;
                            }
                            else
                            {
                                dest = new v3d(distToGoal + 4f, vBallLocationMatch.vy, 0);
                                v3d.normalize(dest, false);
                                v3d.scale(dest, 1.5f, false);
                                dest.vx -= (pitchLeft + 2f);
                            }

                            // Dying ball flicked in front of keeper to reward strikers following in
                            var rewardTo = player.getPosition();
                            rewardTo.vx -= (-goalDirection * pitchLeft);

                            if (v3d.lengthSquared(rewardTo) < 7 * 7)
                            {
                                speed = 5;
                            }
                        }
                        else
                        {
                            dest.vx = normalX * boxEdge;

                            if (dest.vx > dims.penaltyspot)
                            {
                                dest.vx = dims.penaltyspot;
                            }

                            dest.vx -= pitchLeft;
                            dest.vy = normalY * dims.goal.vy;
                        }
                    }
                    else
                    {
                        // Outfield targets are the player's start position with both axes
                        // multiplied by goalDirection.
                        dest.vx = player.startPosition.vx * goalDirection;
                        dest.vy = player.startPosition.vy * goalDirection;
                        if (match.afterDirectFreekick)
                        {
                            // After a direct free kick, the offset to the end point has its length
                            // set to 6 · goalDirection before it is added to the target. Random
                            // noise is added in both branches.
                            var extramile = v3d.sub(cornerBallPos, dest, true);
                            v3d.setLengthXY(extramile, 6 * goalDirection, false);
                            v3d.add(dest, extramile, false);


                            dest.vx += soccerEngine.rand.minMax(-3f, 3f);
                            dest.vy += soccerEngine.rand.minMax(-2f, 2f);
                        }
                        else
                        {
                            dest.vx += soccerEngine.rand.minMax(-3f, 3f);
                            dest.vy += soccerEngine.rand.minMax(-2f, 2f);
                        }
                    }



                    // Only the goal lines and touchlines limit corner targets; the speed, pause
                    // and scaling steps below match formationToBallPos.
                    if (dest.vx > pitchLeft)
                    {
                        dest.vx = pitchLeft;
                    }

                    if (dest.vx < -pitchLeft)
                    {
                        dest.vx = -pitchLeft;
                    }

                    // Clamp to touchline
                    if (dest.vy < (2 - pitchDown))
                    {
                        dest.vy = 2 - pitchDown;
                    }
                    else if (dest.vy > (pitchDown - 2))
                    {
                        dest.vy = pitchDown - 2;
                    }

                    dest = v3d.pitchPos(goalDirection, dest, false); // flip dest again if needed

                    // calc Speed
                    float stretchLimit = 0;

                    if (speed == 0)
                    {

                        // accelerationZones
                        float minStretchLimit = 2f;
                        stretchLimit = player.maxSpeed();

                        //	normal accel / decel depending on proximity of ball
                        var btp = v3d.sub(vBallLocationT, dest, true);
                        btp.vx *= 0.5f;

                        var btpDist = v3d.length(btp);
                        if (btpDist > 25)
                        {
                            stretchLimit = Mathf.Max(minStretchLimit, stretchLimit - ((btpDist - 25) / 15f) * (stretchLimit - minStretchLimit));
                        }
                    }
                    else
                    {
                        float left = v3d.dist(player.getPosition(), dest);

                        stretchLimit = 4 + ((left - 15) / 50) * 4;
                        stretchLimit = Mathf.Max(4, Mathf.Min(8, stretchLimit));
                    }

                    ttm = 0;

                    if (options.pause != null)
                    {
                        // make run that sets playerOnTheBall and waits for player to get there and stop
                        player.run = cRun.runToStop(player.getPosition(), player.getVelocity(), 8);

                        // append pause section
                        float timeToWait = soccerEngine.rand.minMax(options.pause);

                        cRun.addSection(player.run, player.run.stop, player.getPosition(player.run.stop), new v3d(0, 0, 0));

                        player.run.stop += timeToWait;

                        // append run
                        var runFromPause = cMovement.append(player, dest, stretchLimit, player.maxAccel());

                        ttm = runFromPause.stop;
                    }
                    else
                    {
                        ttm = player.appendRun(dest, 1, stretchLimit);
                    }



                    if (maxTimeSend > 0 && ttm > 0)
                    {
                        if (ttm < maxTimeSend)
                        {
                            if (player.run.stop > 0.0001f)
                            {
                                // As in formationToBallPos, short runs are scaled to end at
                                // options.maxTime.
                                cRun.scale(player.run, maxTimeSend / player.run.stop);
                            }
                        }
                    }

                    cRun.checkNaN(player.run);

                    if (player.run.stop == 0)
                    {
                        player.playerMoved = false;
                        ttm = player.move(dest, 1, stretchLimit);
                    }

                    player.runFromFormation = true;

                    if (ttm > maxRunTime)
                    {
                        maxRunTime = ttm;
                    }
                }
            }


            // Clears any trap line so it cannot carry over to the next positioning call.
            offsideTrapLine = -pitchLeft;

            return maxRunTime;
        }
    }
}
