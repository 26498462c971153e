/*
 * Chooses and carries out a player's attacking and defending choices: a standoff dribble with a
 * blocker shadowing it, the type, target and power of a shot, how much a dribble is worth scoring,
 * and whether a challenge injures someone. The shot path is layered: selectShotAim first calls
 * getShotAim for a base target and power, then adds aim error rotated around the ball.
 * oldselectShotAim does both steps in one body. getShotScore and getDribbleScore append
 * cDecisionScore entries to a shared list and raise highScore[0], a one-element array that acts as
 * a running maximum across calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace cyberio
{
    public partial class cPlayer
    {
        /// <summary>
        /// Sends the player on a standoff dribble angled toward the attacking goal, and moves the
        /// blocker to shadow it. info must hold "blocker" as a cPlayer, "time" as a float and "pos"
        /// as a v3d, or the casts throw. The value returned is whatever dribble returns.
        /// </summary>
        public cPlayResult standoff(Dictionary<string, object> info)
        {
            cPlayResult playResult = new cPlayResult();
            cPlayer blocker = (cPlayer)info["blocker"];
            float time = (float)info["time"];
            v3d pos = (v3d)info["pos"];
            float goalDist = 52;
            // The attacking goal sits on the x axis at goalDist times the team's goal direction,
            // so a direction of 1 puts it at (52, 0, 0).
            v3d goal = new v3d(goalDist * team.goalDirection, 0, 0);
            v3d vToGoal = v3d.normalize(v3d.sub(goal, getPosition(0)), false);
            // (-vy, vx) is vToGoal turned a quarter turn in the XY plane, which gives a sideways
            // direction.
            v3d toSide = new v3d(-vToGoal.vy, vToGoal.vx, 0);
            // The coin toss scales the sideways vector, so its result decides which side the
            // player drifts toward.
            v3d.scale(toSide, soccerEngine.rand.Toss(0.5f), false);
            // 1.75 of the goal direction is added to the sideways part and the sum is normalized.
            // The dribble therefore runs mostly goalward, at roughly 30 degrees off the line to
            // goal.
            v3d.add(toSide, v3d.scale(vToGoal, 1.75f, false), false);
            v3d.normalize(toSide, false);
            Dictionary<string, object> dribbleInfo = new Dictionary<string, object>
        {
            { "action", cMatchAction.DRIBBLE },
            { "standoff", true },
            { "direction", toSide }
        };
            // dribble receives the "standoff" flag and the computed direction in place of choosing
            // its own.
            playResult = dribble(dribbleInfo);
            // The blocker's target is its goal-side covering point for pos, moved by the same
            // sideways unit vector so it mirrors the dribbler's drift.
            v3d eventPos = blocker.blockPos(pos);
            eventPos = v3d.add(eventPos, toSide, false);
            // The blocker moves at half its maximum speed, so it trails the dribble rather than
            // closing it down.
            blocker.move(eventPos, 1, blocker.maxSpeed() * 0.5f, 0, blocker.maxAccel(), 1);
            cRun.stopAtEnd(blocker.run, 10);
            // The final section starts 4 after the stop the previous call set, targets eventPos
            // and has zero velocity, so the run ends with the blocker standing still there.
            cRun.addSection(blocker.run, blocker.run.stop + 4, eventPos, new v3d(0, 0, 0));
            return playResult;
        }

        /// <summary>
        /// Returns the point dist metres from vPoint, measured in XY toward the centre of the
        /// player's own goal line at x = 52 times minus the goal direction. For example, vPoint
        /// (10, 5, 0) with goal direction 1 gives a direction of (-62, -5). Scaled to length 2.5
        /// that is about (-2.49, -0.20), so the result is about (7.51, 4.80).
        /// </summary>
        public v3d blockPos(v3d vPoint, float dist = 2.5f)
        {
            v3d goalLine = new v3d(52 * -team.goalDirection, 0, 0);
            v3d newPos = v3d.sub(goalLine, vPoint, true);
            // Only the XY length is set to dist, so the covering point stays beside vPoint
            // horizontally and is not pulled vertically.
            v3d.setLengthXY(newPos, dist);
            v3d.add(newPos, vPoint);
            return newPos;
        }

        /// <summary>
        /// Picks the shot technique from ball height alone. At or below maxHeightKick it is a SHOT,
        /// at or below maxHeightVolley a SHOT_VOLLEY, and anything higher a SHOT_HEADER_3. The
        /// initial CROSS is always overwritten by one of the three branches.
        /// </summary>
        public int selectShotType()
        {
            cBall ball = soccerEngine.match.ball;
            v3d bPos = ball.getPosition(0);
            int shotType = cMatchAction.CROSS;
            SeFixtureInfo.SePlayerInfo currAttrs = getCurrentAttributes();
            float pH = currAttrs.height;
            Dictionary<string, float> aiDefines = cMatchSetup.aiDefines;

            // The checks run from lowest to highest, so maxHeightKick is expected to be below
            // maxHeightVolley for the volley band to be reachable.
            if (ball.getPosition(0).vz <= aiDefines["maxHeightKick"])
            {
                shotType = cMatchAction.SHOT;
            }
            else if (bPos.vz <= aiDefines["maxHeightVolley"])
            {
                shotType = cMatchAction.SHOT_VOLLEY;
            }
            else
            {
                shotType = cMatchAction.SHOT_HEADER_3;
            }
            return shotType;
        }

        /// <summary>
        /// Counts the player as in control when the match's previous action was a dribble or a
        /// drop. The shot-aim methods use this to add a second of possession time.
        /// </summary>
        public bool inControl()
        {
            if (soccerEngine.match.prevAction == cMatchAction.DRIBBLE || soccerEngine.match.prevAction == cMatchAction.DROP)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Computes a shot target, power and error angles in a single pass that matches getShotAim
        /// followed by selectShotAim. The main difference is in how the error terms are combined.
        /// It takes ball position and velocity as parameters rather than reading them from the
        /// match. The shotType codes 2, 3 and 4 are compared and assigned as raw numbers alongside
        /// the cMatchAction constants.
        /// </summary>
        public cShotAimRes oldselectShotAim(v3d ballPos, v3d ballVel, int goalDirection, v3d vToGoal, float distToGoal, int shotType,
            int specialType, bool shootout = false)
        {

            float placedStatMax = 4.5f;
            float placedStatMin = 4.0f;
            float penaltyStatMax = 2.0f;
            float penaltyStatMin = 1.2f;
            float freekickStatMax = 1.5f;
            float freekickStatMin = 0.9f;
            float driveStatMax = 1.5f;
            float driveStatMin = 0.7f;

            cMatch match = soccerEngine.match;
            cMatchSetup.cKick kick = soccerEngine.matchSetup.kick;
            Dictionary<string, float> aiDefines = cMatchSetup.aiDefines;
            Dictionary<string, float> userDefines = cMatchSetup.aiDefines;
            cTeam opp = team.getOtherTeam();
            float maxPower = kick.strike.min;
            // Maps goal direction to an index into the places arrays: -1 gives floor(0) = 0, and 1
            // gives floor(1) = 1.
            int goalIdx = (int)((float)Math.Floor((goalDirection + 1) * 0.5f));
            cMatchSetup.cDimensions dims = soccerEngine.matchSetup.dimensions;
            float goalWidth = dims.goal.vy;
            float goalHeight = dims.goal.vz;
            cPlaces places = soccerEngine.places;
            v3d goalPos = places.goal[goalIdx];
            bool tapIn = false;
            v3d frontPost = places.frontPost[goalIdx];
            v3d backPost = places.backPost[goalIdx];
            float shotType_ = 1;
            float shotSide = 1;
            float errH = 0;
            float errV = 0;
            float aimDist = 0;
            float outPostDist = 0;
            float inPostDist = 0;
            float distToWall = 0;
            float wallHeight = 3.66f;
            // When attacking toward negative x the posts are swapped, so frontPost and backPost
            // keep the same side relative to the shooter.
            if (goalDirection < 0)
            {
                v3d temp = backPost;
                backPost = frontPost;
                frontPost = temp;
            }
            v3d aimPos = null;
            List<cPlayer> oppugTeam = new List<cPlayer>();
            // pitchPos expresses positions relative to the attacking direction, so the filter
            // below can always treat larger x as nearer the goal.
            v3d ballRelPos = v3d.pitchPos(goalDirection, ballPos, true);
            float maxDist = 52.5f;
            float xs = ballRelPos.vx;
            // The lateral window is at least ±wallHeight wide, and it is widened to include the
            // ball when the ball lies further out.
            float ys = Math.Min(ballRelPos.vy, -wallHeight);
            float yw = Math.Max(ballRelPos.vy, wallHeight);
            int playerCount = opp.players.Count;
            int closePlayerCount = 0;
            // Keeps opponents that are ahead of the ball, short of maxDist in x and inside the
            // lateral window. Those within 1 metre of the ball count as close.
            foreach (KeyValuePair<int, cPlayer> kv in opp.players)
            {
                cPlayer oppPlayer = kv.Value;
                v3d pPos = v3d.pitchPos(goalDirection, oppPlayer.getPosition(0), true);
                if (pPos.vx > xs && pPos.vx < maxDist && pPos.vy > ys && pPos.vy < yw)
                {
                    oppugTeam.Add(oppPlayer);
                    if (v3d.dist(ballRelPos, pPos) < 1)
                    {
                        closePlayerCount++;
                    }
                }
            }
            // The division is integer division, so pressure is 0 with fewer than two close
            // opponents and 1 with two or more.
            float pressure = Math.Min(closePlayerCount / 2, 1);
            // Possession time is the time since the last match state change, plus 1 when inControl
            // is true.
            float possessionTime = match.time - match.prevStateTime;
            if (inControl())
            {
                possessionTime += 1;
            }
            // Counts the filtered opponents blocking the lines to the goal centre and to each
            // post. selectShotSide then turns these three counts into a side index of 0, 1 or 2.
            cInterceptors centreBlockers = opp.getInterceptors(ballRelPos, v3d.pitchPos(goalDirection, goalPos, true), oppugTeam, 1);
            cInterceptors frontPostBlockers = opp.getInterceptors(ballRelPos, v3d.pitchPos(goalDirection, frontPost, true), oppugTeam, 1);
            cInterceptors backPostBlockers = opp.getInterceptors(ballRelPos, v3d.pitchPos(goalDirection, backPost, true), oppugTeam, 1);

            shotSide = selectShotSide(centreBlockers, frontPostBlockers, backPostBlockers);

            if (shotType == cMatchAction.SHOT || shotType == cMatchAction.SHOT_VOLLEY)
            {
                // shotType_ is a height band from 0 to 2. Inside 4 metres the shot is always low,
                // from 4 to 8 metres low or middle, from 8 to 20 metres any band, and beyond 20
                // metres low or high.
                if (distToGoal < 4)
                {
                    shotType_ = 0;
                }
                else if (distToGoal < 8)
                {
                    shotType_ = soccerEngine.rand.list(new List<int>() { 0, 1 });
                }
                else if (distToGoal < 20)
                {
                    shotType_ = soccerEngine.rand.list(new List<int>() { 0, 1, 2 });
                }
                else
                {
                    shotType_ = soccerEngine.rand.list(new List<int>() { 0, 2 });
                }
                // Despite its name, yDist is the absolute x part of vToGoal, so the tap-in check
                // measures how far in front of the goal the ball is.
                float yDist = Math.Abs(vToGoal.vx);
                float shotFactor = soccerEngine.rand.bellCurve(4) + 0.5f;
                if (yDist <= aiDefines["maxDistTapIn"])
                {
                    float ballY = ballPos.vy;
                    v3d nearPost = places.frontPost[goalIdx];
                    v3d farPost = places.backPost[goalIdx];
                    // inPostDist is positive when the ball lies between the posts in y. It is
                    // measured from the near post on the low-y side and from the far post on the
                    // high-y side.
                    if (ballPos.vy < goalPos.vy)
                    {
                        inPostDist = ballY - nearPost.vy;
                    }
                    else
                    {
                        inPostDist = farPost.vy - ballY;
                    }
                    bool justOutside = false;
                    // A ball outside the post by less than outPostTapIn still counts as a tap-in.
                    if (inPostDist < 0 && Math.Abs(inPostDist) < aiDefines["outPostTapIn"])
                    {
                        justOutside = true;
                    }
                    if (inPostDist >= 0 || justOutside)
                    {
                        tapIn = true;
                        // A ball within inPostAimTapIn of a post is aimed that far inside the
                        // post. A ball further inside is aimed straight along its own y.
                        if (inPostDist < aiDefines["inPostAimTapIn"])
                        {
                            if (ballPos.vy < goalPos.vy)
                            {
                                outPostDist = nearPost.vy + aiDefines["inPostAimTapIn"];
                            }
                            else
                            {
                                outPostDist = farPost.vy - aiDefines["inPostAimTapIn"];
                            }
                        }
                        else
                        {
                            outPostDist = ballPos.vy;
                        }
                        // Tap-ins and shots within maxDistPlaced become placed strikes, with power
                        // in the strike range. Longer shots become drives in the drive range. In
                        // both cases shotFactor sets how far along the range the power lies.
                        shotType = 2;
                        maxPower = kick.strike.min + shotFactor * (kick.strike.max - kick.strike.min);
                    }
                }
                if (!tapIn)
                {
                    if (distToGoal <= aiDefines["maxDistPlaced"])
                    {
                        shotType = 2;
                        maxPower = kick.strike.min + shotFactor * (kick.strike.max - kick.strike.min);
                    }
                    else
                    {
                        shotType = 3;
                        maxPower = kick.drive.min + shotFactor * (kick.drive.max - kick.drive.min);
                    }
                }
                // The error scale is a weighted sum: possession 2, pressure 2, power 5, a constant
                // term 2 and a random term up to 3. The total is then multiplied by 0.01.
                float errorScale = 0;
                errorScale += cGameutil.limitRange(possessionTime, 2, 0, 0, 1) * 2;
                errorScale += cGameutil.limitRange(pressure, 0, 1, 0, 1) * 2;
                errorScale += cGameutil.limitRange(maxPower, 15, 40, 0, 1) * 5;
                errorScale += cGameutil.limitRange(1, 1, 0, 0, 1) * 2;
                errorScale += soccerEngine.rand.Float() * 3;
                errorScale *= 0.01f;
                errH = aiDefines["maxShotErrH"] * errorScale;
                errV = aiDefines["maxShotErrV"] * errorScale;
            }
            else if (shotType == 4)
            {
                // This discarded draw still advances soccerEngine.rand, so every later draw in the
                // heading branch depends on it being here.
                soccerEngine.rand.Float();
                float errorScale = 0;
                errorScale += cGameutil.limitRange(possessionTime, 2, 0, 0, 1) * 2;
                errorScale += cGameutil.limitRange(pressure, 0, 1, 0, 1) * 2;
                errorScale += cGameutil.limitRange(1, 1, 0, 0, 1) * 2;
                errorScale += soccerEngine.rand.Float() * 2;
                errorScale *= 0.04f;
                shotType_ = soccerEngine.rand.list(new List<int>() { 0, 1, 2 });
                // Header power is drawn between head.min and head.max. If the ball is already
                // moving toward the goal, half its speed is added, with the total capped at 30.
                maxPower = (kick.head.max - (kick.head.max - kick.head.min) * soccerEngine.rand.Float());
                if (v3d.dot(ballVel, vToGoal) > 0)
                {
                    float ballSpeed = v3d.length(ballVel);
                    maxPower += ballSpeed * 0.5f;
                    if (maxPower > 30)
                    {
                        maxPower = 30;
                    }
                }
                errH = aiDefines["maxShotErrH"] * errorScale;
                errV = aiDefines["maxHeadedShotErrV"] * errorScale;
            }
            aimDist = 0;
            // outPostLimit sets how far inside a post a side shot is aimed. It is only used when
            // no tap-in target was set, which is when outPostDist is still 0.
            float outPostLimit = cGameutil.limitRange(soccerEngine.rand.Float(), 0, 1, 0.5f, 1.5f);
            // Side 0 aims goalWidth / 2 - outPostLimit one way, side 2 the same distance the other
            // way, and side 1 leaves the centre. The offset is mirrored for positive goal
            // direction and then added to the goal's y.
            if (outPostDist == 0)
            {
                if (shotSide == 0)
                {
                    aimDist = goalWidth / 2 - outPostLimit;
                }
                else if (shotSide == 2)
                {
                    aimDist = -(goalWidth / 2 - outPostLimit);
                }
                if (goalDirection > 0)
                {
                    aimDist = -aimDist;
                }
                outPostDist = goalPos.vy + aimDist;
            }
            // The goal height is split into three bands, and the shot lands at a random height
            // inside band shotType_. With a goal 2.4 high, band 1 gives a height from 0.8 to 1.6.
            float target_z = goalHeight / 3;
            float t_z = target_z * shotType_ + soccerEngine.rand.minMax(0, target_z);
            aimPos = new v3d(goalPos.vx, outPostDist, t_z);

            // t is the offset from the ball to the clean target. The error rotations below are
            // applied to this offset rather than to the absolute point.
            v3d t = v3d.sub(aimPos, ballPos, true);
            int aimType = 0;
            int headShot = 0;
            int longShot = 0;
            int penalty = 0;
            int aim = 0;
            int freekick = 0;
            float playerStatMax = placedStatMax;
            float playerStatMin = placedStatMin;
            // The special type chooses which attribute is averaged and the error range it maps
            // into. Penalties raise power by 1.2 and free kicks by 1.1. A penalty outside a
            // shootout uses the free-kick range.
            if (specialType == cMatchAction.PENALTY)
            {
                if (shootout)
                {
                    penalty = 1;
                    playerStatMax = penaltyStatMax;
                    playerStatMin = penaltyStatMin;
                    maxPower *= 1.2f;
                }
                else
                {
                    penalty = 1;
                    playerStatMax = freekickStatMax;
                    playerStatMin = freekickStatMin;
                    maxPower *= 1.2f;
                }
            }
            else if (specialType == cMatchAction.FREEKICK)
            {
                freekick = 1;
                playerStatMax = driveStatMax;
                playerStatMin = driveStatMin;
                maxPower *= 1.1f;
            }
            else
            {
                // Open-play shots always use finishing. Headers add aerial ability; ground shots
                // add long shots beyond 15 metres, and composure when the nearest opponent to the
                // ball is within 2 metres.
                aim = 1;
                if (shotType == 4)
                {
                    headShot = 1;
                }
                else
                {
                    if (distToGoal > 15)
                    {
                        longShot = 1;
                    }
                    v3d oppPos = match.ball.getPosition(0);

                    int closestOppPlayer = opp.getClosePlayer(oppPos);
                    cPlayer target = opp.players[closestOppPlayer];
                    float distToOpp = v3d.dist(ballPos, target.getPosition(0));

                    if (distToOpp < 2)
                    {
                        aimType = 1;
                    }
                }

            }
            // Each flag is 0 or 1, so aimPowerStat is the mean of the attributes whose flags are
            // set.
            float aimPowerStat =
            aim * attributes.finishing +
            headShot * attributes.aerialAbility +
            longShot * attributes.longshots +
            penalty * attributes.penalties +
            freekick * attributes.freekicks +
            aimType * attributes.composure;
            // Every branch above sets penalty, freekick or aim, so the divisor is at least 1.
            aimPowerStat /= headShot + longShot + penalty + aimType + aim + freekick;
            // outerD falls from playerStatMax toward playerStatMin as the stat rises. With the
            // placed range, a stat of 0.8 gives 4.5 - 0.5 × 0.8 = 4.1. A higher stat therefore
            // shrinks the error multiplier.
            float outerD = (playerStatMax - (playerStatMax - playerStatMin) * aimPowerStat);
            float z = outerD * 8;
            errH *= z;
            errV *= z;
            // Each angle is a random fraction of its error limit, in radians. xDeg and yDeg
            // convert them to degrees.
            float xMod = errH * soccerEngine.rand.Float();
            float zMod = errV * soccerEngine.rand.Float();
            float xDeg = xMod * (180 / (float)Math.PI);
            float yDeg = zMod * (180 / (float)Math.PI);
            // Both angles are capped at maxErr, and the horizontal one is then given a random
            // sign. The vertical error can only tilt the shot one way.
            float maxErr = 0.34906587f;
            if (xMod > maxErr)
            {
                xMod = maxErr;
            }
            if (zMod > maxErr)
            {
                zMod = maxErr;
            }
            if (soccerEngine.rand.Toss(0.5f) == -1)
            {
                xMod = -xMod;
            }
            // The offset is turned sideways by xMod and then tilted by zMod.
            aimPos = v3d.rotateXY(t, xMod, true);
            v3d.rotateXZ(aimPos, zMod);
            // The x part is forced to at least 0.1 toward the goal, so the scale below never
            // divides by zero or by a value pointing away from the goal.
            if (aimPos.vx * goalDirection < 0.1f)
            {
                aimPos.vx = goalDirection * 0.1f;
            }
            // Scaling makes the x part equal to the ball's distance to the goal line, so adding
            // the ball position lands the point on that line. For example, a gap of 10 with an x
            // part of 5 doubles the vector.
            v3d.scale(aimPos, (goalPos.vx - ballPos.vx) / aimPos.vx);
            v3d.add(aimPos, ballPos);
            // Adds the ball position back onto t, making the returned aimPos again a pitch point:
            // the target before error.
            v3d.add(t, ballPos);
            // For penalties, the lateral coordinate is pulled 20 percent toward y = 0.
            if (specialType == cMatchAction.PENALTY)
            {
                aimPos.vy *= 0.8f;
            }
            return new cShotAimRes
            {
                pos = aimPos,
                speed = maxPower,
                shotType = shotType,
                aimPos = t,
                errorH = errH,
                errorV = errV
            };
        }

        /// <summary>
        /// Builds the error-free part of a shot from the live ball state. It fills pressure, the
        /// resolved shotType (2 placed, 3 drive, or the unchanged value for others), the clean
        /// aimPos and the speed. selectShotAim calls it before adding error.
        /// </summary>
        public cShotAimRes getShotAim(int goalDirection, v3d vToGoal, float distToGoal, int shotType)
        {
            cShotAimRes returnObj = new cShotAimRes();

            Dictionary<string, float> aiDefines = cMatchSetup.aiDefines;

            cMatch match = cMatch.instance;
            v3d ballPos = match.ball.getPosition(0);
            v3d ballVel = match.ball.getVelocity(0);
            cMatchSetup.cKick kickAttrs = soccerEngine.matchSetup.kick;
            Dictionary<string, float> userDefines = cMatchSetup.aiDefines;
            cPlaces places = soccerEngine.places;
            cTeam oppTeam = team.getOtherTeam();
            float maxPower = kickAttrs.strike.min;

            // Direction -1 maps to index 0 and direction 1 to index 1.
            int goalIdx = (int)((float)Math.Floor((goalDirection + 1) * 0.5f));
            v3d frontPost = places.frontPost[goalIdx];
            v3d backPost = places.backPost[goalIdx];

            float shotType_ = 1;
            float shotSide = 1;
            float outPostDist = 0;
            float inPostDist = 0;
            bool tapIn = false;

            cMatchSetup.cDimensions dims = soccerEngine.matchSetup.dimensions;
            float goalWidth = dims.goal.vy;
            float goalHeight = dims.goal.vz;
            v3d goalPos = places.goal[goalIdx];
            if (goalDirection < 0)
            {
                v3d temp = backPost;
                backPost = frontPost;
                frontPost = temp;
            }
            List<cPlayer> oppugTeam = new List<cPlayer>();
            v3d ballRelPos = v3d.pitchPos(goalDirection, ballPos, true);
            float wallHeight = 3.66f;
            float maxDist = 52.5f;
            float xs = ballRelPos.vx;
            float ys = Math.Min(ballRelPos.vy, -wallHeight);
            float yw = Math.Max(ballRelPos.vy, wallHeight);
            int playerCount = oppTeam.players.Count;
            int closePlayerCount = 0;
            foreach (KeyValuePair<int, cPlayer> kv in oppTeam.players)
            {
                cPlayer oppPlayer = kv.Value;
                v3d pPos = v3d.pitchPos(goalDirection, oppPlayer.getPosition(0), true);
                if (pPos.vx > xs && pPos.vx < maxDist && pPos.vy > ys && pPos.vy < yw)
                {
                    oppugTeam.Add(oppPlayer);
                    if (v3d.dist(ballRelPos, pPos) < 1)
                    {
                        closePlayerCount++;
                    }
                }
            }
            // Integer division makes pressure 0 for fewer than two opponents within 1 metre of the
            // ball and 1 for two or more.
            returnObj.pressure = Math.Min(closePlayerCount / 2, 1);

            // Blocking is measured from the ball's actual pitch position to each goal point, not
            // from the direction-relative position used to filter opponents.
            cInterceptors centreBlockers = oppTeam.getInterceptors(ballPos, goalPos, oppugTeam, 1);
            cInterceptors frontPostBlockers = oppTeam.getInterceptors(ballPos, frontPost, oppugTeam, 1);
            cInterceptors backPostBlockers = oppTeam.getInterceptors(ballPos, backPost, oppugTeam, 1);

            shotSide = selectShotSide(centreBlockers, frontPostBlockers, backPostBlockers);

            // Picks the height band, detects tap-ins and sets power as in oldselectShotAim, but
            // computes no error here.
            if (shotType == cMatchAction.SHOT || shotType == cMatchAction.SHOT_VOLLEY)
            {
                if (distToGoal < 4)
                {
                    shotType_ = 0;
                }
                else if (distToGoal < 8)
                {
                    shotType_ = soccerEngine.rand.list(new List<int>() { 0, 1 });
                }
                else if (distToGoal < 20)
                {
                    shotType_ = soccerEngine.rand.list(new List<int>() { 0, 1, 2 });
                }
                else
                {
                    shotType_ = soccerEngine.rand.list(new List<int>() { 0, 2 });
                }

                float yDist = Math.Abs(vToGoal.vx);
                float shotFactor = soccerEngine.rand.bellCurve(4) + 0.5f;
                if (yDist <= aiDefines["maxDistTapIn"])
                {
                    float ballRelPosy = ballPos.vy;
                    v3d nearPost = places.frontPost[goalIdx];
                    v3d farPost = places.backPost[goalIdx];
                    if (ballPos.vy < goalPos.vy)
                    {
                        inPostDist = ballRelPosy - nearPost.vy;
                    }
                    else
                    {
                        inPostDist = farPost.vy - ballRelPosy;
                    }
                    bool justOutside = false;
                    if (inPostDist < 0 && Math.Abs(inPostDist) < aiDefines["outPostTapIn"])
                    {
                        justOutside = true;
                    }
                    if (inPostDist >= 0 || justOutside)
                    {
                        tapIn = true;
                        if (inPostDist < aiDefines["inPostAimTapIn"])
                        {
                            if (ballPos.vy < goalPos.vy)
                            {
                                outPostDist = nearPost.vy + aiDefines["inPostAimTapIn"];
                            }
                            else
                            {
                                outPostDist = farPost.vy - aiDefines["inPostAimTapIn"];
                            }
                        }
                        else
                        {
                            outPostDist = ballPos.vy;
                        }
                        shotType = 2;
                        maxPower = kickAttrs.strike.min + shotFactor * (kickAttrs.strike.max - kickAttrs.strike.min);
                    }
                }
                if (!tapIn)
                {
                    if (distToGoal <= aiDefines["maxDistPlaced"])
                    {
                        shotType = 2;
                        maxPower = kickAttrs.strike.min + shotFactor * (kickAttrs.strike.max - kickAttrs.strike.min);
                    }
                    else
                    {
                        shotType = 3;
                        maxPower = kickAttrs.drive.min + shotFactor * (kickAttrs.drive.max - kickAttrs.drive.min);
                    }
                }
            }
            else if (shotType == 4)
            {
                // This discarded draw still advances soccerEngine.rand, so the band and power
                // draws that follow depend on it.
                soccerEngine.rand.Float();
                shotType_ = soccerEngine.rand.list(new List<int>() { 0, 1, 2 });
                maxPower = (kickAttrs.head.max - (kickAttrs.head.max - kickAttrs.head.min) * soccerEngine.rand.Float());
                if (v3d.dot(ballVel, vToGoal) > 0)
                {
                    float ballSpeed = v3d.length(ballVel);
                    maxPower += ballSpeed * 0.5f;
                    if (maxPower > 30)
                    {
                        maxPower = 30;
                    }
                }
            }

            // After the branch above, a SHOT or SHOT_VOLLEY has become 2 or 3, and selectShotAim
            // relies on this value to choose its error formula.
            returnObj.shotType = shotType;

            float outPostLimit = cGameutil.limitRange(soccerEngine.rand.Float(), 0, 1, 0.5f, 1.5f);
            // With no tap-in target, side 0 or 2 aims goalWidth / 2 - outPostLimit from y = 0 and
            // is mirrored for positive goal direction. Side 1 stays at 0.
            if (outPostDist == 0)
            {
                if (shotSide == 0)
                {
                    outPostDist = goalWidth / 2 - outPostLimit;
                }
                else if (shotSide == 2)
                {
                    outPostDist = -(goalWidth / 2 - outPostLimit);
                }
                if (goalDirection > 0)
                {
                    outPostDist = -outPostDist;
                }
            }
            // The same height banding applies: the aim height is band shotType_ times a third of
            // the goal height, plus a random part of one band.
            float target_z = goalHeight / 3;
            float t_z = target_z * shotType_ + soccerEngine.rand.minMax(0, target_z);
            v3d aimPos = new v3d(goalPos.vx, outPostDist, t_z);

            // aimPos here is the clean target on the goal line; selectShotAim later overwrites pos
            // with the erroneous one.
            returnObj.aimPos = aimPos;
            returnObj.speed = maxPower;

            return returnObj;
        }

        /// <summary>
        /// Adds skill-scaled aim error to the base shot from getShotAim and returns that same
        /// result object. pos holds the final target on the goal line, speed holds the power after
        /// penalty or free-kick boosts, and errorH and errorV hold the error limits scaled by the
        /// skill factor.
        /// </summary>
        public cShotAimRes selectShotAim(int goalDirection, v3d vToGoal, float distToGoal, int shotType,
            int specialType, bool shootout = false)
        {

            float placedStatMax = 4.5f;
            float placedStatMin = 4.0f;
            float penaltyStatMax = 2.0f;
            float penaltyStatMin = 1.2f;
            float freekickStatMax = 1.5f;
            float freekickStatMin = 0.9f;
            float driveStatMax = 1.5f;
            float driveStatMin = 0.7f;

            cMatch match = cMatch.instance;
            v3d ballPos = match.ball.getPosition(0);
            v3d ballVel = match.ball.getVelocity(0);
            cMatchSetup.cKick kick = soccerEngine.matchSetup.kick;
            Dictionary<string, float> aiDefines = cMatchSetup.aiDefines;
            Dictionary<string, float> userDefines = cMatchSetup.aiDefines;
            cTeam opp = team.getOtherTeam();
            float maxPower = kick.strike.min;


            int goalIdx = (int)((float)Math.Floor((goalDirection + 1) * 0.5f));
            cMatchSetup.cDimensions dims = soccerEngine.matchSetup.dimensions;
            float goalWidth = dims.goal.vy;
            float goalHeight = dims.goal.vz;
            cPlaces places = soccerEngine.places;
            v3d goalPos = places.goal[goalIdx];

            int aimType = 0;
            int headShot = 0;
            int longShot = 0;
            int penalty = 0;
            int aim = 0;
            int freekick = 0;

            float playerStatMax = placedStatMax;
            float playerStatMin = placedStatMin;

            float errH = 0;
            float errV = 0;
            float errorScale = 0;

            // Must run first: the base result supplies the speed, pressure and resolved shotType
            // that the error terms below read.
            cShotAimRes shotBaseRes = getShotAim(goalDirection, vToGoal, distToGoal, shotType);
            maxPower = shotBaseRes.speed;


            v3d ballRelPos = v3d.pitchPos(goalDirection, ballPos, true);

            // One extra second is credited when inControl is true.
            float possessionTime = match.time - match.prevStateTime;
            if (inControl())
            {
                possessionTime += 1;
            }

            // Non-header shots sum possession 2, pressure 2, power 5, a constant 2 and random up
            // to 3, then multiply by 0.01. Headers drop the power term, allow random up to 2 and
            // multiply by 0.04.
            if (shotBaseRes.shotType != 4)
            {
                errorScale += cGameutil.limitRange(possessionTime, 2, 0, 0, 1) * 2;
                errorScale += cGameutil.limitRange(shotBaseRes.pressure, 0, 1, 0, 1) * 2;
                errorScale += cGameutil.limitRange(maxPower, 15, 40, 0, 1) * 5;
                errorScale += cGameutil.limitRange(1, 1, 0, 0, 1) * 2;
                errorScale += soccerEngine.rand.Float() * 3;
                errorScale *= 0.01f;
                errH = aiDefines["maxShotErrH"];
                errV = aiDefines["maxShotErrV"];
            }
            else
            {
                errorScale += cGameutil.limitRange(possessionTime, 2, 0, 0, 1) * 2;
                errorScale += cGameutil.limitRange(shotBaseRes.pressure, 0, 1, 0, 1) * 2;
                errorScale += cGameutil.limitRange(1, 1, 0, 0, 1) * 2;
                errorScale += soccerEngine.rand.Float() * 2;
                errorScale *= 0.04f;
                errH = aiDefines["maxShotErrH"];
                errV = aiDefines["maxHeadedShotErrV"];
            }

            // A shootout penalty uses the penalty range; other penalties use the free-kick range.
            // Both raise power by 1.2, and free kicks use the drive range with a 1.1 power boost.
            if (specialType == cMatchAction.PENALTY)
            {
                if (shootout)
                {
                    penalty = 1;
                    playerStatMax = penaltyStatMax;
                    playerStatMin = penaltyStatMin;
                    maxPower *= 1.2f;
                }
                else
                {
                    penalty = 1;
                    playerStatMax = freekickStatMax;
                    playerStatMin = freekickStatMin;
                    maxPower *= 1.2f;
                }
            }
            else if (specialType == cMatchAction.FREEKICK)
            {
                freekick = 1;
                playerStatMax = driveStatMax;
                playerStatMin = driveStatMin;
                maxPower *= 1.1f;
            }
            else
            {
                // In open play finishing always counts. Headers add aerial ability; ground shots
                // add long shots beyond 15 metres, and composure when the nearest opponent is
                // within 2 metres of the ball.
                aim = 1;
                if (shotBaseRes.shotType == 4)
                {
                    headShot = 1;
                }
                else
                {
                    if (distToGoal > 15)
                    {
                        longShot = 1;
                    }
                    v3d oppPos = match.ball.getPosition(0);

                    // getClosePlayer's result is used as a key into opp.players.
                    int closestOppPlayer = opp.getClosePlayer(oppPos);
                    cPlayer target = opp.players[closestOppPlayer];
                    float distToOpp = v3d.dist(ballPos, target.getPosition(0));

                    if (distToOpp < 2)
                    {
                        aimType = 1;
                    }
                }

            }
            float aimPowerStat =
            aim * attributes.finishing +
            headShot * attributes.aerialAbility +
            longShot * attributes.longshots +
            penalty * attributes.penalties +
            freekick * attributes.freekicks +
            aimType * attributes.composure;
            // At least one of penalty, freekick or aim is always 1, so this is a mean over the
            // active attributes.
            aimPowerStat /= headShot + longShot + penalty + aimType + aim + freekick;
            float outerD = (playerStatMax - (playerStatMax - playerStatMin) * aimPowerStat);
            // The multiplier is outerD times 10 and scales errorScale. For example, outerD 4.1 and
            // errorScale 0.06 give 2.46 times the configured error limit before the random
            // fraction.
            float z = outerD * 10;
            errorScale *= z;
            // Each angle is the configured limit times the scaled error times a random fraction.
            float xMod = errH * errorScale * soccerEngine.rand.Float();
            float zMod = errV * errorScale * soccerEngine.rand.Float();
            float xDeg = xMod * (180 / (float)Math.PI);
            float yDeg = zMod * (180 / (float)Math.PI);
            // Both angles are capped at maxErr before the horizontal one gets its random sign, so
            // the vertical error only tilts one way.
            float maxErr = 0.34906587f;
            if (xMod > maxErr)
            {
                xMod = maxErr;
            }
            if (zMod > maxErr)
            {
                zMod = maxErr;
            }
            if (soccerEngine.rand.Toss(0.5f) == -1)
            {
                xMod = -xMod;
            }
            // The vector from the ball to the base aim point is rotated by the error angles.
            v3d t = v3d.sub(shotBaseRes.aimPos, ballPos, true);
            v3d aimPos = v3d.rotateXY(t, xMod, true);
            v3d.rotateXZ(aimPos, zMod);
            // The x part is kept at least 0.1 toward the goal, so the scale below stays finite and
            // points goalward.
            if (aimPos.vx * goalDirection < 0.1f)
            {
                aimPos.vx = goalDirection * 0.1f;
            }
            // The vector is scaled to reach the goal line's x from the ball, then moved back to
            // pitch coordinates.
            v3d.scale(aimPos, (goalPos.vx - ballPos.vx) / aimPos.vx);
            v3d.add(aimPos, ballPos);
            // For penalties, the final lateral coordinate is pulled 20 percent toward y = 0.
            if (specialType == cMatchAction.PENALTY)
            {
                aimPos.vy *= 0.8f;
            }

            shotBaseRes.pos = aimPos;
            shotBaseRes.speed=maxPower;
            // The reported error limits carry the skill multiplier z but not errorScale.
            shotBaseRes.errorH = errH * z;
            shotBaseRes.errorV = errV * z;

            return shotBaseRes;
        }

        /// <summary>
        /// Returns 0, 1 or 2 for the aim side, with 1 meaning the centre. The arguments are the
        /// interceptor sets for the centre and the two posts, in that order.
        /// </summary>
        public int selectShotSide(cInterceptors centreBlockers, cInterceptors lPostBlockers, cInterceptors rPostBlockers)
        {
            int shotSide = 1;
            int centreBlockersCount = centreBlockers.interceptors.Count;
            int lPostBlockersCount = lPostBlockers.interceptors.Count;
            int rPostBlockersCount = rPostBlockers.interceptors.Count;

            cInterceptors bestInterceptor = null;

            // A clear lane always wins. A clear centre gives 1. Otherwise, with both posts clear a
            // random post is chosen, or else whichever single post is clear.
            if (centreBlockersCount == 0 || lPostBlockersCount == 0 || rPostBlockersCount == 0)
            {
                if (centreBlockersCount == 0)
                {
                    shotSide = 1;
                }
                else if (lPostBlockersCount == 0 && rPostBlockersCount == 0)
                {
                    shotSide = soccerEngine.rand.list(new List<int>() { 0, 2 });
                }
                else if (lPostBlockersCount == 0)
                {
                    shotSide = 0;
                }
                else if (rPostBlockersCount == 0)
                {
                    shotSide = 2;
                }
            }
            else
            {
                // When every lane is blocked, the centre is the default. Each post then replaces
                // the current best if its bestRatio is lower than the best's ratio plus a random
                // offset between -0.1 and 0.1, so the lower ratio usually wins. The right post is
                // compared against whichever of centre or left won.
                bestInterceptor = centreBlockers;
                shotSide = 1;
                if (lPostBlockers.bestRatio < bestInterceptor.bestRatio - 0.1f + soccerEngine.rand.Float() * 0.2f)
                {
                    bestInterceptor = lPostBlockers;
                    shotSide = 0;
                }
                if (rPostBlockers.bestRatio < bestInterceptor.bestRatio - 0.1f + soccerEngine.rand.Float() * 0.2f)
                {
                    bestInterceptor = rPostBlockers;
                    shotSide = 2;
                }
            }
            return shotSide;
        }

        /// <summary>
        /// Returns the player's attributes object itself, not a copy made here.
        /// </summary>
        public SeFixtureInfo.SePlayerInfo getCurrentAttributes()
        {
            return attributes;
        }

        /// <summary>
        /// Adds a shoot option (action 6) scored by checkShoot. When the random draw exceeds 0.4
        /// the score is multiplied by 10000, which makes shooting dominate most other options.
        /// highScore[0] is raised if this score is at least as high.
        /// </summary>
        public void getShotScore(List<cDecisionScore> decisionScores, bool inRange, int specialShotType, float[] highScore)
        {
            float score = checkShoot(specialShotType);
            Dictionary<string, object> event_ = new Dictionary<string, object>
            {
                { "action", 6 }
            };
            if (soccerEngine.rand.Float() > 0.4f)
            {
                score *= 10000f;
            }
            decisionScores.Add(new cDecisionScore(score, event_));
            if (score >= highScore[0])
            {
                highScore[0] = score;
            }
        }

        /// <summary>
        /// Adds a dribble option and returns true only when a scored dribble was added with no
        /// opponents near the player's projected position. The player at teamPos[1] never gets one.
        /// Other players who are not scored fall through to a fallback dribble straight toward the
        /// goal with score 1.
        /// </summary>
        public bool getDribbleScore(List<cDecisionScore> decisionScores, bool inRange, v3d vToGoal, float[] highScore)
        {
            cMatch match = soccerEngine.match;
            float goalDist = 52;
            cTeam team = this.team;
            cTeam teamInPossession = match.teams[soccerEngine.otherTeam(match.teamInPlay)];
            v3d pPos = getPosition();
            int goalDir = this.team.goalDirection;
            v3d dribbleVec = null;
            float score = 0;
            if (this == team.teamPos[1])
            {
                return false;
            }
            Dictionary<string, object> event_;
            float maxScore = 1800;
            // The point used here is at 52 times minus the goal direction, the opposite sign to
            // the goal in standoff.
            v3d goalPos = new v3d(goalDist * -team.goalDirection, 0, 0);
            float distToGoal = v3d.dist(pPos, goalPos);
            // Scoring is skipped within 16 metres of that point, or once another option has
            // already reached maxScore.
            if (distToGoal > 16 && highScore[0] < maxScore)
            {
                v3d fwPos = getPosition(0.4f);
                float radius = 6.5f;
                // The check zone is the player's projected position 0.4 ahead. Out of range it is
                // pushed 1.5 along the goal direction with a 6.5 radius; in range it is pushed 3
                // along vToGoal with a radius of 3.
                if (!inRange)
                {
                    v3d.add(fwPos, new v3d(goalDir * 1.5f, 0, 0), false);
                }
                else
                {
                    v3d toGoal = v3d.normalize(vToGoal, true);
                    v3d.add(fwPos, v3d.scale(toGoal, 3, false), false);
                    radius = 3;
                }
                // Players of the team indexed by otherTeam(teamInPlay) inside the zone count as
                // nearby.
                List<cPlayer> nearbyPlayers = teamInPossession.GetPlayersInCircle(fwPos, radius);
                score = 1;
                // Scored when the zone is empty, or anywhere beyond 45 metres. An empty zone keeps
                // the full base score of 1.
                if (distToGoal > 45 || nearbyPlayers.Count == 0)
                {
                    if (nearbyPlayers.Count > 0)
                    {
                        int count = nearbyPlayers.Count;
                        float smallestDist = 100;
                        float dist = 0;
                        for (int i = 0; i < count; i++)
                        {
                            dist = v3d.dist(pPos, nearbyPlayers[i].getPosition());
                            if (dist < smallestDist)
                            {
                                smallestDist = dist;
                            }
                        }
                        // The nearest distance is clamped to [2.5, 4.5] and mapped to [0, 1]. The
                        // score then ranges from 0.05 to 0.3; for example, 3.5 metres gives 0.5
                        // and a score of 0.175.
                        dist = (Math.Max(2.5f, Math.Min(4.5f, smallestDist)) - 2.5f) / 2;
                        score = 0.05f + 0.25f * dist;
                    }
                    // For formation x positions under 20, the score shrinks as the player
                    // advances. At an advance of 14 it is multiplied by 1 - 15/30 = 0.5, and the
                    // result is clamped to [0, 1].
                    if (team.formationMetres[teamPos - 1].x < 20)
                    {
                        float advance = pPos.vx * goalDir;
                        score *= 1 - (advance + 1) / 30;
                        score = Math.Min(Math.Max(0, score), 1);
                    }
                    // The direction comes from findBestDribble, not from the zone offset used for
                    // scoring.
                    dribbleVec = findBestDribble(false);
                    event_ = new Dictionary<string, object>
                {
                    { "action", cMatchAction.DRIBBLE },
                    { "direction", dribbleVec }
                };
                    // The score is scaled to at most 1800, doubled when the goal difference
                    // exceeds 4, so it can reach 3600.
                    score *= maxScore;
                    int scoreDiff = team.getGoalDifference();
                    if (scoreDiff > 4)
                    {
                        score *= 2;
                    }
                    decisionScores.Add(new cDecisionScore(score, event_));
                    if (score >= highScore[0])
                    {
                        highScore[0] = score;
                    }
                    // Returns true only when the zone was empty, even though a scored option is
                    // added either way.
                    if (nearbyPlayers.Count > 0)
                    {
                        return false;
                    }
                    return true;
                }
                
            }
            // The fallback adds a score-1 dribble along the goal direction and returns false.
            event_ = new Dictionary<string, object>
            {
                { "action", cMatchAction.DRIBBLE },
                { "direction", new v3d(goalDir, 0, 0) }
            };
            decisionScores.Add(new cDecisionScore(1, event_));
            return false;
        }

        /// <summary>
        /// Decides whether a challenge injures someone and which injury it is. Returns a dictionary
        /// with "isInjured", "injID" (0 when none) and "injLen" from getDuration (0 when none).
        /// injAttrs supplies the danger, contact height, player height and team position.
        /// </summary>
        public Dictionary<string, object> checkForInjury(cInjuryProps injAttrs, cPlayer tackledPlayer, cPlayer interceptPlayer)
        {
            cMatch match = soccerEngine.match;
            bool isInjurySet = false;
            int inj = 0;
            int smallestInj = 0;
            cInjuries.cInjuredPart bodyData = null;
            List<int> allowedInjuries = new List<int>();
            float rVal = soccerEngine.rand.Float();
            // rVal = 1 - r^(1 - danger/100). With danger 0 this is 1 - r; with danger 50 it is 1 -
            // √r.
            rVal = 1 - (float)Math.Pow(rVal, 1 - injAttrs.danger / 100);
            // A positive debug value overrides the roll with value - 1: 1 gives 0 and 2 gives 1.
            int inj_ = soccerEngine.seController.debugForceInjuries;
            if (inj_ > 0)
            {
                rVal = inj_ - 1;
            }
            // Random matches force the roll to 0, which yields severity 0 and so no injury.
            if (SeController.instance.g_matchday_nextfix.competitiontype == Constants.COMPETITION_TYPE_RANDOM_MATCH)
            {
                rVal = 0.0f;
            }

            // Severity is the first index whose threshold 1 - t^1.1 exceeds rVal. For the first
            // entry this is about 0.983, so most rolls give 0. The last threshold is exactly 1, so
            // only rVal ≥ 1 reaches severity 5.
            float[] severityThresholds = { 0.025f, 0.00125f, 0.00015f, 0.00003f, 0.0f };
            int i = 0;
            for (i = 0; i < 5; i++)
            {
                if (rVal < (1 - Mathf.Pow(severityThresholds[i], 1.1f)))
                {
                    break;
                }
            }
            int severity = i;
            // Once the tackled player's team has more than one injury ID recorded, severity is
            // reset to 0.
            List<int> avInjIDs = soccerEngine.matchStats.teams[tackledPlayer.team.homeAway].injIDs;
            if (avInjIDs.Count > 1)
            {
                severity = 0;
            }
            // The count is looked up for this player's club, not the tackled player's.
            int currInjAmount = Club.GetCurrentInjuryCount(team.teamInfo.clubDataID);

            // An injury needs a non-zero severity, a team position other than 1, and fewer than 5
            // current injuries at the club.
            if (severity > 0 && injAttrs.teamPos != 1 && currInjAmount < 5)
            {
                // Only contact below the player's height can injure. Contact below half height
                // draws from entries at or under HIGHLEG, and higher contact draws from entries
                // above it.
                if (injAttrs.height < injAttrs.playerHeight)
                {
                    Dictionary<string, int> direction = soccerEngine.injuries.direction;
                    Dictionary<string, int> causes = soccerEngine.injuries.causes;
                    int back = direction["BACK"];
                    int sev = severity;
                    if (injAttrs.height < injAttrs.playerHeight / 2)
                    {
                        // An entry qualifies when its direction is BACK or ANY, its cause is
                        // CHALLENGE or ANY, and its severity equals the rolled one.
                        foreach (KeyValuePair<int, cInjuries.cInjuredPart> kv in soccerEngine.injuries.data)
                        {
                            cInjuries.cInjuredPart injury = kv.Value;
                            if (injury.height <= soccerEngine.injuries.height["HIGHLEG"])
                            {
                                if (injury.direction == back || injury.direction == direction["ANY"])
                                {
                                    if (injury.cause == causes["CHALLENGE"] || injury.cause == causes["ANY"])
                                    {
                                        if (injury.severity == sev)
                                        {
                                            allowedInjuries.Add(kv.Key);
                                        }
                                    }
                                }
                            }
                        }
                        if (allowedInjuries.Count == 0)
                        {
                            foreach (KeyValuePair<int, cInjuries.cInjuredPart> kv in soccerEngine.injuries.data)
                            {
                                cInjuries.cInjuredPart injury = kv.Value;
                                if (injury.height <= soccerEngine.injuries.height["HIGHLEG"])
                                {
                                    if (injury.direction == back || injury.direction == direction["ANY"])
                                    {
                                        if (injury.cause == causes["CHALLENGE"] || injury.cause == causes["ANY"])
                                        {
                                            if (injury.severity == sev)
                                            {
                                                allowedInjuries.Add(kv.Key);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        foreach (KeyValuePair<int, cInjuries.cInjuredPart> kv in soccerEngine.injuries.data)
                        {
                            cInjuries.cInjuredPart injury = kv.Value;
                            if (injury.height > soccerEngine.injuries.height["HIGHLEG"])
                            {
                                if (injury.direction == back || injury.direction == direction["ANY"])
                                {
                                    if (injury.cause == causes["CHALLENGE"] || injury.cause == causes["ANY"])
                                    {
                                        if (injury.severity == sev)
                                        {
                                            allowedInjuries.Add(kv.Key);
                                        }
                                    }
                                }
                            }
                        }
                        if (allowedInjuries.Count == 0)
                        {
                            foreach (KeyValuePair<int, cInjuries.cInjuredPart> kv in soccerEngine.injuries.data)
                            {
                                cInjuries.cInjuredPart injury = kv.Value;
                                if (injury.height > soccerEngine.injuries.height["HIGHLEG"])
                                {
                                    if (injury.direction == back || injury.direction == direction["ANY"])
                                    {
                                        if (injury.cause == causes["CHALLENGE"] || injury.cause == causes["ANY"])
                                        {
                                            if (injury.severity == sev)
                                            {
                                                allowedInjuries.Add(kv.Key);
                                            }
                                        }
                                    }
                                }
                            }
                        }

                    }

                    // An empty list leaves no injury. A picked ID of 0 or less is also treated as
                    // no injury.
                    if (allowedInjuries.Count > 0)
                    {
                        inj = soccerEngine.rand.list(allowedInjuries);
                        if (inj > 0)
                        {
                            bodyData = soccerEngine.injuries.data[inj];
                            smallestInj = soccerEngine.injuries.getDuration(bodyData);
                            isInjurySet = true;
                        }
                    }
                }
            }

            // injID is the picked key even when it was not positive, while isInjured and injLen
            // stay at their defaults in that case.
            return new Dictionary<string, object>
            {
                { "isInjured", isInjurySet },
                { "injID", inj },
                { "injLen", smallestInj },
            };
        }

    }
}
