namespace cyberio
{
    // maintains p3D on ball as every movement will either be
    //     ball varying over time or
    //     ball moving with player relative to player
    // p3d.getPosition returns position of the ball
    //     maintains pos curve
    //     curve has vertical positions in sections that can be simulated as circles
    // call raycast to check if the ball is directed to, say, goal
    // call curvecollisions the commentary distal multiball / matchstates to
    //     check if the ball collides with players
    //     check player candidates based on next section only
    //     moving (ball or 2 players) must be non zero
    //
    // Hit Ball must check if it intercepted by a player

    public class cBallState
    {
        public p3dState movement;
        public string team;
        public int playerNum;
        public float zpos0, zpos1;
    }

    /// <summary>
    /// The ball either follows its p3d curve or, when player is set, is carried with that player,
    /// with height interpolated from playerZPos0 to playerZPos1.
    /// </summary>
    public class cBall
    {
        public p3d movement;
        public cPlayer player;
        public float playerZPos0, playerZPos1;
        public float startTime;
        public v3d angVel = new v3d(0.0f, 0.0f, 0.0f);
        public v3d currentPos = new v3d(0.0f, 0.0f, 0.0f);
        // stepping and variance
        public v3d startVelocity;
        public v3d startPosition;
        public v3d[] posList;
        public int posListLength;
        public cSoccerEngine soccerEngine;

        public cBall(cSoccerEngine soccerEngine)
        {
            this.soccerEngine = soccerEngine;
            // Fixed buffer of 600 preallocated positions.
            posList = new v3d[600];
            for (var i = 0; i < 600; i++)
            {
                posList[i] = new v3d(0.0f, 0.0f, 0.0f);
            }
            movement = new p3d(new v3d(0.0f, 0.0f, 0.0f), new v3d(0.0f, 0.0f, 0.0f));
            player = null;
            playerZPos0 = 0;
            playerZPos1 = 0;
        }

        public void initState()
        {
            startVelocity = new v3d(0.0f, 0.0f, 0.0f);
            startPosition = new v3d(0.0f, 0.0f, 0.0f);
            move(new v3d(0.0f, 0.0f, 0.0f));
        }

        public cBallState saveState(cBallState oldState = null)
        {
            cBallState state = oldState;
            // The passed-in state is ignored and a new one is always allocated.
            state = new cBallState();
            string mteam = string.Empty;
            int mplayerNum = 0;
            // When no player holds the ball the team is empty, and loadState uses that to leave
            // player null.
            if (player != null)
            {
                mteam = player.team.homeAway;
                mplayerNum = player.playerNum;
            }
            state.movement = p3d.serialize(this.movement, state.movement);
            state.team = mteam;
            state.playerNum = mplayerNum;
            state.zpos0 = playerZPos0;
            state.zpos1 = playerZPos1;
            return state;
        }

        public void loadState(cBallState state)
        {
            movement = p3d.deserialize(state.movement);
            startVelocity = movement.velocity(0.0f);
            startPosition = movement.position(0.0f);
            player = null;
            // The player is restored only if the team and number still exist; otherwise the ball
            // stays free.
            if (state.team != string.Empty && soccerEngine.match.teams[state.team].players.ContainsKey(state.playerNum))
            {
                player = soccerEngine.match.teams[state.team].players[state.playerNum];
            }
            playerZPos0 = state.zpos0;
            playerZPos1 = state.zpos1;
        }

        public v3d posFromMatchState(cState state)
        {
            cBallState bs = state.ball;
            p3dState bm = bs.movement;
            v3d pos = null;
            pos = bm.vInitPosition;
            return pos;
        }
        public v3d velFromMatchState(cState state)
        {
            cBallState bs = state.ball;
            p3dState bm = bs.movement;
            v3d vel = null;
            vel = bm.vInitVelocity;
            return vel;
        }

        // Intialise current location of ball to be set as startPosition of next Curve
        // Called at the begin of the 2nd phase of current state.
        // This is after the commentary km have been registered in it.
        // Provides a new base to move the ball relative to when the na come in.
        // Reason is that when the ball shoots off, it will look further and further behind.
        // This is purely cosmetic.
        public void prepareNextState(float nextStateInterval)
        {
            // Rebases the curve at the next state time, so later positions are measured from there
            // and time 0 equals the old curve at nextStateInterval.
            startPosition = movement.position(nextStateInterval);
            startVelocity = movement.velocity(nextStateInterval);
            movement = new p3d(startPosition, startVelocity);
            startPosition = movement.position(0.0f);
            startVelocity = movement.velocity(0.0f);
        }

        public float getStartTime()
        {
            return startTime;
        }

        public v3d getPosition(float interval = 0.0f)
        {
            cMatch match = soccerEngine.match;
            if (player != null)
            {
                v3d vec = player.getPosition(interval);
                vec[2] = playerZPos0;
                // match.nextStateTime may not yet be known, so use cBall functions after match sim
                if (interval > 0.0f && match.nextStateTime > 0.0f)
                {
                    // Fraction of the state interval that has elapsed, e.g. an interval of 0.5
                    // over a 2-second state gives a height 25% of the way to playerZPos1.
                    float ratio = interval / (match.nextStateTime - match.time);
                    vec[2] += (playerZPos1 - playerZPos0) * ratio;
                }
                return vec;
            }
            return movement.position(interval);
        }
        public v3d getVelocity(float interval = 0.0f)
        {
            if (player != null)
            {
                v3d vec = player.getVelocity(interval);
                return vec;
            }
            return movement.velocity(interval);
        }

        // when a p3d that hasn't precalced sections is being passed to a ball
        public void kick(p3d projectile, bool checkGoal = false, bool checkSides = false)
        {
            // Sections are precomputed only when missing, so an already prepared curve keeps its
            // goal and side checks.
            if ((projectile.curveSections.Count == 0) || (projectile.numSections == 0))
            {
                projectile.preCalcSections(checkGoal, checkSides);
            }
            movement = projectile;
            startTime = soccerEngine.match.time;
        }

        public void move(v3d v)
        {
            movement = new p3d(v3d.clone(v), new v3d(0.0f, 0.0f, 0.0f));
        }

        public void stop()
        {
            v3d v = getPosition();
            // Drops the ball to the ground at its current x and y with zero velocity.
            v.vz = 0.0f;
            movement = new p3d(v, new v3d(0.0f, 0.0f, 0.0f));
        }
    }
}
