/*
 * Simulates one player for the match engine: his scaled skills, fatigue and a run that gives his
 * position at any time in the current state, plus the kicks, interceptions and on-ball choices
 * that turn into a cPlayResult. The engine calls initState or loadState, then prepareNextState at
 * each state change, which moves the time origin on and clears the per-state move flags that move,
 * setRun, standStill and appendRun set. A kick is built as a p3d (calcKick, longKick, shoot,
 * deflectBall) and handed to resolveKick, which samples the ball path and asks both teams who gets
 * there first. It ends in possession, a save, a block, an offside or a restart from outOfPlay or
 * looseBall. orchestrate, freeKick, dribble and processKeeperMakingSave are the decision entry
 * points; all of them read and change the shared match, its ball and the engine's random source,
 * so the order of draws affects the outcome.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace cyberio
{
    public partial class cPlayer
    {
        /// <summary>
        /// Preferred kicking foot; GetPreferredFoot turns the fixture's foot string into it, and
        /// getCrossCurl picks the side of a cross's spin from it.
        /// </summary>
        public enum Foot
        {
            RIGHT,
            LEFT,
            BOTH
        }

        // ball path sampling for interceptions (s) and how far ahead it is followed
        private const float TIME_STEP = 0.0333333f;
        /// <summary>
        /// resolveKick follows a kicked ball this long: int(8 / 0.0333333) + 1 = 241 samples, and
        /// stops sooner once the ball leaves the pitch or comes to rest.
        /// </summary>
        private const float FLIGHT_TIME = 8f;
        // time to react to a kicked ball
        private const float REACTION = 0.2f;
        /// <summary>
        /// Added instead of REACTION when interceptPointList finds the keeper can use his hands, so
        /// keepers are a little slower to start than outfield players.
        /// </summary>
        private const float KEEPER_REACTION = 0.25f;
        /// <summary>
        /// Half the pitch length: the goal lines are at x = -52 and x = +52, the same values
        /// cPlaces uses for its goals and posts.
        /// </summary>
        private const float PITCH_X = 52f;
        /// <summary>
        /// checkShoot returns 0 for any quality below this, so a shot is only offered when the
        /// chance reaches this value.
        /// </summary>
        private const float MIN_SHOT_QUALITY = 0.18f;
        /// <summary>
        /// Half the pitch width: the touchlines are at y = -39 and y = +39; together with PITCH_X
        /// it decides when a sampled ball point is out of play.
        /// </summary>
        private const float PITCH_Y = 39f;

        /// <summary>
        /// Gives access to the match (ball, time, engine state), pitch places, match setup, stats
        /// and the shared random source used by every random decision here.
        /// </summary>
        public cSoccerEngine soccerEngine;
        /// <summary>
        /// The player's side; its goalDirection (+1 or -1) sets which way is forward in every
        /// attacking calculation below.
        /// </summary>
        public cTeam team;
        /// <summary>
        /// Key of the player in team.players and index into the match stats' playerStats; the ball,
        /// results and ignore lists refer to him by this number.
        /// </summary>
        public int playerNum;
        // 1..11 on the pitch (1 = keeper); the player number until the first state
        public int teamPos;
        // 1 keeper, 2 defender (holds his depth when marking), 3 midfielder, 4 forward
        public int type;
        // the fixture's attributes with every skill scaled to 0..1
        public SeFixtureInfo.SePlayerInfo attributes;
        /// <summary>
        /// Set false by leavePitch once his walk off has been planned; saveState and loadState
        /// carry it.
        /// </summary>
        public bool onPitch;

        // position and velocity at the start of the current state
        public v3d startPosition = new v3d(0, 0, 0);
        /// <summary>
        /// Together with startPosition, where a new run starts (move builds from both); getVelocity
        /// reports zero when there is no run, whatever this holds.
        /// </summary>
        public v3d startVelocity = new v3d(0, 0, 0);

        /// <summary>
        /// Null means the player stands at startPosition with zero velocity; getPosition and
        /// getVelocity fall back to that.
        /// </summary>
        private cRun currentRun;
        // a run was set in this state (appendRun adds to it)
        private bool runGiven;

        // the player's path from the start of the state
        public cRun run
        {
            // Reading gives the run as it is, with no copy.
            get { return currentRun; }
            // Every assignment through this setter marks runGiven, which lets appendRun extend the
            // run instead of starting a new one; removeRun and the state methods write the field
            // directly to avoid that.
            set
            {
                currentRun = value;
                runGiven = true;
            }
        }

        // given a move in this state (hasRun); callers may clear it to let the shape move him on
        public bool playerMoved;
        /// <summary>
        /// Cleared by move, setRun and standStill, so it only stays true while no explicit move has
        /// been given since it was set.
        /// </summary>
        public bool runFromFormation;
        /// <summary>
        /// A spell (tackle, slide) during which the player acts on his own; setIndependent starts
        /// it and prepareNextState ends it once the next state reaches indyUntil.
        /// </summary>
        public bool independent;
        /// <summary>
        /// Kind of the independent spell; only SLIDING changes behaviour here, through its longer
        /// duration and sliderInterceptPointList.
        /// </summary>
        public cTeam.indyTypes indyType = cTeam.indyTypes.NONE;
        /// <summary>
        /// Match time at which the independent spell runs out.
        /// </summary>
        private float indyUntil;

        /// <summary>
        /// Reset to 0 by initState, loadState and prepareNextState, so it only holds within one
        /// state.
        /// </summary>
        public int blockerNum;
        public int debugMarkee;
        public int debugMarkSort;
        /// <summary>
        /// Cleared by initState.
        /// </summary>
        public bool showNameOverride;
        /// <summary>
        /// Cleared by initState.
        /// </summary>
        public cTravel travel;

        // 1 fresh .. 0.3 worn out; slows the player down
        public float freshness = 1f;
        // metres covered
        public float workdone;
        /// <summary>
        /// Value of workdone at the last calcFreshness call, so each call charges only the metres
        /// covered since then.
        /// </summary>
        private float workdoneAtFreshness;

        /// <summary>
        /// The visual data the controller shows for this player.
        /// </summary>
        public SeController.PlayerVisuals currentVisual;
        /// <summary>
        /// Set once in the constructor from the fixture's foot string.
        /// </summary>
        public Foot preferredFoot;

        /// <summary>
        /// True while a keeper has the ball in his hands: set on a held save, recomputed by
        /// prepareNextState and cleared when he kicks or dribbles.
        /// </summary>
        public bool isHoldingBall;
        public bool isUpset;
        /// <summary>
        /// Only set by leavePitch during the SENDING_OFF_303 state; initState clears it.
        /// </summary>
        public bool isSentOff;
        public bool isClapping;
        public bool isFacingAway;
        public bool isFacingTowards;
        // the ball moves with him: at his feet, or in a keeper's hands
        public bool isCloseToBall
        {
            // A reference check on the ball's owner; it says nothing about the actual distance
            // between the two.
            get { return soccerEngine.match.ball.player == this; }
        }

        /// <summary>
        /// Builds the player from his fixture slot; teamPos starts as the player number until the
        /// first state assigns a slot.
        /// </summary>
        public cPlayer(cTeam team, SeFixtureInfo.SeFixtureInfoTeamData teamInfo, int playerNum, cSoccerEngine soccerEngine)
        {
            this.team = team;
            this.soccerEngine = soccerEngine;
            this.playerNum = playerNum;
            this.teamPos = playerNum;

            SeFixtureInfo.SePlayerInfo info = null;
            // A missing team record, player list or an out-of-range number leaves info null, and
            // scaleAttributes then gives a neutral player with every skill at 0.5.
            if (teamInfo != null && teamInfo.players != null && playerNum >= 0 && playerNum < teamInfo.players.Length)
            {
                info = teamInfo.players[playerNum];
            }
            attributes = scaleAttributes(info);
            // Taken from the scaled copy, where an empty foot string has already become "r".
            preferredFoot = GetPreferredFoot(attributes.foot);

            // fitness comes in percent
            float fitness = attributes.fitness;
            // Fitness above 1 is read as a percentage: 85 becomes 0.85, while 0.85 is taken as
            // given.
            if (fitness > 1f)
            {
                fitness /= 100f;
            }
            // Zero or negative fitness counts as fully fit rather than exhausted.
            if (fitness <= 0f)
            {
                fitness = 1f;
            }
            // Fresher than 1 or below the 0.3 floor is clamped: a fitness of 150 gives 1.5 and
            // then 1, 20 gives 0.2 and then 0.3.
            freshness = Mathf.Clamp(fitness, 0.3f, 1f);
        }

        /// <summary>
        /// Only "l" and "b" are recognised; null, "r" and any other string give RIGHT.
        /// </summary>
        public static Foot GetPreferredFoot(string foot)
        {
            if (foot == "l")
            {
                return Foot.LEFT;
            }
            if (foot == "b")
            {
                return Foot.BOTH;
            }
            return Foot.RIGHT;
        }

        // a copy of the fixture's attributes, skills from the 1..20 scale to 0..1
        private static SeFixtureInfo.SePlayerInfo scaleAttributes(SeFixtureInfo.SePlayerInfo src)
        {
            // Builds a new record, so the fixture's own object is left as it was; the identity and
            // look fields are carried over, the skills rescaled.
            SeFixtureInfo.SePlayerInfo a = new SeFixtureInfo.SePlayerInfo();
            // Without fixture data every skill is 0.5 and the foot is right; the identity and look
            // fields keep their defaults.
            if (src == null)
            {
                a.foot = "r";
                a.aggression = a.composure = a.concentration = a.pace = a.strength = a.aerialAbility = 0.5f;
                a.leadership = a.positioning = a.commandOfArea = a.distribution = a.handling = a.oneOnOnes = 0.5f;
                a.shotStopping = a.savingPenalties = a.flair = a.marking = a.tackling = a.creativity = 0.5f;
                a.movement = a.finishing = a.dribbling = a.longshots = a.crossing = a.control = 0.5f;
                a.longPassing = a.passing = a.corners = a.freekicks = a.penalties = a.stamina = a.workRate = 0.5f;
                return a;
            }
            a.id = src.id;
            a.foreName = src.foreName;
            a.surName = src.surName;
            a.pos = src.pos;
            // An empty or null foot becomes "r", so GetPreferredFoot always sees a known value.
            a.foot = string.IsNullOrEmpty(src.foot) ? "r" : src.foot;
            a.rating = src.rating;
            a.fitness = src.fitness;
            a.injType = src.injType;
            a.skinColour = src.skinColour;
            a.hairStyle = src.hairStyle;
            a.hairColour = src.hairColour;
            a.facialHair = src.facialHair;
            // A missing or non-positive height becomes 1.8 m; ratePlayerForRole uses height for
            // aerial ability.
            a.height = src.height > 0 ? src.height : 1.8f;
            a.weight = src.weight;

            // The 31 skills gathered in a fixed order; the assignments below read them back by the
            // same indices (0 aggression through 30 workRate), so both lists must change together.
            float[] s = {
                src.aggression, src.composure, src.concentration, src.pace, src.strength, src.aerialAbility,
                src.leadership, src.positioning, src.commandOfArea, src.distribution, src.handling, src.oneOnOnes,
                src.shotStopping, src.savingPenalties, src.flair, src.marking, src.tackling, src.creativity,
                src.movement, src.finishing, src.dribbling, src.longshots, src.crossing, src.control,
                src.longPassing, src.passing, src.corners, src.freekicks, src.penalties, src.stamina, src.workRate
            };
            // The highest skill decides the scale for all of them at once.
            float max = 0;
            for (int i = 0; i < s.Length; i++)
            {
                max = Mathf.Max(max, s[i]);
            }
            // already on 0..1 when nothing is above 1
            float f = max > 1f ? 1f / 20f : 1f;
            // With any skill above 1 the whole set is divided by 20: pace 15 gives 0.75; Clamp01
            // turns 25 into 1 and negatives into 0. A record with every skill at or below 1 is
            // kept as given.
            for (int i = 0; i < s.Length; i++)
            {
                s[i] = Mathf.Clamp01(s[i] * f);
            }
            // Reads the scaled values back in the order the array was filled.
            a.aggression = s[0]; a.composure = s[1]; a.concentration = s[2]; a.pace = s[3]; a.strength = s[4];
            a.aerialAbility = s[5]; a.leadership = s[6]; a.positioning = s[7]; a.commandOfArea = s[8];
            a.distribution = s[9]; a.handling = s[10]; a.oneOnOnes = s[11]; a.shotStopping = s[12];
            a.savingPenalties = s[13]; a.flair = s[14]; a.marking = s[15]; a.tackling = s[16]; a.creativity = s[17];
            a.movement = s[18]; a.finishing = s[19]; a.dribbling = s[20]; a.longshots = s[21]; a.crossing = s[22];
            a.control = s[23]; a.longPassing = s[24]; a.passing = s[25]; a.corners = s[26]; a.freekicks = s[27];
            a.penalties = s[28]; a.stamina = s[29]; a.workRate = s[30];
            return a;
        }

        #region State

        /// <summary>
        /// Resets the player before the match or a restart: no run, standing at the tunnel, every
        /// flag cleared; freshness, workdone, onPitch and teamPos are left as they are.
        /// </summary>
        public void initState()
        {
            currentRun = null;
            runGiven = false;
            // Without places the player starts on the touchline centre (0, -39) instead of the
            // tunnel.
            v3d tunnel = null;
            if (soccerEngine.places != null)
            {
                tunnel = soccerEngine.places.tunnel;
            }
            // The tunnel point is cloned so that moving the player never moves cPlaces' own point.
            startPosition = tunnel != null ? v3d.clone(tunnel) : new v3d(0, -PITCH_Y, 0);
            startVelocity = new v3d(0, 0, 0);
            playerMoved = false;
            runFromFormation = false;
            independent = false;
            indyType = cTeam.indyTypes.NONE;
            indyUntil = 0;
            blockerNum = 0;
            debugMarkee = 0;
            debugMarkSort = 0;
            showNameOverride = false;
            travel = null;
            isHoldingBall = false;
            isSentOff = false;
            isUpset = false;
            isClapping = false;
            // Recomputed last, once the slot in teamPos is known.
            type = calcType();
        }

        /// <summary>
        /// Snapshot of what a later loadState needs; per-state items (playerMoved, runGiven,
        /// blockerNum, the debug fields) are not kept. The oldState argument is not read.
        /// </summary>
        public cPlayerState saveState(cPlayerState oldState = null)
        {
            cPlayerState state = new cPlayerState();
            state.playerNum = playerNum;
            state.teamPos = teamPos;
            state.onPitch = onPitch;
            state.startPosition = v3d.clone(startPosition);
            state.startVelocity = v3d.clone(startVelocity);
            // The run is stored through cRun.rebase at offset 0, the call prepareNextState uses
            // with the state interval.
            state.run = currentRun == null ? null : cRun.rebase(currentRun, 0f);
            state.independent = independent;
            state.indyType = indyType;
            state.indyUntil = indyUntil;
            state.freshness = freshness;
            state.workdone = workdone;
            return state;
        }

        /// <summary>
        /// Restores a snapshot from saveState and clears the per-state items, as at the start of a
        /// state.
        /// </summary>
        public void loadState(cPlayerState state)
        {
            teamPos = state.teamPos;
            onPitch = state.onPitch;
            startPosition = v3d.clone(state.startPosition);
            startVelocity = v3d.clone(state.startVelocity);
            currentRun = state.run == null ? null : cRun.rebase(state.run, 0f);
            // A loaded run counts as carried over, so the first appendRun of the state starts a
            // new run through move.
            runGiven = false;
            independent = state.independent;
            indyType = state.indyType;
            indyUntil = state.indyUntil;
            freshness = state.freshness;
            workdone = state.workdone;
            // Lines fatigue up with the restored distance, so the next calcFreshness does not
            // charge metres from before the snapshot.
            workdoneAtFreshness = workdone;
            playerMoved = false;
            blockerNum = 0;
            debugMarkee = 0;
            // Slot-based type follows the restored teamPos.
            type = calcType();
        }

        /// <summary>
        /// Moves the player's time origin on to the next state, nextStateInterval seconds on: the
        /// start position and velocity are taken there and the run carries on from it. Moves made
        /// in the state that ends no longer count (hasRun).
        /// </summary>
        public void prepareNextState(float nextStateInterval, int teamPos)
        {
            // Position and velocity must be read before the run is rebased, because getPosition
            // and getVelocity go through currentRun and would otherwise be taken at the wrong
            // time.
            startPosition = getPosition(nextStateInterval);
            startVelocity = getVelocity(nextStateInterval);
            if (currentRun != null)
            {
                // Only rebased when there is a run; without one the player simply stands at the
                // new startPosition.
                currentRun = cRun.rebase(currentRun, nextStateInterval);
            }
            // A new state starts with no move given: appendRun will build a fresh run, and hasRun
            // reports false until something moves him.
            runGiven = false;
            playerMoved = false;
            blockerNum = 0;
            debugMarkee = 0;
            // teamPos is set before calcType, which reads it; a changed slot also changes the
            // type.
            this.teamPos = teamPos;
            type = calcType();

            cMatch match = soccerEngine.match;
            // Ends the spell when the next state starts at or after indyUntil: a slide begun at
            // match time 100 lasts to 101.2, so a 1 s interval keeps it (101 < 101.2) and a 1.5 s
            // one ends it.
            if (independent && match.time + nextStateInterval >= indyUntil)
            {
                independent = false;
                indyType = cTeam.indyTypes.NONE;
            }
            // Only the player in slot 1 who owns the ball counts as holding it; it uses the new
            // teamPos set just above.
            isHoldingBall = match.ball.player == this && teamPos == 1;
        }

        // 1 keeper, 2 back row, 4 front row, 3 the rest (by the formation grid row of the slot)
        private int calcType()
        {
            // The slot, not the player's listed position, decides: slot 1 is always type 1
            // whatever the formation says.
            if (teamPos == 1)
            {
                return 1;
            }
            // No usable formation cell gives the midfield type 3.
            int[] pos = formationCell();
            if (pos == null)
            {
                return 3;
            }
            // Grid rows 0..2 give 2, rows 8 and up give 4, rows 3..7 give 3; a slot in row 5, for
            // example, is a midfielder.
            if (pos[1] <= 2)
            {
                return 2;
            }
            if (pos[1] >= 8)
            {
                return 4;
            }
            return 3;
        }

        // the formation grid cell {column, row} of the player's slot, or null
        private int[] formationCell()
        {
            // Null is returned for no team, a slot outside 1..11, a formationID outside the table,
            // or a slot missing from that formation, and callers fall back to defaults.
            if (team == null || teamPos < 1 || teamPos > 11)
            {
                return null;
            }
            int id = team.formationID;
            if (id < 0 || id >= FormationData.g_formations.Length)
            {
                return null;
            }
            // Slot n of the formation is entry n - 1, so slot 1 (keeper) is entry 0.
            FormationPosData[] slots = FormationData.g_formations[id];
            if (slots == null || slots.Length < teamPos || slots[teamPos - 1] == null)
            {
                return null;
            }
            return slots[teamPos - 1].pos;
        }

        /// <summary>
        /// Lowers freshness by the distance run since the last call and mirrors it into the match
        /// stats as a whole percentage.
        /// </summary>
        public void calcFreshness()
        {
            // Only the metres since the previous call are charged, then the mark moves on.
            float metres = workdone - workdoneAtFreshness;
            workdoneAtFreshness = workdone;
            // Keepers are charged as if their stamina were 0.8, whatever their own value.
            float stamina = teamPos == 1 ? 0.8f : attributes.stamina;
            // about 0.3 (no stamina) to 0.15 (full stamina) lost over 10 km
            float drop = metres * (0.00003f - 0.000015f * stamina);
            // Worked example: 1000 m at stamina 0.5 costs 1000 × (0.00003 − 0.0000075) = 0.0225;
            // the result never falls below 0.3 or rises above 1.
            freshness = Mathf.Clamp(freshness - drop, 0.3f, 1f);

            // The stats write is skipped for a side without an entry, a player number beyond the
            // array or an empty slot; 0.9775 is stored as 98.
            cMatchStats stats = soccerEngine.matchStats;
            if (stats != null && stats.teams.ContainsKey(team.homeAway))
            {
                cPlayerStats[] ps = stats.teams[team.homeAway].playerStats;
                if (ps != null && playerNum < ps.Length && ps[playerNum] != null)
                {
                    ps[playerNum].fitness = Mathf.Round(freshness * 100f);
                }
            }
        }

        // adds the distance run over the next time seconds
        public void updateWorkdone(float time)
        {
            // Zero, negative or NaN time, or no run, adds nothing.
            if (!(time > 0) || currentRun == null)
            {
                return;
            }
            // The path is measured as four straight chords at 0, t/4, t/2, 3t/4 and t, which
            // slightly under-counts curved runs; a straight 5 m/s run over 2 s adds 10 m.
            int n = 4;
            v3d last = getPosition(0);
            float d = 0;
            for (int i = 1; i <= n; i++)
            {
                // Positions come from the run in the same time frame as getPosition, so it must be
                // called before prepareNextState moves the origin.
                v3d p = getPosition(time * i / n);
                d += v3d.xyDistanceTo(last, p);
                last = p;
            }
            // workdone only grows here; calcFreshness turns the growth into fatigue.
            workdone += d;
        }

        #endregion

        #region Movement

        /// <summary>
        /// t is seconds from the start of the current state; without a run the result is a copy of
        /// startPosition, so callers may change it.
        /// </summary>
        public v3d getPosition(float t = 0)
        {
            if (currentRun == null)
            {
                return v3d.clone(startPosition);
            }
            return currentRun.position(t);
        }

        /// <summary>
        /// Without a run the player is still, whatever startVelocity holds.
        /// </summary>
        public v3d getVelocity(float t = 0)
        {
            if (currentRun == null)
            {
                return new v3d(0, 0, 0);
            }
            return currentRun.velocity(t);
        }

        // top running speed, m/s
        public float maxSpeed()
        {
            // Pace gives 6.2 to 8.5 m/s, then fatigue trims up to 12%: pace 0.5 fresh gives 7.35
            // m/s, at freshness 0.3 it is 7.35 × 0.916 ≈ 6.73 m/s.
            return (6.2f + 2.3f * attributes.pace) * (0.88f + 0.12f * freshness);
        }

        // acceleration and braking, m/s2
        public float maxAccel()
        {
            // Pace 0 gives 3.2 m/s², pace 1 gives 5.2 m/s²; fatigue does not change it.
            return 3.2f + 2f * attributes.pace;
        }

        // whether the player was given a move in this state
        public bool hasRun()
        {
            // Both conditions are needed: a run carried over from the last state has playerMoved
            // false after prepareNextState.
            return playerMoved && currentRun != null;
        }

        /// <summary>
        /// Writes the field directly so that runGiven is cleared too; afterwards the player stands
        /// at startPosition.
        /// </summary>
        public void removeRun()
        {
            currentRun = null;
            runGiven = false;
            playerMoved = false;
        }

        /// <summary>
        /// Goes through the run setter, so appendRun may extend newRun in this state.
        /// </summary>
        public void setRun(cRun newRun)
        {
            run = newRun;
            playerMoved = true;
            runFromFormation = false;
        }

        // halts where he is
        public void standStill()
        {
            // The stop is planned from the state's start position and velocity with 8 passed to
            // cRun.runToStop, not from wherever the old run had got to.
            run = cRun.runToStop(getPosition(0), getVelocity(0), 8f);
            playerMoved = true;
            runFromFormation = false;
        }

        /// <summary>
        /// A new run from the state's start to dest. mode 0 puts the player there at once; the
        /// other modes run at speed (times handcuff, capped at the player's top speed) and, with a
        /// minTime, take at least that long. Returns when the run ends.
        /// </summary>
        public float move(v3d dest, int mode, float speed, float minTime = 0, float decelerate = 0, float handcuff = 1)
        {
            // Height is dropped: runs are on the ground.
            v3d target = new v3d(dest.vx, dest.vy, 0);
            playerMoved = true;
            runFromFormation = false;
            // Mode 0 places the player at the target at once: the state's start becomes the
            // target, so the jump also shows in getPosition(0).
            if (mode == 0)
            {
                startPosition = v3d.clone(target);
                startVelocity = new v3d(0, 0, 0);
                // A standing run of minTime (never negative), so its stop time is the minTime.
                run = new cRun(target, new v3d(0, 0, 0), Mathf.Max(0f, minTime));
                return run.stop;
            }
            float s = speed;
            // Only a handcuff strictly between 0 and 1 slows him: 7 m/s with 0.5 gives 3.5 m/s; 0,
            // negative values and 1 or more leave the speed as it is.
            if (handcuff > 0 && handcuff < 1)
            {
                s *= handcuff;
            }
            // Every non-zero mode starts a fresh run from the state start, so anything set earlier
            // in the state is dropped; appendRun is the way to chain.
            run = new cRun(startPosition, startVelocity, 0f);
            // cMovement.append extends the run just set towards the target at speed s and the
            // player's acceleration.
            cMovement.append(this, target, s, maxAccel());
            if (decelerate > 0)
            {
                // Passed to cRun.stopAtEnd only when positive.
                cRun.stopAtEnd(currentRun, decelerate);
            }
            // A run that would finish before minTime is stretched: ending at 1.5 s with minTime 3
            // it is scaled by 2; meetBall relies on this to arrive no sooner than the ball.
            if (minTime > 0 && currentRun.stop < minTime)
            {
                if (currentRun.stop > 0.0001f)
                {
                    cRun.scale(currentRun, minTime / currentRun.stop);
                }
                else
                {
                    // A run of almost no length cannot be scaled, so cRun.chopEnd is used with
                    // minTime instead.
                    cRun.chopEnd(currentRun, minTime);
                }
            }
            return currentRun.stop;
        }

        // a run to dest after the one set in this state (or a new one), returns when it ends
        public float appendRun(v3d dest, int mode, float speed)
        {
            // A new run is made when none was set in this state, there is no run, or mode 0 is
            // asked for; otherwise the move is added on the end of the current one.
            if (!runGiven || currentRun == null || mode == 0)
            {
                return move(dest, mode, speed);
            }
            // Only the extension path marks playerMoved here; move does it for the other path.
            // Handcuff, decelerate and minTime are not applied when extending.
            playerMoved = true;
            cMovement.append(this, new v3d(dest.vx, dest.vy, 0), speed, maxAccel());
            return currentRun.stop;
        }

        /// <summary>
        /// Starts an independent spell measured from the current match time, so prepareNextState
        /// can end it.
        /// </summary>
        public void setIndependent(cTeam.indyTypes indyType)
        {
            independent = true;
            this.indyType = indyType;
            // A slide lasts 1.2 s, any other kind 0.8 s.
            float dur = indyType == cTeam.indyTypes.SLIDING ? 1.2f : 0.8f;
            indyUntil = soccerEngine.match.time + dur;
        }

        // walks off to the named place ("tunnel" or "subEntrance"), returns the time it takes
        public float leavePitch(string place)
        {
            // Any place other than "subEntrance" sends him to the tunnel.
            v3d dest = soccerEngine.places.tunnel;
            if (place == "subEntrance")
            {
                // The substitutes' entrance is picked by the team's dirIndex, the two ends of
                // cPlaces.subEntrance.
                dest = soccerEngine.places.subEntrance[team.dirIndex];
            }
            // Flagged only when he leaves during the sending-off state; a substitution leaves the
            // flag as it was.
            if (soccerEngine.match.engineState == CONST.SENDING_OFF_303)
            {
                isSentOff = true;
            }
            // Clears runGiven so the walk replaces any run given earlier in the state.
            removeRun();
            // Planned from the state's start at the team's jog speed; onPitch turns false straight
            // away while the run still plays out.
            float t = move(dest, CONST.RUNNING, team.mov.jogSpeed);
            onPitch = false;
            return t;
        }

        /// <summary>
        /// Keeps v (team frame, own goal at x = -52) inside the own penalty area, margin metres in
        /// from its front and side edges. Changes v and returns it.
        /// </summary>
        public v3d clampToPenaltyArea(v3d v, float margin)
        {
            // Example with a 16.5 m deep and 40 m wide area and margin 1: x is held in
            // −51.5..−36.5 and y in −19..19.
            cMatchSetup.cDimensions dims = soccerEngine.matchSetup.dimensions;
            float maxX = -PITCH_X + dims.penaltyarea.x - margin;
            float minX = -PITCH_X + 0.5f;
            // A margin too large for the area squeezes the x range to the single value −51.5
            // instead of an inverted range.
            if (maxX < minX)
            {
                maxX = minX;
            }
            // A margin wider than half the area keeps y at 0.
            float halfY = Mathf.Max(0f, dims.penaltyarea.y * 0.5f - margin);
            v.vx = Mathf.Clamp(v.vx, minX, maxX);
            v.vy = Mathf.Clamp(v.vy, -halfY, halfY);
            return v;
        }

        #endregion

        #region Reaching the ball

        // time to get within reach of target from pos moving at vel, top speed vmax
        private float timeToReach(v3d pos, v3d vel, v3d target, float vmax, float reach)
        {
            // Estimates arrival from the state start: the distance still to go after reach, an
            // accelerate-then-cruise profile starting at the speed already going that way, and a
            // turning penalty.
            float dx = target.vx - pos.vx;
            float dy = target.vy - pos.vy;
            float dist = Mathf.Sqrt(dx * dx + dy * dy);
            // Already within reach gives 0 s, with no reaction time; callers add that.
            float d = dist - reach;
            if (d <= 0)
            {
                return 0;
            }
            // Keeps very slow or zero speeds from giving endless or divided-by-zero times.
            if (vmax < 0.5f)
            {
                vmax = 0.5f;
            }
            float a = maxAccel();
            float u = 0;
            float turn = 0;
            float sp = Mathf.Sqrt(vel.vx * vel.vx + vel.vy * vel.vy);
            if (sp > 0.01f && dist > 0.001f)
            {
                // cos is the alignment of the current run with the direction to the target: 1
                // straight at it, -1 straight away.
                float cos = (vel.vx * dx + vel.vy * dy) / (sp * dist);
                u = Mathf.Max(0f, sp * cos);
                turn = 0.3f * (1f - cos) * Mathf.Min(1f, sp / vmax);
            }
            // A player already faster than vmax is treated as at vmax so the acceleration time
            // stays non-negative.
            if (u > vmax)
            {
                u = vmax;
            }
            // ta is the time to reach vmax from u, da the distance covered meanwhile.
            float ta = (vmax - u) / a;
            float da = (u + vmax) * 0.5f * ta;
            float t;
            if (d <= da)
            {
                // Target reached while still speeding up: the positive root of d = u t + a t²/2.
                t = (-u + Mathf.Sqrt(u * u + 2 * a * d)) / a;
            }
            else
            {
                // Worked example: u 0, vmax 8, a 4, d 10: ta 2 s, da 8 m, so t = 2 + 2/8 = 2.25 s.
                t = ta + (d - da) / vmax;
            }
            // The turn costs up to 0.6 s: running at top speed straight away gives 0.3 × 2 × 1.
            return t + turn;
        }

        // how long it takes the player to get to vPoint at full speed
        public float getInterceptPointTime(v3d vPoint)
        {
            // Uses a 0.5 m reach and top speed from the state start; no reaction time is added.
            return timeToReach(getPosition(0), getVelocity(0), vPoint, maxSpeed(), 0.5f);
        }

        private bool inOwnPenaltyArea(v3d p)
        {
            cMatchSetup.cDimensions dims = soccerEngine.matchSetup.dimensions;
            // Mirrors the point so the own goal line lies at x = +52 whatever the side's
            // direction: for a side attacking +x a point at x = −45 gives 45.
            float x = -p.vx * team.goalDirection;
            // 0.5 m of slack on the sides and the front edge, and up to 1 m behind the goal line,
            // so balls on the lines still count.
            return Mathf.Abs(p.vy) < dims.penaltyarea.y * 0.5f + 0.5f && x > PITCH_X - dims.penaltyarea.x - 0.5f && x < PITCH_X + 1f;
        }

        // a keeper's reach grows as he dives, the longer the ball takes
        private float keeperReach(float ballTime)
        {
            // 1 m for balls arriving within 0.1 s, growing 5 m per second to 2.8 m from about 0.46
            // s; a ball 0.3 s away gives 2 m.
            return 1f + Mathf.Clamp((ballTime - 0.1f) * 5f, 0f, 1.8f);
        }

        /// <summary>
        /// The first entry of idxList (up to first) whose ball point (points[idx], reached at
        /// idx * timeStep) the player can get to in time at speed, as a float index into idxList.
        /// When he can't reach any it is negative: the best time margin he missed by.
        /// </summary>
        public float interceptPointList(List<int> idxList, v3d[] points, int first, float timeStep, float tolerance, float speed)
        {
            // -10000 is the "nothing to test" answer; first is the last entry of idxList examined,
            // capped at the list end.
            float best = -10000f;
            if (idxList == null || points == null || idxList.Count == 0)
            {
                return best;
            }
            // With first beyond the list the whole list is searched.
            int last = Math.Min(first, idxList.Count - 1);
            v3d pos = getPosition(0);
            v3d vel = getVelocity(0);
            // A speed of 0 or less means his own top speed.
            float vmax = speed > 0 ? speed : maxSpeed();
            bool keeper = teamPos == 1;
            for (int k = 0; k <= last; k++)
            {
                int i = idxList[k];
                if (i < 0 || i >= points.Length || points[i] == null)
                {
                    continue;
                }
                v3d p = points[i];
                float tb = i * timeStep;
                // Hands count only for the slot-1 player with the ball point inside his own area.
                bool hands = keeper && inOwnPenaltyArea(p);
                float maxH = hands ? 2.8f : 2.5f;
                if (p.vz > maxH)
                {
                    continue;
                }
                // Hands reach by keeperReach; a ball above 1.2 m is reached 0.6 m away, lower ones
                // 0.9 m away.
                float reach = hands ? keeperReach(tb) : (p.vz > 1.2f ? 0.6f : 0.9f);
                // Arrival time includes the reaction delay, 0.25 s for a keeper's hands and 0.2 s
                // otherwise.
                float tr = timeToReach(pos, vel, p, vmax, reach) + (hands ? KEEPER_REACTION : REACTION);
                // margin is how early he is: ball at sample 30 is at 1.0 s; a 0.7 s run plus 0.2 s
                // reaction leaves 0.1 s, so entry k is returned.
                float margin = tb + tolerance - tr;
                if (margin >= 0)
                {
                    return k;
                }
                if (margin > best)
                {
                    best = margin;
                }
            }
            // Nudged below zero so a near miss of exactly 0 never reads as a hit at entry 0; with
            // every point skipped the result stays -10000.
            return Mathf.Min(best, -0.0001f);
        }

        /// <summary>
        /// A sliding player meets the ball where his slide crosses a low ball path; the result is
        /// the ball knocked loose there, or null.
        /// </summary>
        public cPlayResult sliderInterceptPointList(List<int> idxList, v3d[] points, int first, float timeStep, float tolerance)
        {
            // Only a player in a sliding spell can meet the ball this way; others get null at
            // once.
            if (!independent || indyType != cTeam.indyTypes.SLIDING || idxList == null || points == null)
            {
                return null;
            }
            int last = Math.Min(first, idxList.Count - 1);
            for (int k = 0; k <= last; k++)
            {
                int i = idxList[k];
                if (i < 0 || i >= points.Length || points[i] == null)
                {
                    continue;
                }
                v3d p = points[i];
                // The slide only takes balls at or below 0.6 m.
                if (p.vz > 0.6f)
                {
                    continue;
                }
                float tb = i * timeStep;
                // His own run is sampled at the ball's time, because the slide is already
                // committed; the ball must pass within 1.2 m plus tolerance.
                if (v3d.xyDistanceTo(getPosition(tb), p) < 1.2f + tolerance)
                {
                    // Marked as a deflection, so when he is next on the ball orchestrate knocks it
                    // loose through deflectBall.
                    cPlayResult res = possessionResult(this, tb, 0);
                    res.engineStateInfo["deflect"] = true;
                    return res;
                }
            }
            return null;
        }

        /// <summary>
        /// Samples kick every step seconds while it stays on the pitch (up to 4 s) and finds the
        /// first point the player reaches; with truncate the index list ends at that point.
        /// </summary>
        public cInterceptPointGenSingleResult interceptPointGenSingle(p3d kick, float step, float tolerance, bool truncate)
        {
            // With a 1/30 s step this samples int(4 / 0.0333333) + 1 = 121 points.
            int n = (int)(4f / step) + 1;
            v3d[] points = new v3d[n];
            List<int> idx = new List<int>();
            for (int i = 0; i < n; i++)
            {
                v3d p = kick.position(i * step);
                points[i] = p;
                // The first point off the pitch is stored but not indexed, and the remaining
                // entries stay null.
                if (Mathf.Abs(p.vx) > PITCH_X || Mathf.Abs(p.vy) > PITCH_Y)
                {
                    break;
                }
                idx.Add(i);
            }
            // Every indexed point is tested, at his top speed.
            float r = interceptPointList(idx, points, idx.Count - 1, step, tolerance, maxSpeed());
            bool hit = r >= 0;
            List<int> list = idx;
            if (hit && truncate)
            {
                // r is a whole entry index on a hit, so truncation keeps entries 0..r;
                // findBestPass then checks opponents only up to his reach point.
                list = idx.GetRange(0, (int)r + 1);
            }
            return new cInterceptPointGenSingleResult(hit, points, list);
        }

        // roughly when a ball kicked from "from" at a speed in [minSpeed, maxSpeed] reaches him
        public float receiveBallTime(v3d from, float minSpeed, float maxSpeed)
        {
            // Assumes the ball averages 80% of the mid speed; below 1 m/s a 10 m/s average is used
            // instead.
            float avg = (minSpeed + maxSpeed) * 0.5f * 0.8f;
            if (avg < 1f)
            {
                avg = 10f;
            }
            float t = v3d.xyDistanceTo(from, getPosition(0)) / avg;
            // A second pass measures to where he will be at the first estimate: 24 m at 12 m/s
            // gives 2 s, and if he is 30 m away by then the answer is 2.5 s.
            t = v3d.xyDistanceTo(from, getPosition(t)) / avg;
            return t;
        }

        #endregion

        #region Kicks

        // horizontal distance a ball launched at horizontal speed vh covers in t (linear drag)
        private static float flightDist(float vh, float t)
        {
            // With linear drag the ball never gets further than vh / k however long it flies.
            float k = p3d.AIR_DRAG;
            return vh * (1f - Mathf.Exp(-k * t)) / k;
        }

        // height above launch after horizontal distance d (NaN when never reached)
        private static float flightHeightAt(float vh, float vz, float d, float g)
        {
            float k = p3d.AIR_DRAG;
            // vt is the terminal fall speed under drag k.
            float vt = g / k;
            // q is what remains of the drag factor; at or below 0.0001 the distance lies beyond
            // what this launch can ever cover.
            float q = 1f - k * d / vh;
            if (vh <= 0 || q <= 0.0001f)
            {
                return float.NaN;
            }
            // The time at which horizontal distance d is reached, from x = vh (1 − e^(−kt)) / k.
            float t = -Mathf.Log(q) / k;
            // Height under linear drag, z = (vz + vt)(1 − e^(−kt)) / k − vt t, with the bracket
            // replaced by d / vh.
            return (vz + vt) * d / vh - vt * t;
        }

        // launch speed at angle that lands (or passes dz above launch) at distance d
        private static float loftSpeed(float d, float dz, float angle, float g)
        {
            // Bisects the launch speed that puts the ball at height dz (relative to the launch) at
            // distance d.
            float c = Mathf.Cos(angle);
            float s = Mathf.Sin(angle);
            // The lowest speed that can cover d at all: its horizontal part must exceed k d; the
            // 0.05 floor on the cosine keeps near-vertical angles finite.
            float lo = p3d.AIR_DRAG * d / Mathf.Max(c, 0.05f) + 0.05f;
            float hi = 80f;
            float hHi = flightHeightAt(hi * c, hi * s, d, g);
            // If even 80 m/s cannot reach dz at d, 80 is used.
            if (float.IsNaN(hHi) || hHi < dz)
            {
                return hi;
            }
            // Height at d rises with speed for a fixed angle, so 40 halvings narrow it to a tiny
            // interval.
            for (int i = 0; i < 40; i++)
            {
                float m = (lo + hi) * 0.5f;
                float h = flightHeightAt(m * c, m * s, d, g);
                if (float.IsNaN(h) || h < dz)
                {
                    lo = m;
                }
                else
                {
                    hi = m;
                }
            }
            // hi is the side that reaches at least dz, so the ball is never short.
            return hi;
        }

        // rolling distance until the ball has slowed from s0 to va
        private static float rollDistTo(float s0, float va)
        {
            // Distance rolled while slowing from s0 to va under a deceleration of ROLL_DECEL plus
            // ROLL_DRAG times speed.
            float r = p3d.ROLL_DRAG;
            float c = p3d.ROLL_DECEL / r;
            // The integral of v dv / (r v + D) from va to s0, with c = D / r.
            return (s0 - va) / r - c * Mathf.Log((s0 + c) / (va + c)) / r;
        }

        // launch velocity of a kick at angle from "from" that comes down at "to"
        private v3d loftVelocity(v3d from, v3d to, float angle, cRange range, float g)
        {
            // Lofted launch towards "to": horizontal direction of travel, speed found by
            // loftSpeed, split by the angle.
            v3d dir = new v3d(to.vx - from.vx, to.vy - from.vy, 0);
            float d = v3d.length(dir);
            v3d.normalize(dir, false);
            // Distance is at least 0.5 m so the search has something to reach; dz comes from the
            // target's height against the launch point.
            float speed = loftSpeed(Mathf.Max(d, 0.5f), to.vz - from.vz, angle, g);
            if (range != null)
            {
                // With a range given the speed is kept in it; a max below min is raised to min, so
                // the range never inverts.
                speed = Mathf.Clamp(speed, range.min, Mathf.Max(range.min, range.max));
            }
            // The horizontal part gets cos(angle) of the speed, the rise sin(angle).
            return new v3d(dir.vx * speed * Mathf.Cos(angle), dir.vy * speed * Mathf.Cos(angle), speed * Mathf.Sin(angle));
        }

        // a ground pass that still rolls at a few m/s when it gets to "to"
        private v3d groundVelocity(v3d from, v3d to, cRange range)
        {
            v3d dir = new v3d(to.vx - from.vx, to.vy - from.vy, 0);
            float d = v3d.length(dir);
            v3d.normalize(dir, false);
            // The ball should still roll at 3 + 0.12 d, kept in 3..7 m/s, when it arrives: 20 m
            // gives 5.4 m/s, 40 m or more gives 7 m/s.
            float va = Mathf.Clamp(3f + 0.12f * d, 3f, 7f);
            float lo = va;
            float hi = 60f;
            // Bisects the start speed between va and 60 m/s whose rolling distance down to va
            // equals d; a pass too long for 60 m/s keeps 60.
            for (int i = 0; i < 40; i++)
            {
                float m = (lo + hi) * 0.5f;
                if (rollDistTo(m, va) < d)
                {
                    lo = m;
                }
                else
                {
                    hi = m;
                }
            }
            // hi is the side that rolls at least d.
            float speed = hi;
            if (range != null)
            {
                speed = Mathf.Clamp(speed, range.min, Mathf.Max(range.min, range.max));
            }
            return new v3d(dir.vx * speed, dir.vy * speed, 0);
        }

        // launch velocity at speed that passes through "to" (low trajectory)
        private v3d aimVelocity(v3d from, v3d to, float speed)
        {
            v3d dir = new v3d(to.vx - from.vx, to.vy - from.vy, 0);
            float d = v3d.length(dir);
            v3d.normalize(dir, false);
            float dz = to.vz - from.vz;
            // Bisects the launch angle between −0.6 and 0.7 rad at a fixed speed, so the ball
            // passes the target's height at its distance.
            float lo = -0.6f;
            float hi = 0.7f;
            float hHi = flightHeightAt(speed * Mathf.Cos(hi), speed * Mathf.Sin(hi), d, 9.81f);
            // If even 0.7 rad leaves it short or too low, the steepest angle is used.
            if (float.IsNaN(hHi) || hHi < dz)
            {
                lo = hi;
            }
            else
            {
                for (int i = 0; i < 40; i++)
                {
                    float m = (lo + hi) * 0.5f;
                    float h = flightHeightAt(speed * Mathf.Cos(m), speed * Mathf.Sin(m), d, 9.81f);
                    if (float.IsNaN(h) || h < dz)
                    {
                        lo = m;
                    }
                    else
                    {
                        hi = m;
                    }
                }
            }
            // lo is the side that stays at or just under the target height.
            float a = lo;
            return new v3d(dir.vx * speed * Mathf.Cos(a), dir.vy * speed * Mathf.Cos(a), speed * Mathf.Sin(a));
        }

        /// <summary>
        /// A kick of the ball (from where it is now) to target: along the ground when grounded or
        /// the angle is 0, else lifted at angle (radians) to come down at target; speed kept in
        /// speedRange. errorH/errorV scatter the direction (radians) and speed (fraction).
        /// </summary>
        public p3d calcKick(v3d target, cRange speedRange, float angle, v3d curl = null, float errorH = 0, float errorV = 0, bool grounded = false)
        {
            // Builds the kick only: the ball is not moved, so findBestPass can use it to test a
            // pass.
            v3d from = soccerEngine.match.ball.getPosition(0);
            // A ball reported below ground is kicked from ground level.
            if (from.vz < 0)
            {
                from.vz = 0;
            }
            v3d to = new v3d(target.vx, target.vy, 0);
            v3d vel;
            // Angles up to 0.001 rad count as ground passes; the target is always on the ground.
            if (grounded || angle <= 0.001f)
            {
                vel = groundVelocity(from, to, speedRange);
            }
            else
            {
                vel = loftVelocity(from, to, angle, speedRange, 9.81f);
            }
            // Scatter is applied after the speed range, so a scattered kick may leave it.
            scatter(vel, errorH, errorV);
            return new p3d(from, vel);
        }

        public p3d calcKickFromAngle(float angle, v3d from, v3d to, float g, v3d curl)
        {
            // A zero, negative or NaN gravity falls back to 9.81.
            if (!(g > 0))
            {
                g = 9.81f;
            }
            v3d start = v3d.clone(from);
            if (start.vz < 0)
            {
                start.vz = 0;
            }
            // The angle is at least 0.05 rad, and the speed is not kept in any range.
            v3d vel = loftVelocity(start, new v3d(to.vx, to.vy, 0), Mathf.Max(angle, 0.05f), null, g);
            return new p3d(start, vel);
        }

        private void scatter(v3d vel, float errorH, float errorV)
        {
            // Turns the horizontal direction by errorH × (2u − 1) radians, with u from
            // rand.Float().
            if (errorH > 0)
            {
                v3d.rotateXY(vel, errorH * (soccerEngine.rand.Float() * 2f - 1f), false);
            }
            if (errorV > 0)
            {
                // Scales the whole velocity by 1 + errorV × (2u − 1): errorV 0.1 gives a factor
                // between 0.9 and 1.1 when u is in 0..1.
                v3d.scale(vel, 1f + errorV * (soccerEngine.rand.Float() * 2f - 1f), false);
            }
        }

        // a random offset of up to radius metres on the ground
        private v3d randomOffset(float radius)
        {
            if (!(radius > 0))
            {
                return new v3d(0, 0, 0);
            }
            // The square root spreads points evenly over the disc's area rather than bunching them
            // at its centre.
            float r = radius * Mathf.Sqrt(soccerEngine.rand.Float());
            float a = soccerEngine.rand.Float() * Mathf.PI * 2f;
            return new v3d(r * Mathf.Cos(a), r * Mathf.Sin(a), 0);
        }

        /// <summary>
        /// Kicks the ball to target (scattered by up to error metres), through the air at angle
        /// (radians; negative: chosen by distance; 0 along the ground) or thrown (isThrow), and
        /// follows it to whoever gets it or where it goes out. ignore: players who can't take it.
        /// </summary>
        public cPlayResult longKick(v3d target, float angle, float error, string type, List<cPlayer> ignore, v3d curl,
            bool isThrow = false, float maxDist = 1000f, bool noOffside = false)
        {
            cMatch match = soccerEngine.match;
            cBall ball = match.ball;
            v3d from = ball.getPosition(0);
            v3d to = new v3d(target.vx, target.vy, 0);
            // The target is scattered by up to error metres before any limits are applied.
            v3d.add(to, randomOffset(error), false);
            v3d diff = v3d.sub(to, from, true);
            diff.vz = 0;
            float dist = v3d.length(diff);
            // A target further than maxDist is pulled in along the same line.
            if (dist > maxDist && dist > 0)
            {
                v3d.scale(diff, maxDist / dist, false);
                to = v3d.add(from, diff, true);
                to.vz = 0;
                dist = maxDist;
            }
            // The target is pulled onto the pitch with a 1 m margin by clampToPitch.
            to = match.clampToPitch(to, 1f);

            cMatchSetup.cKick kick = soccerEngine.matchSetup.kick;
            v3d vel;
            if (isThrow)
            {
                // A throw is released at 2 m height at an angle of at most 0.6 rad (0.45 when not
                // given), at 6 to 18 m/s.
                from = new v3d(from.vx, from.vy, 2f);
                float a = angle > 0 ? Mathf.Min(angle, 0.6f) : 0.45f;
                vel = loftVelocity(from, to, a, new cRange(6f, 18f), 9.81f);
            }
            else
            {
                if (angle < 0)
                {
                    // With a negative angle: under 20 m along the ground, else 15 + 0.35 d degrees
                    // kept in 20..40, so 30 m gives 25.5° and 80 m gives 40°.
                    angle = dist < 20f ? 0f : Mathf.Deg2Rad * Mathf.Clamp(15f + dist * 0.35f, 20f, 40f);
                }
                if (angle <= 0.001f)
                {
                    vel = groundVelocity(from, to, kick.place);
                }
                else
                {
                    // Lofted kicks may use the faster of the drive and place ranges, starting at
                    // the place minimum.
                    float top = Mathf.Max(kick.drive.max, kick.place.max);
                    vel = loftVelocity(from, to, angle, new cRange(kick.place.min, top), 9.81f);
                }
            }
            // Guards ground-level kicks from a ball reported slightly below 0.
            if (from.vz < 0)
            {
                from.vz = 0;
            }
            p3d ballKick = new p3d(from, vel);

            cKickPlan plan = new cKickPlan();
            plan.kick = ballKick;
            plan.kicker = this;
            // A curl marks the kick as a cross; it has no other effect on the flight here.
            plan.action = curl != null ? cMatchAction.CROSS : cMatchAction.PASS;
            plan.ignore = ignore;
            // A throw can't score: outOfPlay gives a goal kick or corner instead.
            plan.canScore = !isThrow;
            plan.noOffside = noOffside;
            // A backpass is a kick ending more than 5 m nearer the own goal; resolveKick passes it
            // on only when a team-mate gets the ball.
            plan.backpass = v3d.sub(to, from, true).vx * team.goalDirection < -5f;
            return resolveKick(plan);
        }

        /// <summary>
        /// A cross target in the opposition box: the best header of the ball among the team's
        /// players there (where he will be), else the penalty spot area, moved by up to spread
        /// metres. Returns {"passPos" v3d, "angle" float radians}.
        /// </summary>
        public Dictionary<string, object> crossBall(float spread)
        {
            int dir = team.goalDirection;
            cMatchSetup.cDimensions dims = soccerEngine.matchSetup.dimensions;
            v3d ballPos = soccerEngine.match.ball.getPosition(0);
            cPlayer best = null;
            float bestScore = -1000f;
            // Only players holding a slot are considered.
            foreach (KeyValuePair<int, cPlayer> kv in team.teamPos)
            {
                cPlayer p = kv.Value;
                if (p == this || p.teamPos == 1)
                {
                    continue;
                }
                // Candidates are judged where they will be in 1.2 s; the area's front is widened
                // by 2 m.
                v3d pp = p.getPosition(1.2f);
                float x = pp.vx * dir;
                if (x < PITCH_X - dims.penaltyarea.x - 2f || Mathf.Abs(pp.vy) > dims.penaltyarea.y * 0.5f)
                {
                    continue;
                }
                // Aerial rating less 0.02 per metre off centre: aerial 0.7 at y = 5 scores 0.6.
                float score = p.ratePlayerForRole("aerial") - 0.02f * Mathf.Abs(pp.vy);
                if (score > bestScore)
                {
                    bestScore = score;
                    best = p;
                }
            }
            v3d passPos;
            // The pass goes to where the best header will be, not where he is now.
            if (best != null)
            {
                passPos = best.getPosition(1.2f);
            }
            else
            {
                passPos = new v3d(dir * (PITCH_X - soccerEngine.matchSetup.dimensions.penaltyspot), 0, 0);
                // With nobody in the box it goes near the penalty spot, up to 4 m to either side.
                passPos.vy = (soccerEngine.rand.Float() - 0.5f) * 8f;
            }
            // The spread radius is itself random, so the error is anywhere between none and spread
            // metres.
            v3d.add(passPos, randomOffset(spread * soccerEngine.rand.Float()), false);
            passPos.vz = 0;
            // The target stays at least 3 m off the goal line.
            float maxX = PITCH_X - 3f;
            if (passPos.vx * dir > maxX)
            {
                passPos.vx = maxX * dir;
            }
            float dist = v3d.xyDistanceTo(ballPos, passPos);
            // 18 + 0.3 d degrees kept in 20..32: a 30 m cross is lifted at 27°.
            float angle = Mathf.Deg2Rad * Mathf.Clamp(18f + dist * 0.3f, 20f, 32f);
            return new Dictionary<string, object>
            {
                { "passPos", passPos },
                { "angle", angle }
            };
        }

        // the spin of a cross to target: about the vertical, bending it towards goal by the foot
        public v3d getCrossCurl(v3d target)
        {
            v3d from = soccerEngine.match.ball.getPosition(0);
            v3d d = v3d.sub(target, from, true);
            d.vz = 0;
            // Left-footers spin one way, everyone else the other.
            float side = preferredFoot == Foot.LEFT ? -1f : 1f;
            if (preferredFoot == Foot.BOTH)
            {
                // A two-footed player picks the side by which half of the pitch the ball is on, in
                // the attacking frame.
                side = from.vy * team.goalDirection > 0 ? 1f : -1f;
            }
            // Longer crosses get more spin: d / 20 kept in 0.3..1.5, so 30 m gives 1.5.
            float amount = Mathf.Clamp(v3d.length(d) / 20f, 0.3f, 1.5f);
            return new v3d(0, 0, side * amount);
        }

        /// <summary>
        /// The best team-mate to throw to and where: open players 5 to 25 m away, forward ones
        /// preferred; null when nobody is free.
        /// </summary>
        public cPlayerPos getBestThrowScore()
        {
            // after 7 s of waiting the thrower takes the nearest man (processThrowIn's fallback)
            Dictionary<string, object> esi = soccerEngine.match.engineStateInfo;
            // Returning null here makes the caller fall back as the comment above says.
            if (esi != null && esi.ContainsKey("waitTime") && (float)esi["waitTime"] >= 7f)
            {
                return null;
            }
            cTeam opp = team.getOtherTeam();
            v3d from = soccerEngine.match.ball.getPosition(0);
            cPlayerPos best = null;
            float bestScore = 0;
            foreach (KeyValuePair<int, cPlayer> kv in team.teamPos)
            {
                cPlayer p = kv.Value;
                if (p == this || p.teamPos == 1)
                {
                    continue;
                }
                // Team-mates are judged where they will be in 0.8 s and must stay 1 m inside the
                // lines.
                v3d pos = p.getPosition(0.8f);
                if (!soccerEngine.isOnPitch(pos, 1f))
                {
                    continue;
                }
                float d = v3d.xyDistanceTo(from, pos);
                // Only throws of 5 to 25 m are considered.
                if (d < 5f || d > 25f)
                {
                    continue;
                }
                // Anyone with an opponent within 2.5 m at 0.8 s is skipped.
                float open = nearestDistance(opp, pos, 0.8f);
                if (open < 2.5f)
                {
                    continue;
                }
                float gain = (pos.vx - from.vx) * team.goalDirection;
                // Example: 6 m free, 10 m forward, 15 m away scores 6 + 2 − 0.75 = 7.25; the
                // search starts at 0, so only positive scores are ever chosen.
                float score = Mathf.Min(open, 8f) + 0.2f * Mathf.Clamp(gain, -10f, 15f) - 0.05f * d;
                if (score > bestScore)
                {
                    bestScore = score;
                    best = new cPlayerPos(p, pos);
                }
            }
            return best;
        }

        // the number of the side's keeper (slot 1), 0 when it has none
        private static int keeperNum(cTeam t)
        {
            // 0 means the side has no keeper slot; callers pass it as a number to exclude.
            return t.teamPos.ContainsKey(1) ? t.teamPos[1].playerNum : 0;
        }

        private static float nearestDistance(cTeam t, v3d pos, float time)
        {
            // 1000 m when the side has no slotted players; positions are taken time seconds on.
            float best = 1000f;
            foreach (KeyValuePair<int, cPlayer> kv in t.teamPos)
            {
                best = Mathf.Min(best, v3d.xyDistanceTo(kv.Value.getPosition(time), pos));
            }
            return best;
        }

        #endregion

        #region Following the ball

        // what a kick is and who may play it
        // A ball knocked away (no pass, no shot): it may go in, and nobody is offside from it.
        cPlayResult resolveLooseKick(v3d from, v3d vel)
        {
            // The kicker is ignored so he can't collect his own knock; action NONE and no offside;
            // canScore keeps its default true, so it may go in.
            cKickPlan plan = new cKickPlan();
            plan.kick = new p3d(from, vel);
            plan.kicker = this;
            plan.action = CONST.NONE;
            // A new list, so the caller's lists are not touched.
            plan.ignore = new List<cPlayer> { this };
            plan.noOffside = true;
            return resolveKick(plan);
        }

        /// <summary>
        /// Everything resolveKick needs about a kick; the defaults (canScore true, no shot, no
        /// wall) fit a normal pass.
        /// </summary>
        private class cKickPlan
        {
            public p3d kick;
            public cPlayer kicker;
            public int action;
            public List<cPlayer> ignore;
            // opponents forming a wall: they only block
            public List<int> wall;
            public bool canScore = true;
            public bool isShot;
            public bool noOffside;
            public bool backpass;
            /// <summary>
            /// A PENALTY here switches saveChance to its penalty formula.
            /// </summary>
            public int special;
            /// <summary>
            /// Copied into save and goal results so the engine knows they belong to a shoot-out.
            /// </summary>
            public bool shootout;
        }

        private cPlayResult newResult(float t, int engineState, string teamInPlay, int playerOnBall, int action, Dictionary<string, object> info)
        {
            cPlayResult res = new cPlayResult();
            // Results happen at least 0.1 s on, so the engine never gets a zero-length state.
            res.t = Mathf.Max(0.1f, t);
            res.engineState = engineState;
            res.teamInPlay = teamInPlay;
            res.playerOnBall = playerOnBall;
            res.action = action;
            res.engineStateInfo = info;
            // An absolute "t" is added unless the caller set one; the info dictionary is changed
            // in place.
            if (!info.ContainsKey("t"))
            {
                info["t"] = soccerEngine.match.time + res.t;
            }
            return res;
        }

        // player has the ball t seconds on
        private cPlayResult possessionResult(cPlayer player, float t, int action)
        {
            // A new info dictionary each time, so callers may add "deflect" safely.
            return newResult(t, kEngineState.POSSESSION, player.team.homeAway, player.playerNum, action,
                new Dictionary<string, object> { { "type", "play" } });
        }

        // send player to the ball point, there at time t
        private static void meetBall(cPlayer player, v3d point, float t)
        {
            player.removeRun();
            // Stretched to at least t, so the player arrives no sooner than the ball; he may still
            // get there later if he is slow.
            player.move(point, 2, player.maxSpeed(), t, 0, 1);
        }

        private static List<int> numbersOf(List<cPlayer> list, cTeam t)
        {
            List<int> nums = new List<int>();
            if (list != null)
            {
                foreach (cPlayer p in list)
                {
                    // Only players of the given side count, so one mixed ignore list serves both
                    // teams.
                    if (p != null && p.team == t)
                    {
                        nums.Add(p.playerNum);
                    }
                }
            }
            return nums;
        }

        /// <summary>
        /// Puts the kick on the ball and follows it: the first player to get to it (a keeper may
        /// save or be beaten, an opponent may block), else the line it crosses (goal, throw-in,
        /// corner, goal kick), else whoever gets to it where it stops.
        /// </summary>
        private cPlayResult resolveKick(cKickPlan plan)
        {
            // Shared end of every kick: it puts the kick on the ball, samples its path, lets each
            // side try to get to it (up to four rounds) and otherwise ends in outOfPlay or
            // looseBall.
            cMatch match = soccerEngine.match;
            cBall ball = match.ball;
            cPlayer kicker = plan.kicker;
            cTeam own = kicker.team;
            cTeam opp = own.getOtherTeam();
            // The kicker lets go before the ball is kicked.
            kicker.isHoldingBall = false;

            // The ball must be free before it is kicked, or it would still follow its owner.
            ball.player = null;
            ball.kick(plan.kick, true, true);

            // Samples every 1/30 s; idx lists the samples on the pitch in order, and exit is the
            // sample where the ball leaves.
            float step = TIME_STEP;
            int n = (int)(FLIGHT_TIME / step) + 1;
            v3d[] points = new v3d[n];
            List<int> idx = new List<int>();
            int exit = -1;
            // a throw starts just outside the line: it counts once the ball is in
            bool wasIn = false;
            for (int i = 0; i < n; i++)
            {
                v3d p = plan.kick.position(i * step);
                points[i] = p;
                if (Mathf.Abs(p.vx) > PITCH_X || Mathf.Abs(p.vy) > PITCH_Y)
                {
                    // Outside points before the ball has come in are skipped, unless a full second
                    // has passed, so a ball that never comes in still goes out.
                    if (wasIn || i * step > 1f)
                    {
                        exit = i;
                        break;
                    }
                    continue;
                }
                wasIn = true;
                idx.Add(i);
                // Once the ball stops, later samples add nothing; its resting point is the last
                // entry.
                if (i > 0 && v3d.lengthSquared(plan.kick.velocity(i * step)) < 0.0001f)
                {
                    break;
                }
            }

            // The kicker is always ignored so he can never receive his own kick.
            List<int> ownIgnore = numbersOf(plan.ignore, own);
            if (!ownIgnore.Contains(kicker.playerNum))
            {
                ownIgnore.Add(kicker.playerNum);
            }
            // Wall players are added as ignored so that only the wall check below decides whether
            // they stop the ball.
            List<int> oppIgnore = numbersOf(plan.ignore, opp);
            // The wall only ever belongs to the opponents.
            if (plan.wall != null)
            {
                oppIgnore.AddRange(plan.wall);
            }
            // Worked out once, before anyone touches the ball; keeper decisions use it in every
            // round.
            bool onTarget = plan.canScore && goesIn(points, exit);

            // Each round finds the first side to get to the ball; a keeper who lets it go or is
            // beaten is ignored and the path is searched again.
            for (int attempt = 0; attempt < 4 && idx.Count > 0; attempt++)
            {
                int first = idx.Count - 1;
                // checkInterception moves the first point (its midpoint sum is made in place)
                v3d firstPoint = v3d.clone(points[idx[0]]);
                cInterception ownI = own.checkInterception(points, idx, step, first, 0f, ownIgnore, 0f);
                points[idx[0]] = v3d.clone(firstPoint);
                cInterception oppI = opp.checkInterception(points, idx, step, first, 0f, oppIgnore, 0f);
                points[idx[0]] = v3d.clone(firstPoint);
                cPlayResult slide = opp.sliderCheckInterception(points, idx, step, first, 0f);

                // Interception entries are turned back into ball times through their sample index.
                float tOwn = ownI.player != null ? idx[ownI.index] * step : float.MaxValue;
                float tOpp = oppI.player != null ? idx[oppI.index] * step : float.MaxValue;
                float tSlide = slide != null ? slide.t : float.MaxValue;

                // the wall jumps to the ball
                cPlayer wallPlayer = null;
                float tWall = float.MaxValue;
                int wallPoint = -1;
                // Each wall player is a fixed obstacle where he stands at the state start: a point
                // under 2.2 m passing within 0.45 m of him blocks it, and the earliest across
                // players wins.
                if (plan.wall != null)
                {
                    foreach (int num in plan.wall)
                    {
                        if (!opp.players.ContainsKey(num))
                        {
                            continue;
                        }
                        cPlayer w = opp.players[num];
                        v3d wp = w.getPosition(0);
                        for (int k = 0; k < idx.Count; k++)
                        {
                            v3d p = points[idx[k]];
                            float tb = idx[k] * step;
                            // The loop breaks at each player's first touch, so only the earliest
                            // point per player counts.
                            if (tb < tWall && p.vz < 2.2f && v3d.xyDistanceTo(p, wp) < 0.45f)
                            {
                                tWall = tb;
                                wallPlayer = w;
                                wallPoint = idx[k];
                                break;
                            }
                        }
                    }
                }

                // Nobody reaching the ball ends the rounds.
                float tBest = Mathf.Min(Mathf.Min(tOwn, tOpp), Mathf.Min(tSlide, tWall));
                if (tBest == float.MaxValue)
                {
                    break;
                }

                // On equal times the wall goes first, then a slide, then the two sides.
                if (tWall == tBest)
                {
                    meetBall(wallPlayer, points[wallPoint], tWall);
                    cPlayResult blocked = possessionResult(wallPlayer, tWall, plan.action);
                    blocked.engineStateInfo["deflect"] = true;
                    return blocked;
                }
                // The slide's own result (possession with deflect) is used, only its action set.
                if (tSlide == tBest)
                {
                    slide.action = plan.action;
                    return slide;
                }

                // a high ball both sides get to at about the same time is a header duel
                bool ownWins = tOwn <= tOpp;
                // Within 0.25 s and above 1.2 m the header ratings decide: own 0.8 against 0.5
                // wins with chance 0.5 + 0.6 × 0.3 = 0.68; against a keeper, or otherwise, the
                // earlier side wins and own wins ties.
                if (ownI.player != null && oppI.player != null && Mathf.Abs(tOwn - tOpp) < 0.25f)
                {
                    v3d duelPoint = points[idx[Math.Min(ownI.index, oppI.index)]];
                    if (duelPoint.vz > 1.2f && oppI.player.teamPos != 1)
                    {
                        float ownRate = ownI.player.ratePlayerForRole("aerial");
                        float oppRate = oppI.player.ratePlayerForRole("aerial");
                        ownWins = soccerEngine.rand.Float() < 0.5f + 0.6f * (ownRate - oppRate);
                    }
                }

                if (!ownWins)
                {
                    cPlayer taker = oppI.player;
                    // The ball may be let drop first, but only while it stays ahead of the own
                    // side's arrival.
                    int pointIdx = idx[settle(taker, points, idx, oppI.index, tOwn, step)];
                    float t = pointIdx * step;
                    v3d point = points[pointIdx];
                    // A keeper's take inside his own area goes through the save branch.
                    bool keeperHands = taker.teamPos == 1 && taker.inOwnPenaltyArea(point);
                    if (keeperHands)
                    {
                        if (plan.isShot)
                        {
                            float reachNeeded = v3d.xyDistanceTo(taker.getPosition(0), point);
                            // A shot going wide that is more than 1.2 m from where he stands is
                            // left to go past.
                            if (!onTarget && reachNeeded > 1.2f)
                            {
                                // going wide: he lets it go
                                oppIgnore.Add(taker.playerNum);
                                continue;
                            }
                            // On target, saveChance decides; a wide shot within his reach is
                            // stopped 95% of the time.
                            float pSave = onTarget ? saveChance(taker, plan, point, plan.kick.velocity(t), reachNeeded) : 0.95f;
                            keeperDive(taker, point, t);
                            // A beaten keeper is ignored, so the next round may find a defender,
                            // or the ball goes in through outOfPlay.
                            if (soccerEngine.rand.Float() >= pSave)
                            {
                                // beaten
                                oppIgnore.Add(taker.playerNum);
                                continue;
                            }
                        }
                        else
                        {
                            // A ball that is not a shot is simply collected, with no dive and no
                            // chance of missing it.
                            meetBall(taker, point, t);
                        }
                        Dictionary<string, object> saveInfo = new Dictionary<string, object>
                        {
                            { "type", "save" },
                            { "shot", plan.isShot },
                            { "shotSpeed", v3d.length(plan.kick.velocity(t)) },
                            { "shooter", kicker.playerNum },
                            { "shotTeam", own.homeAway }
                        };
                        if (plan.shootout)
                        {
                            saveInfo["shootout"] = true;
                        }
                        // Every keeper take, shot or not, becomes SAVE_COMP;
                        // processKeeperMakingSave reads "shot" and "shotSpeed" from this info.
                        return newResult(t, kEngineState.SAVE_COMP, opp.homeAway, taker.playerNum, plan.action, saveInfo);
                    }
                    meetBall(taker, point, t);
                    cPlayResult won = possessionResult(taker, t, plan.action);
                    // a shot or a hard ball is only blocked, a cross in his box often just cleared:
                    // it comes off him loose
                    bool cleared = plan.action == cMatchAction.CROSS && taker.inOwnPenaltyArea(point) && soccerEngine.rand.Float() < 0.5f;
                    // Shots, clearances and balls arriving faster than 24 m/s are only blocked:
                    // the taker then knocks them loose through deflectBall.
                    if (plan.isShot || cleared || v3d.length(plan.kick.velocity(t)) > 24f)
                    {
                        won.engineStateInfo["deflect"] = true;
                    }
                    return won;
                }

                // a team-mate gets it
                {
                    // Own side first or tied, so the receiver is the team-mate found by
                    // checkInterception.
                    cPlayer receiver = ownI.player;
                    // The receiver lets a high ball drop only while it stays ahead of the
                    // opponent's arrival.
                    int pointIdx = idx[settle(receiver, points, idx, ownI.index, tOpp, step)];
                    float t = pointIdx * step;
                    v3d point = points[pointIdx];
                    // Balls knocked loose, shots and set pieces that pass noOffside skip this.
                    if (!plan.noOffside)
                    {
                        v3d rel = v3d.pitchPos(own.goalDirection, receiver.getPosition(0), true);
                        // Only a receiver on the opponents' side of halfway at the state start can
                        // be offside.
                        if (rel.vx > 0)
                        {
                            cPlayResult offside = own.checkOffsideNew(kicker, receiver.playerNum, own.homeAway, t);
                            if (offside != null)
                            {
                                meetBall(receiver, point, t);
                                v3d foulPos = (v3d)offside.engineStateInfo["foulPos"];
                                // The free kick goes to the opponent nearest the offside spot.
                                int restartNum = opp.getClosePlayer(foulPos, 0, null);
                                return newResult(t, CONST.FREE_KICK_205, opp.homeAway, restartNum, plan.action,
                                    new Dictionary<string, object>
                                    {
                                        { "type", "offside" },
                                        { "t", match.time + t },
                                        { "foulPos", foulPos },
                                        { "offsideNum", receiver.playerNum }
                                    });
                            }
                        }
                    }
                    meetBall(receiver, point, t);
                    cPlayResult got = possessionResult(receiver, t, plan.action);
                    // Carried only into a team-mate's possession; blocks and saves leave it false.
                    got.backpass = plan.backpass;
                    return got;
                }
            }

            // No taker after all rounds: a ball that left the pitch is a restart.
            if (exit >= 0)
            {
                return outOfPlay(plan, points, exit);
            }
            // Otherwise the ball is loose where it came to rest (or at its first sample when
            // nothing was indexed).
            return looseBall(plan, points[idx.Count > 0 ? idx[idx.Count - 1] : 0], idx.Count > 0 ? idx[idx.Count - 1] * step : 0);
        }

        /// <summary>
        /// A ball met in the air (entry k of idx) is let drop to a point low enough to control when
        /// the player still gets there and nobody else is near before (rivalTime); returns the entry.
        /// </summary>
        private static int settle(cPlayer player, v3d[] points, List<int> idx, int k, float rivalTime, float step)
        {
            // A ball at or below 1.2 m, or one the keeper can take in his hands, is played where
            // it is met.
            if (points[idx[k]].vz <= 1.2f || (player.teamPos == 1 && player.inOwnPenaltyArea(points[idx[k]])))
            {
                return k;
            }
            float speed = player.maxSpeed();
            for (int j = k + 1; j < idx.Count; j++)
            {
                int i = idx[j];
                float t = i * step;
                // Later points are only considered up to 0.3 s before the rival arrives: with a
                // rival at 2.0 s nothing after 1.7 s is tried.
                if (t > rivalTime - 0.3f)
                {
                    break;
                }
                if (points[i].vz > 1.0f)
                {
                    continue;
                }
                List<int> one = new List<int> { i };
                // A one-point list with no tolerance asks whether he gets to that exact point in
                // time.
                if (player.interceptPointList(one, points, 0, step, 0f, speed) >= 0)
                {
                    return j;
                }
            }
            // No lower point works, so he plays it in the air where first met.
            return k;
        }

        // the point (and time) where the ball path crosses a line between sample exit-1 and exit
        private static v3d crossingPoint(v3d[] points, int exit, out bool goalLine, out float frac)
        {
            // tx and ty are the fractions of the segment at which each line is crossed; 2 means
            // not crossed: from x 51 to 53 gives tx = 0.5.
            v3d a = points[Math.Max(0, exit - 1)];
            v3d b = points[exit];
            float tx = 2f;
            float ty = 2f;
            // A segment that did not move in x can't have crossed the goal line.
            if (Mathf.Abs(b.vx) > PITCH_X && Mathf.Abs(b.vx - a.vx) > 0.0001f)
            {
                tx = (PITCH_X * Mathf.Sign(b.vx) - a.vx) / (b.vx - a.vx);
            }
            if (Mathf.Abs(b.vy) > PITCH_Y && Mathf.Abs(b.vy - a.vy) > 0.0001f)
            {
                ty = (PITCH_Y * Mathf.Sign(b.vy) - a.vy) / (b.vy - a.vy);
            }
            // The line crossed first wins; a tie (through the corner) counts as the goal line.
            goalLine = tx <= ty;
            frac = Mathf.Clamp01(Mathf.Min(tx, ty));
            return new v3d(a.vx + (b.vx - a.vx) * frac, a.vy + (b.vy - a.vy) * frac, a.vz + (b.vz - a.vz) * frac);
        }

        // whether the sampled path leaves over a goal line between the posts and under the bar
        private bool goesIn(v3d[] points, int exit)
        {
            if (exit < 0)
            {
                return false;
            }
            bool goalLine;
            float frac;
            v3d c = crossingPoint(points, exit, out goalLine, out frac);
            cMatchSetup.cDimensions dims = soccerEngine.matchSetup.dimensions;
            // Strictly between the posts and under the bar, at the crossing point.
            return goalLine && Mathf.Abs(c.vy) < dims.goal.vy * 0.5f && c.vz < dims.goal.vz;
        }

        private cPlayResult outOfPlay(cKickPlan plan, v3d[] points, int exit)
        {
            cMatch match = soccerEngine.match;
            cPlayer kicker = plan.kicker;
            cTeam last = kicker.team;
            bool goalLine;
            float frac;
            v3d c = crossingPoint(points, exit, out goalLine, out frac);
            // The crossing time is the earlier sample's time plus the fraction: exit 31 and frac
            // 0.5 give 30.5 × 1/30 ≈ 1.02 s.
            float t = (Math.Max(0, exit - 1) + frac) * TIME_STEP;
            cMatchSetup.cDimensions dims = soccerEngine.matchSetup.dimensions;
            int xs = c.vx >= 0 ? 1 : -1;
            int ys = c.vy >= 0 ? 1 : -1;
            v3d pPos = new v3d(c.vx, c.vy, 0);
            // The restart point is put on the crossed line itself.
            if (goalLine)
            {
                pPos.vx = PITCH_X * xs;
            }
            else
            {
                pPos.vy = PITCH_Y * ys;
            }
            // {2 goal line or 1 touchline, x side, y side} of where it went out.
            int[] boundaryInfo = new int[] { goalLine ? 2 : 1, xs, ys };

            // Over the touchline: the side that did not kick takes the throw, by its nearest
            // non-keeper.
            if (!goalLine)
            {
                cTeam thrower = last.getOtherTeam();
                int num = thrower.getClosePlayer(pPos, 0, new List<int> { keeperNum(thrower) });
                return newResult(t, CONST.THROW_IN_107, thrower.homeAway, num, plan.action,
                    new Dictionary<string, object>
                    {
                        { "type", "throwIn" },
                        { "pPos", pPos },
                        { "boundaryInfo", boundaryInfo }
                    });
            }

            // The attacking side is the one whose goalDirection points at the end crossed,
            // whichever side kicked.
            cTeam attacking = kicker.team.goalDirection == xs ? kicker.team : kicker.team.getOtherTeam();
            cTeam defending = attacking.getOtherTeam();
            bool inGoal = Mathf.Abs(c.vy) < dims.goal.vy * 0.5f && c.vz < dims.goal.vz;
            // Between the posts but from a throw, it is not a goal; it goes on to a goal kick or
            // corner.
            if (inGoal && plan.canScore)
            {
                // An own goal when the kicker's side defends this end: the scorer field is 0 and
                // ownGoalNum names him.
                bool ownGoal = last != attacking;
                Dictionary<string, object> info = new Dictionary<string, object>
                {
                    { "type", "goal" },
                    { "team", attacking.homeAway },
                    { "playerNum", ownGoal ? 0 : kicker.playerNum },
                    { "goalDirection", attacking.goalDirection },
                    { "ownGoal", ownGoal },
                    { "pPos", v3d.clone(c) }
                };
                if (!ownGoal)
                {
                    info["celebrator"] = kicker.playerNum;
                }
                else
                {
                    info["ownGoalNum"] = kicker.playerNum;
                }
                if (plan.shootout)
                {
                    info["shootout"] = true;
                }
                return newResult(t, CONST.GOAL_700, attacking.homeAway, ownGoal ? 0 : kicker.playerNum, plan.action, info);
            }
            // The attacking side kicked it out, so the defending keeper takes a goal kick (0 when
            // that side has no keeper).
            if (last == attacking)
            {
                return newResult(t, CONST.GOAL_KICK_103, defending.homeAway, keeperNum(defending), plan.action,
                    new Dictionary<string, object>
                    {
                        { "type", "goalKick" },
                        { "pPos", pPos },
                        { "boundaryInfo", boundaryInfo }
                    });
            }
            // Otherwise the defenders put it out, so the attackers take a corner by their nearest
            // non-keeper.
            int takerNum = attacking.getClosePlayer(pPos, 0, new List<int> { keeperNum(attacking) });
            return newResult(t, CONST.CORNER_104, attacking.homeAway, takerNum, plan.action,
                new Dictionary<string, object>
                {
                    { "type", "corner" },
                    { "pPos", pPos },
                    { "boundaryInfo", boundaryInfo }
                });
        }

        // nobody got to the ball in flight: the first to where it ends up has it
        private cPlayResult looseBall(cKickPlan plan, v3d restPos, float restTime)
        {
            cTeam own = plan.kicker.team;
            cTeam opp = own.getOtherTeam();
            v3d spot = new v3d(restPos.vx, restPos.vy, 0);
            // Each side offers its first player to the resting point.
            cClosestPlayer a = own.firstToPoint(spot, null);
            cClosestPlayer b = opp.firstToPoint(spot, null);
            // Own side must be strictly faster; ties go to the opponents.
            cClosestPlayer win = (a.player != null && (b.player == null || a.t < b.t)) ? a : b;
            // With nobody at all, the kicker keeps it, at least 0.5 s on.
            if (win.player == null)
            {
                return possessionResult(plan.kicker, Mathf.Max(restTime, 0.5f), plan.action);
            }
            win.player.removeRun();
            // The winner runs to the spot no sooner than the ball rests; the result uses the later
            // of his arrival and the rest time.
            float t = win.player.move(spot, CONST.RUNNING, win.player.maxSpeed(), restTime, 0, 1);
            return possessionResult(win.player, Mathf.Max(t, restTime), plan.action);
        }

        // the keeper goes for the ball: a dive when it is out of his reach on his feet
        private void keeperDive(cPlayer keeper, v3d point, float t)
        {
            // Distance from where he stands at the state start decides between a standing save and
            // a dive.
            float d = v3d.xyDistanceTo(keeper.getPosition(0), point);
            keeper.removeRun();
            keeper.move(point, 2, keeper.maxSpeed(), t, 0, 1);
            PlayerAnimation anim = PlayerAnimation.STANDING_SAVE;
            // Within 1.5 m he saves standing; beyond, by height: above 1.6 m high, above 0.6 m
            // mid, else low.
            if (d > 1.5f)
            {
                anim = point.vz > 1.6f ? PlayerAnimation.DIVE_HIGH : (point.vz > 0.6f ? PlayerAnimation.DIVE_MID : PlayerAnimation.DIVE_LOW);
            }
            // The animation starts 0.3 s before contact, but never before now.
            soccerEngine.match.AddPlayerAnimation(keeper, anim, soccerEngine.match.time + Mathf.Max(0f, t - 0.3f));
        }

        // chance that keeper keeps out a shot on target he gets to
        private float saveChance(cPlayer keeper, cKickPlan plan, v3d point, v3d ballVel, float reachNeeded)
        {
            SeFixtureInfo.SePlayerInfo k = keeper.attributes;
            float speed = v3d.length(ballVel);
            float dive = Mathf.Clamp01((reachNeeded - 1f) / 2f);
            // Penalty: 0.2 + 0.3 × save − 0.15 × taker's penalties (+0.03 in a shoot-out), kept in
            // 0.05..0.6; save 0.8 against 0.6 gives 0.35. The taker's skill is this player's, the
            // kicker.
            if (plan.special == cMatchAction.PENALTY)
            {
                float p = 0.2f + 0.3f * k.savingPenalties - 0.15f * attributes.penalties + (plan.shootout ? 0.03f : 0f);
                return Mathf.Clamp(p, 0.05f, 0.6f);
            }
            // Example: shot-stopping 0.7, handling 0.6, one-on-ones 0.5, a 25 m/s shot and 2 m to
            // reach (dive 0.5) give 0.999 − 0.12 − 0.09 ≈ 0.79, kept in 0.08..0.95.
            float pSave = 0.8f + 0.18f * k.shotStopping + 0.08f * k.handling + 0.05f * k.oneOnOnes
                - 0.012f * (speed - 15f) - 0.18f * dive;
            return Mathf.Clamp(pSave, 0.08f, 0.95f);
        }

        #endregion

        #region Decisions

        /// <summary>
        /// The player on the ball chooses: a shot, a dribble, a long ball, a ball into space, a
        /// pass or a cross, by the scores of each, and plays it.
        /// </summary>
        public cPlayResult orchestrate()
        {
            cMatch match = soccerEngine.match;
            cBall ball = match.ball;

            // Before choosing, the ball is put on the ground where it was and freed.
            if (ball.player != null && ball.player != this)
            {
                // taken off the player who had it: the ball stays where he was
                v3d held = ball.getPosition(0);
                ball.player = null;
                ball.move(new v3d(held.vx, held.vy, 0));
            }
            // A player who took a deflected ball only knocks it on.
            if (match.engineStateInfo != null && match.engineStateInfo.ContainsKey("deflect") && match.playerOnBall == playerNum)
            {
                return deflectBall();
            }

            v3d ballPos = ball.getPosition(0);
            int dir = team.goalDirection;
            v3d goal = new v3d(PITCH_X * dir, 0, 0);
            v3d vToGoal = v3d.sub(goal, ballPos, true);
            vToGoal.vz = 0;
            float dist = v3d.length(vToGoal);
            bool keeper = teamPos == 1;
            bool inRange = dist < 30f;
            // Compared with the setup's maxHeightVolley; a higher ball rules out dribbles and,
            // near goal, long and space balls.
            bool ballHigh = ballPos.vz > cMatchSetup.aiDefines["maxHeightVolley"];

            List<cDecisionScore> scores = new List<cDecisionScore>();
            float[] highScore = new float[] { 0f };
            // Options are found by their position in scores; -1 means that option was not added.
            int shotIdx = -1;
            int dribbleIdx = -1;

            // Keepers never shoot, and nobody tries from 40 m or more.
            if (!keeper && dist < 40f)
            {
                shotIdx = scores.Count;
                getShotScore(scores, inRange, 0, highScore);
                // getShotScore may add nothing; then no entry can be taken for the shot.
                if (scores.Count == shotIdx)
                {
                    shotIdx = -1;
                }
            }
            // The returned flag says no opponent is near.
            if (!keeper && !ballHigh)
            {
                int before = scores.Count;
                bool unopposed = getDribbleScore(scores, inRange, vToGoal, highScore);
                if (scores.Count > before)
                {
                    dribbleIdx = before;
                    // with nobody near he carries the ball on, more so at a slow tempo
                    if ((unopposed || nearestDistance(team.getOtherTeam(), ballPos, 0f) > 6f) && ballPos.vx * dir < 20f)
                    {
                        // Tempo 1 triples the dribble score, tempo 3 adds half, any other tempo
                        // doubles it.
                        int tempo = team.inst != null ? team.inst.tempoid : 2;
                        float carry = tempo == 1 ? 3f : (tempo == 3 ? 1.5f : 2f);
                        scores[dribbleIdx].score *= carry;
                        highScore[0] = Mathf.Max(highScore[0], scores[dribbleIdx].score);
                    }
                }
            }

            // Long balls and space balls are offered for low balls, and for high ones only out of
            // shooting range.
            if (!ballHigh || !inRange)
            {
                Dictionary<string, object> lb = team.longBallScore(this, 0);
                if (lb != null)
                {
                    float s = (float)lb["score"];
                    scores.Add(new cDecisionScore(s, new Dictionary<string, object>
                    {
                        { "action", cMatchAction.PASS },
                        { "kind", "long" },
                        { "player", lb["player"] },
                        { "errorRadius", lb["errorRadius"] }
                    }));
                    highScore[0] = Mathf.Max(highScore[0], s);
                }

                // The space ball search gets the best score so far, at least 1, and the last entry
                // of its list is used.
                List<cSpaceBallResult> space = team.spaceBallScore(this, Mathf.Max(highScore[0], 1f));
                if (space != null && space.Count > 0)
                {
                    // The last of the returned list is taken.
                    cSpaceBallResult sb = space[space.Count - 1];
                    scores.Add(new cDecisionScore(sb.score, new Dictionary<string, object>
                    {
                        { "action", cMatchAction.PASS },
                        { "kind", "space" },
                        { "result", sb }
                    }));
                    highScore[0] = Mathf.Max(highScore[0], sb.score);
                }
            }

            // A high ball makes this a search for headed passes.
            Dictionary<string, object> pass = findBestPass(ballHigh);
            if (pass != null)
            {
                scores.Add(new cDecisionScore((float)pass["score"], pass));
            }

            Dictionary<string, object> cross = crossOption(ballPos);
            if (cross != null)
            {
                scores.Add(new cDecisionScore((float)cross["score"], cross));
            }

            // Only strictly positive scores count, and on equal scores the earlier option wins.
            int bestIdx = -1;
            float best = 0f;
            for (int i = 0; i < scores.Count; i++)
            {
                if (scores[i].score > best)
                {
                    best = scores[i].score;
                    bestIdx = i;
                }
            }

            // Nothing positive: keepers and high balls are cleared, others dribble when that was
            // offered, else they clear it.
            if (bestIdx < 0)
            {
                if (keeper || ballHigh)
                {
                    return clearance();
                }
                if (dribbleIdx >= 0)
                {
                    bestIdx = dribbleIdx;
                }
                else
                {
                    return clearance();
                }
            }

            Dictionary<string, object> ev = scores[bestIdx].event_;
            // An open-play shot with no special options.
            if (bestIdx == shotIdx)
            {
                return shoot(new Dictionary<string, object>());
            }
            if (bestIdx == dribbleIdx)
            {
                // With an opponent close in front, 40% of dribbles become a standoff, unless this
                // event already is one.
                cPlayer blocker = frontBlocker();
                if (blocker != null && !ev.ContainsKey("standoff") && soccerEngine.rand.Float() < 0.4f)
                {
                    return standoff(new Dictionary<string, object>
                    {
                        { "blocker", blocker },
                        { "time", 0.8f },
                        { "pos", getPosition(0) }
                    });
                }
                return dribble(ev);
            }
            string kind = ev.ContainsKey("kind") ? (string)ev["kind"] : string.Empty;
            if (kind == "long")
            {
                cPlayer target = (cPlayer)ev["player"];
                float err = (float)ev["errorRadius"];
                // 45° for an attacking passing style, else 32°, aimed at where the target will be
                // in 1.5 s.
                float angle = Mathf.Deg2Rad * (team.inst != null && team.inst.passingstyleid == CONST.PS_ATTACK ? 45f : 32f);
                v3d tPos = target.getPosition(1.5f);
                return passTo(target, tPos, angle, err, false);
            }
            if (kind == "space")
            {
                cSpaceBallResult sb = (cSpaceBallResult)ev["result"];
                v3d tPos = v3d.add(v3d.clone(sb.pos), randomOffset(sb.errRadius), false);
                // A dink uses angle 0 (along the ground in longKick), other space balls go at 30°;
                // the error is already in the target.
                return passTo(sb.player, tPos, sb.isDink ? 0f : Mathf.Deg2Rad * 30f, 0f, false);
            }
            if (kind == "pass")
            {
                // A high ball is headed on at 25°; its scatter comes from passError by distance.
                return passTo((cPlayer)ev["player"], (v3d)ev["pos"], ballHigh ? Mathf.Deg2Rad * 25f : 0f, passError(v3d.xyDistanceTo(getPosition(0), (v3d)ev["pos"])), ballHigh);
            }
            if (kind == "cross")
            {
                return playCross(4f);
            }
            // Unknown kinds fall back to a dribble with the event's own info.
            return dribble(ev);
        }

        // scatter of a pass of dist metres, by passing skill and pressure
        private float passError(float dist)
        {
            // Example: passing 0.5 over 20 m gives 0.4 + 1 + 0.56 = 1.96 m, and 3.14 m with an
            // opponent within 2 m.
            float err = 0.4f + 2f * (1f - attributes.passing) + 0.04f * dist * (1.2f - attributes.passing);
            if (nearestDistance(team.getOtherTeam(), getPosition(0), 0f) < 2f)
            {
                err *= 1.6f;
            }
            return err;
        }

        // the receiver goes for the ball, then the ball is kicked to tPos
        private cPlayResult passTo(cPlayer receiver, v3d tPos, float angle, float error, bool header)
        {
            cMatch match = soccerEngine.match;
            v3d target = v3d.clone(tPos);
            target.vz = 0;
            target = match.clampToPitch(target, 1f);
            // The receiver is sent to the target before the kick is resolved; resolveKick may
            // later replace his run through meetBall.
            if (receiver != null && receiver != this)
            {
                receiver.removeRun();
                receiver.move(target, CONST.RUNNING, receiver.maxSpeed());
            }
            PlayerAnimation anim = header ? PlayerAnimation.HEADER : PlayerAnimation.PASS;
            cPlayerAnimation pa = new cPlayerAnimation(this, anim, match.time);
            pa.targetPos = v3d.clone(target);
            // Power 1 for kicks lifted above 0.3 rad.
            pa.power = angle > 0.3f ? 1 : 0;
            match.AddPlayerAnimation(pa);
            return longKick(target, angle, error, string.Empty, new List<cPlayer> { this }, null, false, 1000f, false);
        }

        // a clearance upfield, away from the middle of the own goal
        private cPlayResult clearance()
        {
            int dir = team.goalDirection;
            v3d pos = getPosition(0);
            // The side stays within 15 m of his own y and within y ±30 m.
            float y = Mathf.Clamp(pos.vy + (soccerEngine.rand.Float() - 0.5f) * 30f, -30f, 30f);
            // 30 to 45 m upfield, then kept 4 m inside the lines.
            v3d target = new v3d(pos.vx + dir * soccerEngine.rand.minMax(30f, 45f), y, 0);
            target = soccerEngine.match.clampToPitch(target, 4f);
            soccerEngine.match.AddPlayerAnimation(this, teamPos == 1 ? PlayerAnimation.KEEPER_KICK : PlayerAnimation.PASS, soccerEngine.match.time);
            // Lifted at 35° with up to 6 m of scatter.
            return longKick(target, Mathf.Deg2Rad * 35f, 6f, string.Empty, new List<cPlayer> { this }, null, false, 1000f, false);
        }

        // an opponent close in front, between the player and the goal
        private cPlayer frontBlocker()
        {
            v3d pos = getPosition(0);
            cTeam opp = team.getOtherTeam();
            cPlayer found = null;
            float best = 2.5f;
            // Only opponents within 2.5 m count, and the nearest one wins.
            foreach (KeyValuePair<int, cPlayer> kv in opp.teamPos)
            {
                v3d op = kv.Value.getPosition(0);
                float d = v3d.xyDistanceTo(pos, op);
                // Ahead means nearer the goal the player attacks; keepers count too.
                if (d < best && (op.vx - pos.vx) * team.goalDirection > 0)
                {
                    best = d;
                    found = kv.Value;
                }
            }
            return found;
        }

        /// <summary>
        /// The best short pass to a team-mate's feet that the other side can't cut out:
        /// {"action", "kind" "pass", "player", "pos", "score"} or null.
        /// </summary>
        private Dictionary<string, object> findBestPass(bool header)
        {
            // Keeps the best open team-mate that the test ball reaches first, with no opponent
            // cutting it out.
            cTeam opp = team.getOtherTeam();
            v3d from = soccerEngine.match.ball.getPosition(0);
            cRange place = soccerEngine.matchSetup.kick.place;
            int dir = team.goalDirection;
            float pressure = nearestDistance(opp, from, 0f);
            bool ownHalf = from.vx * dir < 0;
            cPlayer bestPlayer = null;
            v3d bestPos = null;
            float bestScore = 0f;
            foreach (KeyValuePair<int, cPlayer> kv in team.teamPos)
            {
                cPlayer mate = kv.Value;
                if (mate == this)
                {
                    continue;
                }
                // The keeper is only an option in the own half with an opponent within 3 m of the
                // ball.
                if (mate.teamPos == 1 && !(ownHalf && pressure < 3f))
                {
                    continue;
                }
                // Team-mates are judged where they will be in 0.6 s.
                v3d pos = mate.getPosition(0.6f);
                pos.vz = 0;
                float d = v3d.xyDistanceTo(from, pos);
                float maxD = header ? 15f : 32f;
                // Passes of 5 to 32 m, or 5 to 15 m for headers, to points 1 m inside the lines.
                if (d < 5f || d > maxD || !soccerEngine.isOnPitch(pos, 1f))
                {
                    continue;
                }
                float open = nearestDistance(opp, pos, 0.6f);
                // Anyone with an opponent within 1.5 m at 0.6 s is skipped.
                if (open < 1.5f)
                {
                    continue;
                }
                // The test kick leaves the ball untouched; a header is lifted at 25° in the head
                // range, a pass runs along the ground.
                p3d test = header ? calcKick(pos, soccerEngine.matchSetup.kick.head, Mathf.Deg2Rad * 25f) : calcKick(pos, place, 0f, null, 0f, 0f, true);
                cInterceptPointGenSingleResult r = mate.interceptPointGenSingle(test, TIME_STEP, 0.1f, true);
                if (r == null || !r.hit)
                {
                    continue;
                }
                // Opponents are checked only along the path up to the mate's reach point, with 0.1
                // s tolerance and no one ignored.
                cInterception ci = opp.checkInterception(r.ballPoints, r.idxList, TIME_STEP, r.idxList.Count - 1, 0.1f, null, 0f);
                if (ci.player != null)
                {
                    continue;
                }
                float gain = (pos.vx - from.vx) * dir;
                // Scaled by 100 to compare with the other options: 10 m forward and 6 m free give
                // 100 × (10 + 5 + 9) = 2400.
                float score = 100f * (10f + 0.5f * Mathf.Clamp(gain, -10f, 20f) + 1.5f * Mathf.Min(open, 8f));
                if (mate.teamPos == 1)
                {
                    score *= 0.3f;
                }
                // Under pressure (opponent within 3 m) every pass gains 30%.
                if (pressure < 3f)
                {
                    score *= 1.3f;
                }
                if (score > bestScore)
                {
                    bestScore = score;
                    bestPlayer = mate;
                    bestPos = pos;
                }
            }
            if (bestPlayer == null)
            {
                return null;
            }
            return new Dictionary<string, object>
            {
                { "action", cMatchAction.PASS },
                { "kind", "pass" },
                { "player", bestPlayer },
                { "pos", bestPos },
                { "score", bestScore }
            };
        }

        // wide in the last third: a cross into the box
        private Dictionary<string, object> crossOption(v3d ballPos)
        {
            int dir = team.goalDirection;
            float x = ballPos.vx * dir;
            // A cross needs the ball at least 30 m into the attacking half, 16 m or more off
            // centre and no higher than 1.2 m.
            if (x < 30f || Mathf.Abs(ballPos.vy) < 16f || ballPos.vz > 1.2f)
            {
                return null;
            }
            cMatchSetup.cDimensions dims = soccerEngine.matchSetup.dimensions;
            int inBox = 0;
            foreach (KeyValuePair<int, cPlayer> kv in team.teamPos)
            {
                v3d p = kv.Value.getPosition(1f);
                if (kv.Value != this && p.vx * dir > PITCH_X - dims.penaltyarea.x && Mathf.Abs(p.vy) < dims.penaltyarea.y * 0.5f)
                {
                    inBox++;
                }
            }
            // No team-mate expected in the box means no cross.
            if (inBox == 0)
            {
                return null;
            }
            // Example: crossing 0.6, two in the box, x = 40 gives 100 × (25 + 6 + 16 + 5) = 5200;
            // at most four players count.
            float score = 100f * (25f + 10f * attributes.crossing + 8f * Mathf.Min(inBox, 4) + 0.5f * (x - 30f));
            return new Dictionary<string, object>
            {
                { "action", cMatchAction.CROSS },
                { "kind", "cross" },
                { "score", score }
            };
        }

        private cPlayResult playCross(float spread)
        {
            Dictionary<string, object> c = crossBall(spread);
            v3d passPos = (v3d)c["passPos"];
            float angle = (float)c["angle"];
            // Crossing 0.6 gives 4 m of scatter, 0 gives 7 m.
            float error = 7f - 5f * attributes.crossing;
            cPlayerAnimation pa = new cPlayerAnimation(this, PlayerAnimation.PASS, soccerEngine.match.time);
            pa.targetPos = v3d.clone(passPos);
            pa.power = 1;
            soccerEngine.match.AddPlayerAnimation(pa);
            // The curl makes longKick mark the kick as a cross.
            return longKick(passPos, angle, error, string.Empty, new List<cPlayer> { this }, getCrossCurl(passPos), false, 1000f, false);
        }

        // the ball comes off the player at a random angle
        private cPlayResult deflectBall()
        {
            cBall ball = soccerEngine.match.ball;
            v3d from = ball.getPosition(0);
            if (from.vz < 0)
            {
                from.vz = 0;
            }
            // 40% of the ball's speed, at least 4 m/s.
            float speed = Mathf.Max(4f, v3d.length(ball.getVelocity(0)) * 0.4f);
            float a = soccerEngine.rand.Float() * Mathf.PI * 2f;
            v3d d = new v3d(Mathf.Cos(a), Mathf.Sin(a), 0);
            // away from the own goal, except close to it where it may go anywhere, and often behind,
            // wide of the posts
            if (from.vx * team.goalDirection > -(PITCH_X - 25f))
            {
                // More than 25 m from the own goal line the direction is pushed forward by half a
                // unit.
                d.vx += 0.5f * team.goalDirection;
            }
            else if (soccerEngine.rand.Float() < 0.25f)
            {
                // The side comes from rand.Toss().
                float side = soccerEngine.rand.Toss();
                float wide = soccerEngine.matchSetup.dimensions.goal.vy * 0.5f + soccerEngine.rand.minMax(1f, 10f);
                d = new v3d(-PITCH_X * team.goalDirection - from.vx, side * wide - from.vy, 0);
                // A ball sent behind goes at least 10 to 18 m/s.
                speed = Mathf.Max(speed, soccerEngine.rand.minMax(10f, 18f));
            }
            v3d.normalize(d, false);
            // Lifted 0.5 to 4 m/s, so the ball may bounce; it is then followed like any kick.
            v3d vel = new v3d(d.vx * speed, d.vy * speed, soccerEngine.rand.minMax(0.5f, 4f));
            return resolveLooseKick(from, vel);
        }

        /// <summary>
        /// How good a chance a shot from here is, 0 (none) to 1, by distance, the angle on goal,
        /// opponents in the way and the shooter's skill.
        /// </summary>
        public float checkShoot(int specialShotType)
        {
            // Keepers never have a chance.
            if (teamPos == 1)
            {
                return 0;
            }
            // A penalty always counts as the best chance.
            if (specialShotType == cMatchAction.PENALTY)
            {
                return 1;
            }
            cMatch match = soccerEngine.match;
            v3d ballPos = match.ball.getPosition(0);
            int dir = team.goalDirection;
            float gx = PITCH_X * dir;
            float dx = Mathf.Abs(gx - ballPos.vx);
            float dist = Mathf.Sqrt(dx * dx + ballPos.vy * ballPos.vy);
            float halfGoal = soccerEngine.matchSetup.dimensions.goal.vy * 0.5f;
            // A ball almost on the goal line has no angle.
            if (dx < 0.5f)
            {
                return 0;
            }
            // The shot type from selectShotType sets the maximum distance and the skill used.
            int shotType = selectShotType();
            bool header = shotType == cMatchAction.SHOT_HEADER_3;
            float maxDist;
            float skill;
            // Free kicks: up to 32 m, by free-kick skill.
            if (specialShotType == cMatchAction.FREEKICK)
            {
                maxDist = 32f;
                skill = attributes.freekicks;
            }
            else if (header)
            {
                maxDist = 14f;
                skill = attributes.aerialAbility;
            }
            else
            {
                // Open play: up to 26 m plus 10 × long shots; beyond 18 m long shots count, closer
                // in finishing.
                maxDist = 26f + 10f * attributes.longshots;
                skill = dist > 18f ? attributes.longshots : attributes.finishing;
            }
            if (dist > maxDist)
            {
                return 0;
            }
            // The angle between the two posts as seen from the ball.
            float open = Mathf.Abs(Mathf.Atan2(halfGoal - ballPos.vy, dx) - Mathf.Atan2(-halfGoal - ballPos.vy, dx));
            float qAngle = Mathf.Clamp01(open / 0.7f);
            // Full at 6 m or closer, falling to 0 at maxDist.
            float qDist = Mathf.Clamp01((maxDist - dist) / (maxDist - 6f));

            // opponents in the triangle between the ball and the posts
            cTeam opp = team.getOtherTeam();
            // Keepers are not counted; only opponents inside the triangle, widened 0.6 m each
            // side, between ball and goal line.
            int blockers = 0;
            foreach (KeyValuePair<int, cPlayer> kv in opp.teamPos)
            {
                if (kv.Value.teamPos == 1)
                {
                    continue;
                }
                v3d p = kv.Value.getPosition(0);
                float along = (p.vx - ballPos.vx) * dir;
                // Opponents level with or behind the ball, or beyond the goal line, are left out.
                if (along <= 0.3f || along >= dx)
                {
                    continue;
                }
                float f = along / dx;
                // The triangle's edges at that depth, each widened 0.6 m.
                float yTop = ballPos.vy + (halfGoal - ballPos.vy) * f + 0.6f;
                float yBottom = ballPos.vy + (-halfGoal - ballPos.vy) * f - 0.6f;
                if (p.vy < yTop && p.vy > yBottom)
                {
                    blockers++;
                }
            }
            // A free kick ignores blockers; its wall is handled in resolveKick.
            if (specialShotType == cMatchAction.FREEKICK)
            {
                blockers = 0;
            }
            // One blocker cuts the chance to 1/1.7 ≈ 0.59, two to 0.42.
            float qBlock = 1f / (1f + 0.7f * blockers);
            float qSkill = 0.6f + 0.4f * skill;
            // hurried with a man on him
            float qPress = nearestDistance(opp, ballPos, 0f) < 2f ? 0.7f : 1f;
            // Example: 16 m, central, with a 7.32 m goal, maxDist 31, finishing 0.7, no blockers
            // or pressure: 0.6 × 0.6 × 0.643 × 0.88 ≈ 0.20.
            float quality = Mathf.Clamp01(0.6f * qDist * qAngle * qBlock * qSkill * qPress);
            // a poor chance is no chance: getShotScore would rank even that above any other option
            return quality < MIN_SHOT_QUALITY ? 0f : quality;
        }

        /// <summary>
        /// Shoots at goal. opts: "specialType" (cSoccerEngine.specialShotTypes.PEN, or a
        /// cMatchAction int such as FREEKICK), "shootout" (bool), "wall" (List of the opponents'
        /// wall player numbers).
        /// </summary>
        public cPlayResult shoot(Dictionary<string, object> opts)
        {
            cMatch match = soccerEngine.match;
            cBall ball = match.ball;
            int special = 0;
            bool shootout = false;
            List<int> wall = null;
            if (opts != null)
            {
                if (opts.ContainsKey("specialType"))
                {
                    object st = opts["specialType"];
                    // The penalty enum and int actions are both accepted; any other enum value
                    // leaves special at 0.
                    if (st is cSoccerEngine.specialShotTypes)
                    {
                        if ((cSoccerEngine.specialShotTypes)st == cSoccerEngine.specialShotTypes.PEN)
                        {
                            special = cMatchAction.PENALTY;
                        }
                    }
                    else if (st is int)
                    {
                        // An int specialType is used as the action as it is.
                        special = (int)st;
                    }
                }
                if (opts.ContainsKey("shootout"))
                {
                    shootout = (bool)opts["shootout"];
                }
                if (opts.ContainsKey("wall"))
                {
                    wall = (List<int>)opts["wall"];
                }
            }
            // the shoot-out's penalties carry "shootout" in the state info
            if (!shootout && match.engineStateInfo != null && match.engineStateInfo.ContainsKey("shootout"))
            {
                // Only a bool true counts.
                object so = match.engineStateInfo["shootout"];
                shootout = so is bool && (bool)so;
            }

            int dir = team.goalDirection;
            v3d from = ball.getPosition(0);
            if (from.vz < 0)
            {
                from.vz = 0;
            }
            v3d goal = new v3d(PITCH_X * dir, 0, 0);
            v3d vToGoal = v3d.sub(goal, from, true);
            vToGoal.vz = 0;
            float distToGoal = v3d.length(vToGoal);
            int shotType = selectShotType();
            // Any special shot is a normal shot, never a header.
            if (special != 0)
            {
                shotType = cMatchAction.SHOT;
            }
            // selectShotAim chooses the point aimed at and the speed.
            cShotAimRes aim = selectShotAim(dir, vToGoal, distToGoal, shotType, special, shootout);

            v3d target = v3d.clone(aim.pos);
            // The aim point is at least 0.1 m high.
            if (target.vz < 0.1f)
            {
                target.vz = 0.1f;
            }

            cMatchSetup.cKick kick = soccerEngine.matchSetup.kick;
            float speed = aim.speed;
            bool header = aim.shotType == cMatchAction.SHOT_HEADER_3;
            if (header)
            {
                // Headers: head.min plus 40% to 100% of the head range by aerial ability.
                speed = kick.head.min + (kick.head.max - kick.head.min) * (0.4f + 0.6f * attributes.aerialAbility);
            }
            else if (distToGoal > 20f)
            {
                // Beyond 20 m the speed is at least the drive range scaled by long shots.
                speed = Mathf.Max(speed, kick.drive.min + (kick.drive.max - kick.drive.min) * attributes.longshots);
            }
            // aimVelocity is given at least 5 m/s.
            v3d vel = aimVelocity(from, target, Mathf.Max(speed, 5f));

            cTeamStats stats = soccerEngine.matchStats.teams[team.homeAway];
            cMatchSetup.cDimensions dims = soccerEngine.matchSetup.dimensions;
            // The shot is counted before it flies; shots on target are judged by the aim point,
            // not by what happens.
            stats.shot++;
            // On target: aimed between the posts and under the bar.
            if (Mathf.Abs(target.vy) < dims.goal.vy * 0.5f && target.vz < dims.goal.vz)
            {
                stats.shotot++;
            }

            cPlayerAnimation pa = new cPlayerAnimation(this, header ? PlayerAnimation.HEADER : PlayerAnimation.SHOOT, match.time);
            pa.targetPos = v3d.clone(target);
            pa.power = 1;
            match.AddPlayerAnimation(pa);

            cKickPlan plan = new cKickPlan();
            plan.kick = new p3d(from, vel);
            plan.kicker = this;
            // A special shot's action replaces the shot type.
            plan.action = special != 0 ? special : shotType;
            plan.ignore = new List<cPlayer> { this };
            plan.wall = wall;
            plan.canScore = true;
            plan.isShot = true;
            plan.noOffside = true;
            plan.special = special;
            plan.shootout = shootout;
            // For a penalty every own player (the taker too) and every opponent except slot 1 is
            // ignored, so only the keeper can reach it.
            if (special == cMatchAction.PENALTY)
            {
                // everybody else stays out of it
                plan.ignore = new List<cPlayer>();
                foreach (KeyValuePair<int, cPlayer> kv in team.players)
                {
                    plan.ignore.Add(kv.Value);
                }
                foreach (KeyValuePair<int, cPlayer> kv in team.getOtherTeam().players)
                {
                    if (kv.Value.teamPos != 1)
                    {
                        plan.ignore.Add(kv.Value);
                    }
                }
            }
            return resolveKick(plan);
        }

        /// <summary>
        /// A free kick: "freeKickDirect" shoots when the chance is good enough, "freeKickWide"
        /// crosses, otherwise ("freeKickIndirect", the kick-off) a pass. opts "ignorePlayers": the
        /// opponents' wall.
        /// </summary>
        public cPlayResult freeKick(string type, Dictionary<string, object> opts = null)
        {
            cMatch match = soccerEngine.match;
            List<int> wall = null;
            if (opts != null && opts.ContainsKey("ignorePlayers"))
            {
                wall = opts["ignorePlayers"] as List<int>;
            }

            // checkShoot returns 0 or at least 0.18, so any chance it allows clears this.
            if (type == "freeKickDirect" && checkShoot(cMatchAction.FREEKICK) > 0.12f)
            {
                Dictionary<string, object> shotOpts = new Dictionary<string, object>
                {
                    { "specialType", cMatchAction.FREEKICK }
                };
                if (wall != null)
                {
                    shotOpts["wall"] = wall;
                }
                return shoot(shotOpts);
            }
            // A wide free kick is always crossed, with less spread than open play.
            if (type == "freeKickWide")
            {
                return playCross(3f);
            }

            // the kick-off goes to the team-mate waiting for it
            if (match.engineState == CONST.TEAM_TALK_6 && match.engineStateInfo != null && match.engineStateInfo.ContainsKey("receiver"))
            {
                // In TEAM_TALK_6 with a named "receiver", the ball goes to where he stands with
                // 0.3 m of scatter.
                int recNum = (int)match.engineStateInfo["receiver"];
                if (recNum != playerNum && team.players.ContainsKey(recNum))
                {
                    cPlayer rec = team.players[recNum];
                    v3d rp = rec.getPosition(0);
                    return passTo(rec, rp, 0f, 0.3f, false);
                }
            }

            Dictionary<string, object> pass = findBestPass(false);
            // The long ball wins only when strictly better than the best pass.
            Dictionary<string, object> lb = team.longBallScore(this, 2);
            float passScore = pass != null ? (float)pass["score"] : 0f;
            float lbScore = lb != null ? (float)lb["score"] : 0f;
            // A long ball goes at 30° to where the target will be in 1.5 s.
            if (lb != null && lbScore > passScore)
            {
                cPlayer target = (cPlayer)lb["player"];
                return passTo(target, target.getPosition(1.5f), Mathf.Deg2Rad * 30f, (float)lb["errorRadius"], false);
            }
            if (pass != null)
            {
                return passTo((cPlayer)pass["player"], (v3d)pass["pos"], 0f, passError(v3d.xyDistanceTo(getPosition(0), (v3d)pass["pos"])), false);
            }
            // Fallback: the nearest team-mate other than himself and the keeper, where he will be
            // in 0.5 s.
            int[] close = team.getClosestPlayers(getPosition(0), new List<int> { playerNum, keeperNum(team) });
            cPlayer mate = team.players.ContainsKey(close[0]) ? team.players[close[0]] : null;
            if (mate != null && mate != this)
            {
                return passTo(mate, mate.getPosition(0.5f), 0f, passError(v3d.xyDistanceTo(getPosition(0), mate.getPosition(0.5f))), false);
            }
            // With no team-mate at all the ball is cleared.
            return clearance();
        }

        /// <summary>
        /// The keeper has got to the ball (engine state SAVE_COMP): he holds it (then a keeper
        /// kick) or, when it is too hard to hold or forceParry, pushes it away.
        /// </summary>
        public cPlayResult processKeeperMakingSave(bool forceParry, int direction)
        {
            cMatch match = soccerEngine.match;
            cBall ball = match.ball;
            Dictionary<string, object> info = match.engineStateInfo;
            v3d ballPos = ball.getPosition(0);
            float shotSpeed = v3d.length(ball.getVelocity(0));
            // The shot speed recorded at the save is used when present, else the ball's speed now.
            if (info != null && info.ContainsKey("shotSpeed"))
            {
                shotSpeed = (float)info["shotSpeed"];
            }
            bool shot = info != null && info.ContainsKey("shot") && (bool)info["shot"];
            // Example: handling 0.7, command 0.5 against 25 m/s: 0.45 + 0.35 + 0.05 − 0.325 =
            // 0.525.
            float pHold = 0.45f + 0.5f * attributes.handling + 0.1f * attributes.commandOfArea - Mathf.Max(0f, shotSpeed - 12f) * 0.025f;
            // A ball that was not a shot is easier to hold.
            if (!shot)
            {
                pHold += 0.25f;
            }
            pHold = Mathf.Clamp(pHold, 0.1f, 0.97f);

            // forceParry skips the holding roll.
            if (!forceParry && soccerEngine.rand.Float() < pHold)
            {
                // holds it
                PlayerAnimation anim = ballPos.vz > 1.6f ? PlayerAnimation.CATCH_HIGH : (ballPos.vz > 0.6f ? PlayerAnimation.CATCH_MID : PlayerAnimation.CATCH_LOW);
                match.AddPlayerAnimation(this, anim, match.time);
                ball.player = this;
                // Ball height in his hands: from the catch height, kept in 0.2..1.8, to 1.1.
                ball.playerZPos0 = Mathf.Max(0.2f, Mathf.Min(ballPos.vz, 1.8f));
                ball.playerZPos1 = 1.1f;
                isHoldingBall = true;
                standStill();
                // He holds it 1 to 2 s, then KEEPER_KICK_60.
                float t = 1f + soccerEngine.rand.Float();
                return newResult(t, CONST.KEEPER_KICK_60, team.homeAway, playerNum, CONST.NONE,
                    new Dictionary<string, object> { { "type", "keeperKick" } });
            }

            // pushed away, out wide of the goal, or round the post and over the bar
            int dir = team.goalDirection;
            // A given direction sets the side; else the ball's side of the goal.
            float side = direction != 0 ? Mathf.Sign(direction) : (ballPos.vy >= 0 ? 1f : -1f);
            // A ball within 0.3 m of the centre with no direction goes to a random side.
            if (Mathf.Abs(ballPos.vy) < 0.3f && direction == 0)
            {
                side = soccerEngine.rand.Toss();
            }
            // Pushed away at 40% of the shot speed, kept in 4..14 m/s.
            float speed = Mathf.Clamp(shotSpeed * 0.4f, 4f, 14f);
            // Only shots are sent behind, 60% of the time, at 8 m/s or more.
            bool behind = shot && soccerEngine.rand.Float() < 0.6f;
            if (behind)
            {
                speed = Mathf.Max(speed, 8f);
            }
            // A negative forward value sends it towards his own goal line.
            float forward = behind ? -soccerEngine.rand.minMax(0.2f, 0.5f) : soccerEngine.rand.minMax(0.2f, 0.8f);
            float across = side * soccerEngine.rand.minMax(behind ? 1f : 0.6f, behind ? 1.5f : 1f);
            if (behind)
            {
                // only round the post, never back into the goal: wide enough to pass it
                float toLine = Mathf.Max(0.5f, PITCH_X - Mathf.Abs(ballPos.vx));
                float wide = soccerEngine.matchSetup.dimensions.goal.vy * 0.5f + 1.5f;
                // Across is raised so that, over the distance to the line, it clears the post by
                // 1.5 m: 1 m out at y = 0 with a 7.32 m goal and forward 0.3 needs at least 5.16 ×
                // 0.3 = 1.55.
                across = side * Mathf.Max(Mathf.Abs(across), (wide - side * ballPos.vy) * -forward / toLine);
            }
            v3d d = new v3d(dir * forward, across, 0);
            v3d.normalize(d, false);
            // Balls pushed behind rise 3 to 6 m/s, others 1 to 5 m/s.
            v3d vel = new v3d(d.vx * speed, d.vy * speed, behind ? soccerEngine.rand.minMax(3f, 6f) : soccerEngine.rand.minMax(1f, 5f));
            v3d from = new v3d(ballPos.vx, ballPos.vy, Mathf.Max(0f, ballPos.vz));
            // Over the bar shown for balls above 2.2 m.
            match.AddPlayerAnimation(this, ballPos.vz > 2.2f ? PlayerAnimation.OVER_BAR : PlayerAnimation.STANDING_SAVE, match.time);
            // The push is followed as a loose kick, so it may give a corner or be collected.
            return resolveLooseKick(from, vel);
        }

        /// <summary>
        /// Runs with the ball for a second or so along info "direction" (info "standoff": a short
        /// move with nobody tackling). An opponent who gets to him on the way tackles: he wins the
        /// ball, fouls or is beaten.
        /// </summary>
        public cPlayResult dribble(Dictionary<string, object> info)
        {
            cMatch match = soccerEngine.match;
            cBall ball = match.ball;
            v3d pos = getPosition(0);
            v3d dirVec = null;
            // Without a usable direction he goes straight at the goal line.
            if (info != null && info.ContainsKey("direction") && info["direction"] != null)
            {
                dirVec = v3d.clone((v3d)info["direction"]);
            }
            if (dirVec == null)
            {
                dirVec = new v3d(team.goalDirection, 0, 0);
            }
            dirVec.vz = 0;
            // A zero direction also means straight ahead.
            if (v3d.lengthSquared(dirVec) < 0.0001f)
            {
                dirVec = new v3d(team.goalDirection, 0, 0);
            }
            v3d.normalize(dirVec, false);
            bool isStandoff = info != null && info.ContainsKey("standoff");

            // A standoff lasts 0.8 s, a dribble 1 to 1.6 s.
            float dur = isStandoff ? 0.8f : soccerEngine.rand.minMax(1f, 1.6f);
            // Dribbling 0.5 keeps 81% of top speed.
            float speed = maxSpeed() * (0.72f + 0.18f * attributes.dribbling);
            v3d dest = v3d.add(pos, v3d.scale(dirVec, speed * dur, true), true);
            // The end point stays 1 m inside the lines.
            dest = match.clampToPitch(dest, 1f);
            removeRun();
            // Ends with braking at his acceleration.
            float tRun = move(dest, CONST.RUNNING, speed, 0, maxAccel(), 1);
            // The state lasts the dribble time or less if the run ends first, and at least 0.4 s.
            float t = Mathf.Max(0.4f, Mathf.Min(dur, tRun));

            // The ball is at his feet for the whole dribble.
            ball.player = this;
            ball.playerZPos0 = 0;
            ball.playerZPos1 = 0;
            isHoldingBall = false;

            if (!isStandoff)
            {
                cTeam opp = team.getOtherTeam();
                cPlayer tackler = null;
                float tChallenge = 0;
                // Checked every 0.25 s; at the first step where any opponent gets there in time,
                // the fastest one tackles.
                for (float s = 0.25f; s <= t + 0.001f && tackler == null; s += 0.25f)
                {
                    v3d p = getPosition(s);
                    float bestArrive = float.MaxValue;
                    foreach (KeyValuePair<int, cPlayer> kv in opp.teamPos)
                    {
                        cPlayer o = kv.Value;
                        // Keepers only come out for dribbles inside their own area.
                        if (o.teamPos == 1 && !o.inOwnPenaltyArea(p))
                        {
                            continue;
                        }
                        float ta = o.getInterceptPointTime(p);
                        // Arrival at his full speed must be no later than the dribbler's time
                        // there.
                        if (ta <= s && ta < bestArrive)
                        {
                            bestArrive = ta;
                            tackler = o;
                            tChallenge = s;
                        }
                    }
                }
                if (tackler != null)
                {
                    return challenge(tackler, tChallenge);
                }
                // No tackle: the other side's block runs instead.
                opp.block(this, t);
            }
            // He keeps the ball after the run.
            return newResult(t, kEngineState.POSSESSION, team.homeAway, playerNum, cMatchAction.DRIBBLE,
                new Dictionary<string, object> { { "type", "play" } });
        }

        // tackler gets to the dribbling player s seconds on
        private cPlayResult challenge(cPlayer tackler, float s)
        {
            cMatch match = soccerEngine.match;
            v3d point = getPosition(s);
            float dist = v3d.xyDistanceTo(tackler.getPosition(0), point);
            // Only from more than 2.5 m away, 40% of the time.
            bool slide = dist > 2.5f && soccerEngine.rand.Float() < 0.4f;
            SeFixtureInfo.SePlayerInfo d = tackler.attributes;
            float attack = 0.6f * attributes.dribbling + 0.2f * attributes.control + 0.2f * attributes.flair;
            float defend = 0.7f * d.tackling + 0.15f * d.strength + 0.15f * d.positioning;
            // Example: defend 0.7 against attack 0.5 wins 55% of the time; always 15..80%.
            float pWin = Mathf.Clamp(0.45f + 0.5f * (defend - attack), 0.15f, 0.8f);
            // 0.05 + 0.15 × aggression + 0.1 × (1 − tackling), kept in 0.03..0.3.
            float pFoul = Mathf.Clamp(0.05f + 0.15f * d.aggression + 0.1f * (1f - d.tackling), 0.03f, 0.3f);
            // more careful in his own box
            if (tackler.inOwnPenaltyArea(point))
            {
                // Inside his own area 3% of that: 0.15 becomes 0.0045.
                pFoul *= 0.03f;
            }
            // A slide adds 50% to the foul chance (up to 0.45) and 5% to winning, and puts him in
            // a sliding spell.
            if (slide)
            {
                pFoul *= 1.5f;
                pWin += 0.05f;
                tackler.setIndependent(cTeam.indyTypes.SLIDING);
            }
            tackler.removeRun();
            tackler.move(point, 2, tackler.maxSpeed(), s, 0, 1);
            match.AddPlayerAnimation(tackler, slide ? PlayerAnimation.SLIDE_TACKLE : PlayerAnimation.TACKLE, match.time + Mathf.Max(0f, s - 0.3f));

            // One roll decides: below pFoul a foul, then up to pFoul + pWin the ball won, else he
            // is beaten.
            float r = soccerEngine.rand.Float();
            if (r < pFoul)
            {
                return foul(tackler, s, point, slide);
            }
            // The won band starts where the foul band ends.
            if (r < pFoul + pWin)
            {
                // won: cleanly, or knocked loose
                cPlayResult won = possessionResult(tackler, s, cMatchAction.DRIBBLE);
                // 35% of won tackles only knock it loose.
                if (soccerEngine.rand.Float() < 0.35f)
                {
                    won.engineStateInfo["deflect"] = true;
                }
                float rInj = soccerEngine.rand.Float();
                // 5% of won tackles check the dribbler for an injury.
                if (rInj < 0.05f)
                {
                    // play restarts with a free kick to the side of the player who is hurt
                    Dictionary<string, object> restart = new Dictionary<string, object>
                    {
                        { "type", "foul" },
                        { "foulPos", new v3d(point.vx, point.vy, 0) },
                        { "t", match.time + s }
                    };
                    // A lower danger, 15, than a foul.
                    cPlayResult inj = injuryAfterChallenge(tackler, s, point, slide, CONST.FREE_KICK_205, restart, 15f);
                    if (inj != null)
                    {
                        return inj;
                    }
                }
                return won;
            }
            // beaten: he stays down a moment, the dribble goes on
            cRun.addSection(tackler.run, tackler.run.stop + 0.6f, point, new v3d(0, 0, 0));
            // He stays down 0.6 s past his run's end; the dribbler goes on 0.1 to 0.8 s after
            // contact, bounded by his own run.
            float t = Mathf.Max(s + 0.1f, Mathf.Min(run.stop, s + 0.8f));
            return newResult(t, kEngineState.POSSESSION, team.homeAway, playerNum, cMatchAction.DRIBBLE,
                new Dictionary<string, object> { { "type", "play" } });
        }

        // a foul by tackler on this player at point, s seconds on
        private cPlayResult foul(cPlayer tackler, float s, v3d point, bool slide)
        {
            cMatch match = soccerEngine.match;
            v3d foulPos = new v3d(point.vx, point.vy, 0);
            // in the box this player attacks: a penalty
            float x = foulPos.vx * team.goalDirection;
            // The area of the end this player attacks, strictly inside its lines.
            cMatchSetup.cDimensions dims = soccerEngine.matchSetup.dimensions;
            // Inside it a penalty, else a free kick.
            bool inBox = x > PITCH_X - dims.penaltyarea.x && Mathf.Abs(foulPos.vy) < dims.penaltyarea.y * 0.5f;
            int kickState = inBox ? CONST.PENALTY_106 : CONST.FREE_KICK_205;
            float when = match.time + s;
            Dictionary<string, object> kickInfo = new Dictionary<string, object>
            {
                { "type", inBox ? "pen" : "foul" },
                { "foulPos", foulPos },
                { "t", when }
            };

            // the card
            SeFixtureInfo.SePlayerInfo d = tackler.attributes;
            // Example: aggression 0.5, no slide, outside the area: red 0.25%, yellow 7%.
            float pRed = 0.001f + 0.003f * d.aggression + (slide ? 0.003f : 0f);
            float pYellow = 0.03f + 0.08f * d.aggression + (slide ? 0.05f : 0f) + (inBox ? 0.05f : 0f);
            float rc = soccerEngine.rand.Float();
            int cardState = 0;
            if (rc < pRed)
            {
                cardState = CONST.CARD_302;
            }
            else if (rc < pRed + pYellow)
            {
                cTeamStats offStats = soccerEngine.matchStats.teams[tackler.team.homeAway];
                // A player already on a yellow gets CARD_307, others CARD_301.
                cardState = offStats.ycIDs.Contains(tackler.playerNum) ? CONST.CARD_307 : CONST.CARD_301;
            }

            int state = kickState;
            Dictionary<string, object> info = kickInfo;
            // A card wraps the kick: its info carries kickState so the kick follows it.
            if (cardState != 0)
            {
                state = CONST.CARD_305;
                info = new Dictionary<string, object>
                {
                    { "type", "card" },
                    { "t", when },
                    { "playerNum", tackler.playerNum },
                    { "team", tackler.team.homeAway },
                    { "fouledNum", playerNum },
                    { "foulPos", foulPos },
                    { "cardState", cardState },
                    { "kickState", kickState }
                };
            }
            // The result goes to the fouled player's side.
            cPlayResult res = newResult(s, state, team.homeAway, playerNum, CONST.NONE, info);
            // Danger 70 for a slide, 45 otherwise; an injury replaces the foul result.
            cPlayResult inj = injuryAfterChallenge(tackler, s, point, slide, state, info, slide ? 70f : 45f);
            return inj ?? res;
        }

        // an injury to this player from tackler's challenge, played on by foulEs/foulEsi, or null
        private cPlayResult injuryAfterChallenge(cPlayer tackler, float s, v3d point, bool slide, int foulEs, Dictionary<string, object> foulEsi, float danger)
        {
            cInjuryProps props = new cInjuryProps();
            // On the scale of checkForInjury's roll, 1 - r^(1 - danger/100): the more dangerous the
            // challenge, the further below 0.
            props.danger = -Mathf.Clamp(danger * (0.2f + 0.4f * tackler.attributes.aggression), 0f, 100f);
            // A slide catches him lower, at 0.3 instead of 0.6.
            props.height = slide ? 0.3f : 0.6f;
            props.playerHeight = attributes.height;
            props.teamPos = teamPos;
            Dictionary<string, object> inj = checkForInjury(props, this, tackler);
            // Not injured gives null, and the caller plays on with its own result.
            if (!(bool)inj["isInjured"])
            {
                return null;
            }
            // The restart gets a time so it happens when the challenge did.
            if (!foulEsi.ContainsKey("t"))
            {
                foulEsi["t"] = soccerEngine.match.time + s;
            }
            Dictionary<string, object> info = new Dictionary<string, object>
            {
                { "type", "injury" },
                { "t", soccerEngine.match.time + s },
                { "playerNum", playerNum },
                { "team", team.homeAway },
                { "injID", inj["injID"] },
                { "injLen", inj["injLen"] },
                { "foulPos", new v3d(point.vx, point.vy, 0) },
                { "foulEs", foulEs },
                { "foulEsi", foulEsi }
            };
            // The injury carries foulEs and foulEsi, so the foul or free kick can follow it.
            return newResult(s, CONST.INJURY_401, team.homeAway, playerNum, CONST.NONE, info);
        }

        /// <summary>
        /// The way to dribble (a unit vector): towards the opposition goal unless avoidOnly, away
        /// from opponents and the lines.
        /// </summary>
        public v3d findBestDribble(bool avoidOnly)
        {
            v3d pos = getPosition(0);
            int dir = team.goalDirection;
            cTeam opp = team.getOtherTeam();
            v3d toGoal = new v3d(PITCH_X * dir - pos.vx, -pos.vy, 0);
            v3d.normalize(toGoal, false);
            float baseAngle = Mathf.Atan2(toGoal.vy, toGoal.vx);
            v3d best = toGoal;
            float bestScore = float.MinValue;
            // Seven headings around the line to the goal centre: straight first, then ±0.5, ±1 and
            // ±1.5 rad.
            float[] offsets = { 0f, 0.5f, -0.5f, 1f, -1f, 1.5f, -1.5f };
            for (int i = 0; i < offsets.Length; i++)
            {
                float a = baseAngle + offsets[i];
                v3d d = new v3d(Mathf.Cos(a), Mathf.Sin(a), 0);
                v3d p = v3d.add(pos, v3d.scale(d, 6f, true), true);
                // The point 6 m ahead is rated by the nearest opponent at 0.5 s, at most 10 m.
                float space = Mathf.Min(nearestDistance(opp, p, 0.5f), 10f);
                float score = space;
                if (!avoidOnly)
                {
                    // Up to 2 more for going forward: straight ahead with 3 m of space scores 5.
                    score += 2f * d.vx * dir;
                }
                // Within 1.5 m of a line the heading loses 10.
                if (Mathf.Abs(p.vy) > PITCH_Y - 1.5f || Mathf.Abs(p.vx) > PITCH_X - 1.5f)
                {
                    score -= 10f;
                }
                // Ties keep the earlier heading, so straight ahead wins a tie.
                if (score > bestScore)
                {
                    bestScore = score;
                    best = d;
                }
            }
            return best;
        }

        #endregion

        #region Roles

        /// <summary>
        /// The player's role from the team instructions for his slot, when it suits the slot's
        /// position on the formation grid; else that position's first role.
        /// </summary>
        public Tactics.PlayerRoles GetPlayerRole()
        {
            // -1 means no instruction for this slot.
            int role = -1;
            cInstructions inst = team.inst;
            if (inst != null && inst.playerRoles != null && teamPos >= 1 && teamPos <= inst.playerRoles.Length)
            {
                role = inst.playerRoles[teamPos - 1];
            }
            // Slot 1 is always a keeper role.
            if (teamPos == 1)
            {
                return role == (int)Tactics.PlayerRoles.MODERN_KEEPER ? Tactics.PlayerRoles.MODERN_KEEPER : Tactics.PlayerRoles.GOALKEEPER;
            }
            int[] cell = formationCell();
            if (cell == null)
            {
                // Without a cell an outfield role is kept when it lies in the enum after
                // MODERN_KEEPER up to DEEP_LYING_FORWARD; else BOX_TO_BOX.
                if (role > (int)Tactics.PlayerRoles.MODERN_KEEPER && role <= (int)Tactics.PlayerRoles.DEEP_LYING_FORWARD)
                {
                    return (Tactics.PlayerRoles)role;
                }
                return Tactics.PlayerRoles.BOX_TO_BOX;
            }
            // The grid cell gives a tactical position with its list of allowed roles.
            Tactics.TacticalPosition tp = Tactics.GetTacticalPosFromPosition(cell);
            Tactics.PlayerRoles[] allowed = Tactics.AvailableRoles[tp];
            for (int i = 0; i < allowed.Length; i++)
            {
                if ((int)allowed[i] == role)
                {
                    return allowed[i];
                }
            }
            // An instruction not allowed here, or none, gives the first allowed role.
            return allowed[0];
        }

        // 0..1 for the role: "aerial" (in the air), "pace", "tackling", "passing", "shooting"
        public float ratePlayerForRole(string role)
        {
            SeFixtureInfo.SePlayerInfo a = attributes;
            // 1.65 m scores 0, 2.0 m scores 1, 1.85 m about 0.57.
            float tall = Mathf.Clamp01((a.height - 1.65f) / 0.35f);
            switch (role)
            {
                case "aerial":
                    return 0.55f * a.aerialAbility + 0.3f * tall + 0.15f * a.strength;
                case "pace":
                    return a.pace;
                case "tackling":
                    return 0.6f * a.tackling + 0.2f * a.marking + 0.2f * a.strength;
                case "passing":
                    return 0.6f * a.passing + 0.4f * a.longPassing;
                case "shooting":
                    return 0.7f * a.finishing + 0.3f * a.longshots;
            }
            // Any other role is the average of five skills.
            return (a.pace + a.passing + a.tackling + a.finishing + a.positioning) / 5f;
        }

        #endregion
    }
}
