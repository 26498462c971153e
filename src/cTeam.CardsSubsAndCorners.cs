/*
 * Handles several kinds of dead-ball stoppage for a team: cards and send-offs after a foul,
 * substitutions, position swaps and formation changes, and player placement for corners and wide
 * free kicks. The state handlers (processCard, processSendingOff, processInstructions) act only
 * when this team matches the team named in the match state. Each one finishes by writing
 * nextEngineState, nextEngineStateInfo, nextStateTime, nextTeamInPlay and nextPlayerOnBall on the
 * match, so the pause it computes decides when the next state starts. The corner helpers build
 * attacking positions from the match setup corner tables first. Defenders are then paired against
 * those positions, and finally all run speeds are rescaled to a common finish time.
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
        /// Acts only for the team in play. It halts the nearest player and the fouled player,
        /// rearranges both formations around the foul, and stops the ball. It then either walks the
        /// carded player to the referee (engine state 305) or records the card and chooses the
        /// follow-up state from cardState.
        /// </summary>
        public void processCard()
        {
            cMatch match = soccerEngine.match;
            Dictionary<string, object> info = match.engineStateInfo;
            // The card recipient belongs to the other team. Squad calls below use matchNum - 1, so
            // squad indices are zero-based while the players dictionaries are keyed by the number
            // itself.
            int matchNum = (int)info["playerNum"];
            // Starts at one second and grows to the longest formation move, plus extra seconds for
            // some card states.
            float pauseTime = 1f;
            Dictionary<string, object> dic = null;
            int retEs = 0;
            cPlayer player = null;
            v3d foulPos = null;
            cPlayer vPlayer = null;
            cTeam otherTeam = null;

            // For the team not in play the method does nothing, so the stoppage is driven from one
            // side only.
            if (homeAway == match.teamInPlay)
            {
                foulPos = v3d.clone((v3d)info["foulPos"]);
                otherTeam = getOtherTeam();

                // Only the first entry of the returned array is used as the player to halt.
                int[] cpRet = getClosestPlayers(foulPos, new List<int> { 1 }, null, null);
                vPlayer = players[cpRet[0]];
                vPlayer.standStill();

                int fouledNum = (int)info["fouledNum"];
                // The fouled number is looked up on this team and may be missing from players, so
                // the guard avoids a failed lookup.
                if (players.ContainsKey(fouledNum))
                {
                    players[fouledNum].standStill();
                }

                cFormationOptions opts = new cFormationOptions();
                opts.speed = 4;
                // maxTime is set to the running pause before each formation call. Mathf.Max over
                // the returned times then lifts the pause to the slowest move. For example,
                // returned times {0.8, 2.4, 1.1} give a pause of 2.4, which becomes the cap passed
                // to the other team.
                opts.maxTime = pauseTime;
                pauseTime = Mathf.Max(formationToBallPos(foulPos, homeAway, opts));
                opts.maxTime = pauseTime;
                pauseTime = Mathf.Max(otherTeam.formationToBallPos(foulPos, homeAway, opts));
                match.ball.stop();

                // In state 305 the stored info is passed on unchanged and cardState becomes the
                // next engine state. The else branch records the card and defaults to the kick
                // state.
                if (match.engineState == 305)
                {
                    retEs = (int)info["cardState"];
                    dic = info;

                    if (otherTeam.players.ContainsKey(matchNum))
                    {
                        player = otherTeam.players[matchNum];
                        match.referee.standStill();
                        // The carded player is sent to an approach position the referee computes
                        // from the player's current position, after its existing run is dropped.
                        v3d posToDisplayCard = match.referee.getPlayerApproachPos(player.getPosition(0));
                        player.removeRun();
                        player.move(posToDisplayCard, 1, 3, 0, 9, 1);
                    }
                }
                else
                {
                    // Default follow-up is the stored kickState with a fresh foul info carrying
                    // only the type and foul position. The send-off path below replaces both.
                    retEs = (int)info["kickState"];
                    dic = new Dictionary<string, object>
                    {
                        { "type", "foul" },
                        { "foulPos", foulPos }
                    };

                    // This is computed before the card is recorded. Value 307 both records a
                    // yellow through giveYC and is treated as a send-off here.
                    bool isSendOff = (int)info["cardState"] == 302
                        || (int)info["cardState"] == 307;

                    if ((int)info["cardState"] == 301)
                    {
                        otherTeam.squad.giveYC(matchNum - 1, match.time);
                    }
                    else if ((int)info["cardState"] == 307)
                    {
                        otherTeam.squad.giveYC(matchNum - 1, match.time);
                    }
                    else if ((int)info["cardState"] == 302)
                    {
                        otherTeam.squad.sendOff(matchNum - 1, match.time);
                        // Only the 302 case records stoppage time. It uses the goalStoppageTime
                        // setting, logged at the moment the pause ends.
                        match.referee.recordStoppage(match.time + pauseTime,
                            soccerEngine.matchSetup.timings.goalStoppageTime, match.currentPeriod);
                    }

                    if (isSendOff)
                    {
                        if ((int)info["cardState"] == 307)
                        {
                            // A 307 card adds two seconds to the pause, for example 2.4 becomes
                            // 4.4.
                            pauseTime += 2;
                        }

                        // Every send-off moves to state 303 with the original info, so keys such
                        // as playerNum and kickState stay available to the next state.
                        retEs = 303;
                        dic = info;

                        if (otherTeam.players.ContainsKey(matchNum))
                        {
                            player = otherTeam.players[matchNum];
                            player.removeRun();
                            player.standStill();
                            // The player is stopped before the animation is queued at the current
                            // match time.
                            match.AddPlayerAnimation(player, PlayerAnimation.SENT_OFF, match.time);
                        }
                    }
                    else if ((int)info["cardState"] == 306)
                    {
                        // A 306 card adds one second without changing the next state.
                        pauseTime += 1;
                    }
                }
                // Team in play and player on ball carry over unchanged; only the state, its info
                // and its start time change.
                match.nextEngineState = retEs;
                match.nextEngineStateInfo = dic;
                match.nextStateTime = match.time + pauseTime;
                match.nextTeamInPlay = match.teamInPlay;
                match.nextPlayerOnBall = match.playerOnBall;
            }
        }

        /// <summary>
        /// Acts only for the team named in info["team"] rather than the team in play. It clears
        /// pending squad changes, walks the player to the tunnel and withdraws the referee. It then
        /// reforms both teams around the stored foul position and resumes the stored kickState once
        /// the player has left.
        /// </summary>
        public void processSendingOff()
        {
            cMatch match = soccerEngine.match;
            Dictionary<string, object> info = match.engineStateInfo;
            int matchNum = (int)info["playerNum"];
            float pauseTime = 1f;
            Dictionary<string, object> dic = null;
            int retEs = 0;
            cPlayer player = null;

            if (homeAway == (string)info["team"])
            {
                squad.clearPendingChanges();

                retEs = (int)info["kickState"];
                dic = info;
                player = players[matchNum];

                soccerEngine.match.referee.standStill();
                player.removeRun();

                // The pause is at least one second, otherwise the time leavePitch reports for the
                // walk off.
                pauseTime = Mathf.Max(player.leavePitch("tunnel"), pauseTime);

                // The referee's withdrawal is timed to the same pause, so it finishes as the
                // player leaves.
                soccerEngine.match.referee.withdrawFromPos(pauseTime);

                cFormationOptions opts = new cFormationOptions();
                opts.speed = 4;
                // The times returned by these formation moves are ignored, so they do not lengthen
                // the pause.
                formationToBallPos((v3d)info["foulPos"], homeAway, opts);
                getOtherTeam().formationToBallPos((v3d)info["foulPos"], homeAway, opts);

                match.nextEngineState = retEs;
                match.nextEngineStateInfo = dic;
                match.nextStateTime = match.time + pauseTime;
                match.nextTeamInPlay = match.teamInPlay;
                match.nextPlayerOnBall = match.playerOnBall;
            }
        }

        /// <summary>
        /// Turns a formation slot into a ground position with z = 0. Formation tables are laid out
        /// for one playing direction, so the position is mirrored with flipCoords when
        /// goalDirection is negative.
        /// </summary>
        public v3d getFormationPos(int teamPos, v2d[] formation)
        {
            if (teamPos < 0 || teamPos >= formation.Length)
            {
                squad.testPendingInstructions();
            }
            v3d pos = new v3d(formation[teamPos].x, formation[teamPos].y, 0);
            if (goalDirection < 0)
                pos = flipCoords(pos, true);
            return pos;
        }

        /// <summary>
        /// Calculates which positions the players should run to when coming on during a kick off.
        /// </summary>
        public v2d[] getSubOnPositions()
        {
            // Picks the reference point the formation is built around from the state that was
            // active before instructions began. Penalty-type states use the penalty spot opposite
            // the in-play team's dirIndex, state 101 uses the team's own half, and the remaining
            // states use the stored pPos, the centre, the foul position or the ball.
            cMatch match = soccerEngine.match;
            Dictionary<string, object> es = match.engineStateInfo;
            int preInstES = (int)es["preInstEs"];
            Dictionary<string, object> preInstESi = (Dictionary<string, object>)(es["preInstEsi"]);

            v2d[] pos = null;
            string tip = match.teamInPlay;

            switch (preInstES)
            {
                case 104:
                case 110:
                case 72:
                    cTeam thisTeam = match.teams[tip];
                    v3d penSpot = soccerEngine.places.penaltySpot[1 - thisTeam.dirIndex];
                    thisTeam.getCornerTaker((v3d)(preInstESi["pPos"]));
                    pos = formationToPos(penSpot, match.teamInPlay, 0);
                    break;
                case 101:
                    pos = formationToOwnHalf(formationMetres);
                    break;
                case 102:
                case 107:
                    pos = formationToPos((v3d)(preInstESi["pPos"]), match.teamInPlay, 0);
                    break;
                case 103:
                case 108:
                    pos = formationToPos(new v3d(0, 0, 0), match.teamInPlay, 0);
                    break;
                case 205:
                    pos = formationToPos((v3d)(preInstESi["foulPos"]), match.teamInPlay, 0);
                    break;
                case 112: // IN_GOAL
                // States 112 and any unlisted states build the formation around the ball's current
                // position.
                default: // Default covers the halftime case.
                    pos = formationToPos(match.ball.getPosition(0), match.teamInPlay, 0);
                    break;
            }
            return pos;
        }

        /// <summary>
        /// Runs a small state machine for one team's instructions. State 504 brings on substitutes
        /// and runs swaps. States 505 and 507 go to 508 when instChanges is present and to 503
        /// otherwise, and 506 just steps to 507. State 508 applies a formation change, 509 pauses
        /// briefly then moves to 503, and 502/503 hand over to the other team or return to the
        /// pre-instruction state.
        /// </summary>
        public void processInstructions()
        {
            cMatch match = soccerEngine.match;
            int state = match.engineState;
            Dictionary<string, object> es = match.engineStateInfo;
            float pauseTime = 3f;

            int preInstES = 0;

            Dictionary<string, object> esi = es;
            // Unhandled states keep this default, so the next state would be 504 again.
            int retEs = 504;
            bool hasPendingInstructions = false;
            cPlayer p = null;
            cPlayer vPlayer = null;
            int ind = 0;
            int pNum = 0;
            v3d currentPos = null;
            v3d nextPos = null;
            cRun run = null;
            cRun run2 = null;
            cRun someRun = null;
            cRun lastRun = null;
            float pendingTime = match.time + pauseTime;
            v2d[] pos = null;
            cTeam otherTeam = null;

            // es["team"] names the team currently applying instructions. The 502/503 branch can
            // hand this key to the other team, so the next call runs on the other cTeam.
            if (homeAway == (string)es["team"])
            {
                preInstES = (int)es["preInstEs"];
                Dictionary<string, object> preInstESi = (Dictionary<string, object>)es["preInstEsi"];

                List<int> playersOff;
                List<int> playersOn;
                // These are read before the switch. In 502/503 they are replaced with new lists
                // built for the other team.
                List<int> swapsOff = (List<int>)es["swapsOff"];
                List<int> swapsOn = (List<int>)es["swapsOn"];

                switch (state)
                {
                    case 504: // IT_PENDING_SUB

                        pos = getSubOnPositions();

                        float approachTime = 0; // For working out when the player meets the ball during a foul.
                        float meetTimeMin = 1000f; // For working out when the player meets the ball during a foul.

                        // The line-up holds zero-based squad numbers in team-position order, so
                        // IndexOf(toPNumber - 1) gives the incoming player's slot, or -1 when
                        // absent.
                        List<int> line_up = (List<int>)es["lineUp"];

                        playersOff = (List<int>)es["playersOff"];
                        playersOn = (List<int>)es["playersOn"];

                        int subLength = playersOff.Count;
                        for (ind = 0; ind < subLength; ind++)
                        {
                            pNum = playersOff[ind];
                            int toPNumber = playersOn[ind];

                            // The incoming player comes from playerCache and is added to players.
                            // The outgoing player is only flagged off the pitch here and stays in
                            // the dictionary.
                            p = playerCache[toPNumber];
                            p.initState(); // Must initialise before running.
                            players[toPNumber] = p;
                            p.onPitch = true;

                            vPlayer = players.ContainsKey(pNum) ? players[pNum] : null;
                            if (vPlayer != null)
                                vPlayer.onPitch = false;

                            // Check which team position the incoming player should go to.
                            int tPos = line_up.IndexOf(toPNumber - 1);
                            v3d formationTPosPos = new v3d(0, 0, 0);
                            if (tPos < pos.Length)
                            {
                                formationTPosPos = getFormationPos(tPos, pos);
                            }

                            // When the outgoing player is present and available, the incoming
                            // player takes over his current spot. Otherwise the incoming player
                            // goes to the formation slot and no exit run is made.
                            if (vPlayer != null && squad.isAvailable(pNum - 1))
                            {
                                run = mov.subApproachPitch(goalDirection, true);
                                v3d oldPlayerStartingPos = vPlayer.getPosition(0);
                                formationTPosPos = v3d.clone(oldPlayerStartingPos);
                                // Keeps the entry point inside the touchlines. For example, vy =
                                // -41 becomes -37, while vy = 38 is left alone.
                                if (Mathf.Abs(formationTPosPos.vy) > 39f)
                                {
                                    formationTPosPos.vy = Mathf.Sign(formationTPosPos.vy) * 37f;
                                }
                                // The outgoing player waits until the incoming player's approach
                                // ends, walks to the sub entrance, then makes the off-side
                                // approach run.
                                cRun offStandRun = cMovement.standStill(oldPlayerStartingPos, run.stop);
                                cRun offLeaveRun = mov.leaveOrEnterPitch(oldPlayerStartingPos, "subEntrance",
                                    vPlayer.team.goalDirection, mov.randSpeed("sprint"), false);
                                // The incoming player stands at the entrance until the outgoing
                                // player reaches it, then sprints on to the taken-over position.
                                someRun = cMovement.standStill(soccerEngine.places.subEntrance[dirIndex], offLeaveRun.stop);
                                run2 = mov.leaveOrEnterPitch(formationTPosPos, "subEntrance",
                                    p.team.goalDirection, mov.randSpeed("sprint"), true);
                                cRun offApproachRun = mov.subApproachPitch(goalDirection, false);

                                // Both players must have reached the entrance before they meet.
                                // approachTime keeps the latest meeting across all subs and
                                // meetTimeMin the earliest. With no subs they stay at 0 and 1000.
                                float meetTime = Mathf.Max(offLeaveRun.stop, run.stop);
                                approachTime = Mathf.Max(approachTime, meetTime);
                                meetTimeMin = Mathf.Min(meetTimeMin, meetTime);

                                lastRun = cRun.combine(new List<cRun> { run, someRun, run2 });
                                cRun offRun = cRun.combine(new List<cRun> { offStandRun, offLeaveRun, offApproachRun });

                                p.setRun(lastRun);
                                vPlayer.setRun(offRun);
                                p.showNameOverride = true;
                                vPlayer.showNameOverride = true;
                                // The pause covers the longest combined run. It starts from a
                                // three-second floor.
                                pauseTime = Mathf.Max(pauseTime, Mathf.Max(lastRun.stop, offRun.stop));
                            }
                            else
                            {
                                run = mov.subApproachPitch(goalDirection, true);
                                // Without an outgoing player, the incoming player waits a fixed
                                // second at the entrance and then jogs in rather than sprints.
                                someRun = cMovement.standStill(soccerEngine.places.subEntrance[dirIndex], 1f);
                                run2 = mov.leaveOrEnterPitch(formationTPosPos, "subEntrance",
                                    p.team.goalDirection, mov.randSpeed("jog"), true);

                                approachTime = Mathf.Max(approachTime, run.stop);
                                meetTimeMin = Mathf.Min(meetTimeMin, run.stop);

                                lastRun = cRun.combine(new List<cRun> { run, someRun, run2 });
                                p.setRun(lastRun);
                                p.showNameOverride = true;
                                pauseTime = Mathf.Max(pauseTime, lastRun.stop);
                            }
                        }

                        // The meeting window is stored in the current info so later states can
                        // read it.
                        esi["meetTimeMin"] = meetTimeMin;
                        esi["meetTimeMax"] = approachTime;

                        subLength = swapsOff.Count;
                        for (ind = 0; ind < subLength; ind++)
                        {
                            pNum = swapsOff[ind];
                            int toPNumber = swapsOn[ind];

                            // Each swapping player jogs to his partner's current position. If the
                            // partner is not in players, the target is the player's own position,
                            // giving a zero-length run.
                            if (players.ContainsKey(pNum))
                            {
                                vPlayer = players[pNum];

                                currentPos = vPlayer.getPosition(0);

                                if (players.ContainsKey(toPNumber))
                                {
                                    nextPos = players[toPNumber].getPosition(0);
                                }
                                else
                                {
                                    nextPos = players[pNum].getPosition(0);
                                }

                                cRun swapRun = cMovement.createRunFromTo(currentPos, nextPos, mov.randSpeed("jog"));
                                vPlayer.setRun(swapRun);
                                vPlayer.showNameOverride = true;
                                pauseTime = Mathf.Max(pauseTime, swapRun.stop);
                            }
                        }

                        // When the pre-instruction state is 212, the pause is cut to 0.1 seconds
                        // whatever the runs need.
                        if (preInstES == 212)
                        {
                            pauseTime = 0.1f;
                        }

                        pendingTime = match.time + pauseTime;
                        // The squad changes are applied with the pending time, then a stoppage of
                        // subStoppageTime is logged at that same time.
                        squad.doPendingInstructions(pendingTime);

                        match.referee.recordStoppage(pendingTime, soccerEngine.matchSetup.timings.subStoppageTime, match.currentPeriod);

                        retEs = 505;
                        break;
                    case 505: // IT_PENDING_SWAP

                        if (preInstES == 212)
                        {
                            // For a 212 restart everyone is stood still and the pause is shortened
                            // to 0.1 seconds.
                            standstill(null, 0f);
                            pauseTime = 0.1f;
                            pendingTime = match.time + pauseTime;
                        }

                        if (esi.ContainsKey("instChanges"))
                        {
                            retEs = 508;
                        }
                        else
                        {
                            retEs = 503;
                        }
                        break;
                    case 506:
                        retEs = 507;
                        break;
                    case 507: // IT_PENDING_SWAP2
                        if (esi.ContainsKey("instChanges"))
                        {
                            retEs = 508;
                        }
                        else
                        {
                            retEs = 503;
                        }
                        break;
                    case 508: // IT_PENDING_CH

                        // A value of -1 means there is no formation change. In that case only
                        // pending squad instructions are applied.
                        if ((int)es["instChanges"] > -1)
                        {
                            v3d ballPos = match.ball.getPosition(0);

                            // The reference point follows the same mapping by pre-instruction
                            // state as getSubOnPositions, and falls back to the ball for other
                            // states.
                            if (preInstES == 102 || preInstES == 107)
                            {
                                ballPos = (v3d)(preInstESi["pPos"]);
                            }
                            else if (preInstES == 104 || preInstES == 110 || preInstES == 72)
                            {
                                cTeam tip_team = match.teams[match.teamInPlay];
                                otherTeam = tip_team.getOtherTeam();
                                ballPos = soccerEngine.places.penaltySpot[1 - tip_team.dirIndex];
                            }
                            else if (preInstES == 103 || preInstES == 108)
                            {
                                ballPos = new v3d(0, 0, 0);
                            }
                            else if (preInstES == 205)
                            {
                                ballPos = (v3d)(preInstESi["foulPos"]);
                            }

                            int instChanges = (int)es["instChanges"];
                            if (instChanges > -1)
                            {
                                setFormation(instChanges);
                            }

                            if (preInstES == 212)
                            {
                                // Half starts use kick-off layout 0 and other 212 restarts use 1.
                                // The pause then ends up fixed at 0.1 seconds.
                                int kt = 1;
                                if (match.halfStart)
                                    kt = 0;
                                float[] tdb = new float[1];
                                returnPlayersToKickOffPositions(kt, match.teamInPlay, tdb, false);
                                pauseTime = Math.Max(pauseTime, tdb[0]);
                                pauseTime = 0.1f;
                            }
                            else
                            {
                                // Other restarts rebuild the formation around the chosen point and
                                // wait for the slowest move.
                                v2d[] ret = formationToPos(ballPos, match.teamInPlay, 0);
                                pauseTime = Mathf.Max(pauseTime, moveToFormation(ret));
                            }
                        }

                        pendingTime = match.time + pauseTime;
                        // Any instructions still pending after the formation change are applied
                        // with the new pending time.
                        if (squad.hasPendingInstructions())
                        {
                            squad.doPendingInstructions(pendingTime);
                        }

                        retEs = 509;
                        break;
                    case 509:
                        // A quarter-second settling pause before the hand-over check in 503.
                        pauseTime = 0.25f;
                        retEs = 503;
                        break;
                    case 502: // This is the state you should be in when doing instructions.
                    case 503: // This can be used instead of 502, which indicates a finished call.

                        // The half-second minimum keeps changes from appearing instantly when
                        // nothing else moves.
                        pauseTime = 0.5f; // Just to make the changes not happen instantly.
                        otherTeam = getOtherTeam();

                        // The other team is offered its own instructions only if it has pending
                        // ones and is not already recorded as done.
                        if ((string)es["doneTeam"] != otherTeam.homeAway && match.squads[otherTeam.homeAway].hasPendingInstructions())
                        {
                            cSquad otherSquad = match.squads[otherTeam.homeAway];
                            cSquad.cPendingRes rt2 = otherSquad.testPendingInstructions();

                            playersOff = new List<int>();
                            playersOn = new List<int>();
                            swapsOff = new List<int>();
                            swapsOn = new List<int>();
                            if (rt2.success == false)
                            {
                                // A failed test clears an AI squad's changes. A human squad keeps
                                // them, but none are applied now, and play returns to the
                                // pre-instruction state.
                                if (otherSquad.isAI == true)
                                {
                                    otherSquad.clearPendingChanges();
                                }
                            }
                            else
                            {
                                for (pNum = 0; pNum < rt2.subs[0].Count; pNum++)
                                {
                                    playersOff.Add(rt2.subs[0][pNum]);
                                    playersOn.Add(rt2.subs[1][pNum]);
                                }

                                for (pNum = 0; pNum < rt2.swaps[0].Count; pNum++)
                                {
                                    swapsOff.Add(rt2.swaps[0][pNum]);
                                    swapsOn.Add(rt2.swaps[1][pNum]);
                                }

                                line_up = new List<int>();
                                // Only the first 11 line-up entries are copied, matching the
                                // eleven team positions.
                                for (ind = 0; ind < 11; ind++)
                                {
                                    line_up.Add(rt2.lineUp[ind]);
                                }

                                hasPendingInstructions = true;

                                // The next state follows a fixed priority: substitutions (504),
                                // then swaps (506), then a formation change (508), otherwise the
                                // plain instructions state (502).
                                if (playersOff.Count > 0)
                                {
                                    retEs = 504;
                                }
                                else if (swapsOff.Count > 0)
                                {
                                    retEs = 506;
                                }
                                else if (rt2.instChanges > -1)
                                {
                                    retEs = 508;
                                }
                                else
                                {
                                    retEs = 502;
                                }

                                // The new info names the other team and carries over doneTeam,
                                // preInstEs and preInstEsi, so play can eventually return to the
                                // state that was interrupted.
                                esi = new Dictionary<string, object>
                                {
                                    { "type", "inst" },
                                    { "team", otherTeam.homeAway },
                                    { "doneTeam", es["doneTeam"] },
                                    { "playersOff", playersOff },
                                    { "playersOn", playersOn },
                                    { "swapsOff", swapsOff },
                                    { "swapsOn", swapsOn },
                                    { "instChanges", rt2.instChanges },
                                    { "preInstEs", es["preInstEs"] },
                                    { "preInstEsi", es["preInstEsi"] },
                                    { "lineUp", line_up }
                                };
                            }
                        }

                        if (!hasPendingInstructions)
                        {
                            // With nothing left to apply, play resumes in the state and info saved
                            // before instructions began.
                            retEs = (int)es["preInstEs"];
                            esi = (Dictionary<string, object>)(es["preInstEsi"]);
                        }

                        break;
                }

                v3d otherTeamBallPos = match.ball.getPosition(0);
                // Except for 212 restarts, both teams reform around the ball after every
                // instruction state.
                if (preInstES != 212)
                {
                    cFormationOptions opts = new cFormationOptions();
                    opts.speed = 4f;
                    match.teams["home"].formationToBallPos(otherTeamBallPos, match.teamInPlay, opts);
                    match.teams["away"].formationToBallPos(otherTeamBallPos, match.teamInPlay, opts);
                }

                match.nextEngineState = retEs;
                match.nextEngineStateInfo = esi;
                match.nextStateTime = match.time + pauseTime;
                match.nextTeamInPlay = match.teamInPlay;
                match.nextPlayerOnBall = match.playerOnBall;
            }
        }

        /// <summary>
        /// Applies half-time changes at once with no pause. Incoming players are initialised before
        /// doPendingInstructions runs, and each substitution is then logged at the floored match
        /// minute. subs[0] holds outgoing and subs[1] incoming numbers, matched by index.
        /// </summary>
        public void halftimeInstructions(cSquad.cPendingRes tactics)
        {
            cMatch match = soccerEngine.match;
            float pauseTime = 0;

            int ind = 0;
            cPlayer p = null;
            float pendingTime = match.time + pauseTime;

            List<int>[] subs = tactics.subs;
            for (ind = 0; ind < subs[1].Count; ind++)
            {
                p = playerCache[subs[1][ind]];
                p.initState();
            }
            squad.doPendingInstructions(pendingTime);

            for (ind = 0; ind < subs[1].Count; ind++)
            {
                match.matchStats.registerSub(homeAway, subs[1][ind], subs[0][ind], Mathf.Floor(match.simTimeToMatchTime(match.time)));
            }
        }

        /// <summary> Attempts to return the requested number if possible, otherwise gets the closest number to kickPos.
        /// Note: If goalDirection==-1 the kick position is flipped.
        /// kickPos is in metres.</summary>
        public int getAvailableDeadBallTaker(int requestedPlayerNum, v3d kickPos, int ignoreNum)
        {
            // Formation coordinates are percentages with 50 at the centre. They are scaled by
            // these spans, so fPos (75, 50) maps to x = 25/100 * 78 = 19.5, y = 0, and fPos (50,
            // 100) maps to y = 52.
            float fieldYRadius = 104f;
            float fieldXRadius = 78f;
            float retDist = float.PositiveInfinity;
            int retPNum = 0;
            int pos = 0;
            // A requested number is honoured only when it is positive and present in players.
            // Otherwise the nearest outfield player is searched.
            if (requestedPlayerNum > 0 && players.ContainsKey(requestedPlayerNum))
            {
                retPNum = requestedPlayerNum;
            }
            else
            {
                // The kick position is mirrored into the formation's own direction so it can be
                // compared with unflipped slots.
                if (goalDirection < 0) kickPos = flipCoords(kickPos, true);

                List<int> playersOnPitch = getPlayersOnPitch(null);
                var numberOfPlayers = playersOnPitch.Count;
                for (int ind = 0; ind < numberOfPlayers; ind++)
                {
                    cPlayer p = players[playersOnPitch[ind]];
                    pos = p.teamPos;
                    // Team position 1 is never chosen.
                    if (pos == 1) continue;

                    // Distance is measured from each player's formation slot, not from his live
                    // position.
                    v2d fPos = formation[pos - 1];
                    v3d realPos = new v3d((fPos.x - 50f) / 100 * fieldXRadius,
                        (fPos.y - 50f) / 100 * fieldYRadius, 0);
                    v3d startBy = v3d.sub(realPos, kickPos, true);
                    float startTime = v3d.length(startBy);
                    // Strict less-than keeps the first nearest player on ties. ignoreNum is
                    // skipped, and 0 is returned if no player qualifies.
                    if (startTime < retDist && p.playerNum != ignoreNum)
                    {
                        retPNum = p.playerNum;
                        retDist = startTime;
                    }
                }
            }

            return retPNum;
        }

        public int getCornerTaker(v3d cornerPos)
        {
            int player = 0;
            int ignoreNum = 0;
            int numberOfPlayers = 0;

            // The managed team uses its chosen right or left corner taker. A negative product of
            // vy and goalDirection selects the left taker, and the +1 converts the stored index
            // into a teamPos key. Other teams pick the player with the highest corners attribute.
            if (homeAway == cMatch.instance.managedTeam)
            {
                int num = inst.cornertakerright + 1;
                if (cornerPos.vy * goalDirection < 0)
                {
                    num = inst.cornertakerleft + 1;
                }
                if (teamPos.ContainsKey(num))
                {
                    player = teamPos[num].playerNum;
                }
                // If the chosen slot is empty, player stays 0 and the nearest available taker is
                // used instead.
                numberOfPlayers = getAvailableDeadBallTaker(player, cornerPos, ignoreNum);
            }
            else
            {
                float corners = -1;
                foreach (KeyValuePair<int, cPlayer> pair in players)
                {
                    cPlayer p = pair.Value;
                    // Strict greater-than keeps the first player found with the top rating.
                    if (p.attributes.corners > corners)
                    {
                        corners = p.attributes.corners;
                        numberOfPlayers = p.playerNum;
                    }
                }
            }
            return numberOfPlayers;
        }

        public string getCornerYHighLow(v3d crossPos, float farCornerY)
        {
            string retStr = "low";
            // A cross is high only above half the far corner's y. For example, with farCornerY =
            // 34, vy = 20 is high, while vy = 17 or any negative vy is low.
            if (crossPos.vy > farCornerY / 2)
            {
                retStr = "high";
            }
            return retStr;
        }

        public Dictionary<int, v3d> getCornerPreferredAttackingPositions(int takerNum, int cornerDetailsType, v3d ballPos, int goalDirection)
        {
            cMatch match = soccerEngine.match;
            int cornerIdx = 0;
            List<cMatchSetup.cCorner> setupCorners = soccerEngine.matchSetup.corners;
            float maxXCoord = 50.5f;

            // Falls back to the first corner layout when the state has no cornerIdx.
            if (match.engineStateInfo.ContainsKey("cornerIdx"))
            {
                cornerIdx = (int)(match.engineStateInfo["cornerIdx"]);
            }
            List<cMatchSetup.cCornerPlayer> players = setupCorners[cornerIdx].players;
            Dictionary<int, v3d> retDic = new Dictionary<int, v3d>();

            v3d playerPos = null;
            cMatchSetup.cCornerPos pos = null;
            foreach (var part in this.teamPos)
            {
                var p = part.Value;
                // The goalkeeper slot and the taker are left out of the returned dictionary.
                if (p.playerNum == takerNum || p.teamPos == 1) continue;
                // Layout entries start at team position 2, so teamPos 2 reads entry 0. The column
                // is chosen by cornerDetailsType.
                pos = players[p.teamPos - 2].pos[cornerDetailsType];
                playerPos = getPosFromRel(pos, ballPos, goalDirection);
                // Adds a random offset of up to 3.5 so repeated corners do not line up
                // identically.
                playerPos = v3d.add(playerPos, soccerEngine.rand.randXY(soccerEngine.rand.Float() * 3.5f), false);
                // Clamps x to the attacking goal line. For example, with goalDirection -1 and vx
                // -51.2, the product 51.2 exceeds 50.5, so vx becomes -50.5.
                if (playerPos.vx * goalDirection > maxXCoord)
                {
                    playerPos.vx = goalDirection * maxXCoord;
                }
                retDic.Add(p.playerNum, playerPos);
            }
            return retDic;
        }

        /// <summary>
        /// Converts a layout entry, an offset from the penalty spot, front post or back post, into
        /// a pitch position for the end given by goalDirection.
        /// </summary>
        public v3d getPosFromRel(cMatchSetup.cCornerPos posDetails, v3d ballPos, int goalDirection)
        {
            cPlaces places = soccerEngine.places;
            float absY = 0;
            float absX = 0;
            float x = posDetails.x;
            float y = posDetails.y;
            bool bind = ballPos.vy > 0;
            int relPos = posDetails.rel;

            if (goalDirection > 0)
            {
                x = -x;
            }
            // With the ball on the positive-y side, front-post and back-post references are
            // exchanged. For example, rel 2 with ball vy 10 reads the back post.
            if (bind && relPos == 2)
            {
                relPos = 3;
            }
            else if (bind && relPos == 3)
            {
                relPos = 2;
            }
            // Maps goalDirection -1 to index 0 and +1 to index 1. Any rel value other than 1 to 3
            // leaves the reference at the origin.
            int thnk = (goalDirection + 1) / 2;
            v3d relSpot = new v3d(0, 0, 0);
            if (relPos == 1)
            {
                relSpot = places.penaltySpot[thnk];
            }
            else if (relPos == 2)
            {
                relSpot = places.frontPost[thnk];
            }
            else if (relPos == 3)
            {
                relSpot = places.backPost[thnk];
            }

            absX = relSpot.vx + x;
            int plusMinus = 1;
            // plusYDir -1 is treated as 1.
            if (posDetails.plusYDir != -1)
            {
                plusMinus = posDetails.plusYDir;
            }
            // The first pair of cases mirrors y by ball side and the second by this team's own
            // goalDirection field, not the parameter. The modes are exclusive, so y is mirrored at
            // most once.
            if ((plusMinus == 1 && bind) || (plusMinus == 3 && !bind))
            {
                y = -y;
            }
            if ((plusMinus == 2 && this.goalDirection > 0) || (plusMinus == 0 && this.goalDirection < 0))
            {
                y = -y;
            }
            absY = relSpot.vy + y;

            return new v3d(absX, absY, 0);
        }

        public List<int> getBestAerialPlayers(bool attacking)
        {
            Dictionary<int, float> dic = new Dictionary<int, float>();
            foreach (var part in teamPos)
            {
                var p = part.Value;
                if (p.teamPos == 1) continue;
                float rating = p.ratePlayerForRole("aerial");
                // When defending, the aerial rating of type-2 players is cut by a quarter, for
                // example 80 becomes 60.
                if (!attacking && p.type == 2)
                {
                    rating *= 0.75f;
                }
                dic.Add(p.playerNum, rating);
            }
            List<KeyValuePair<int, float>> list = dic.ToList();
            // Sorts by rating in ascending order, so index 0 holds the lowest-rated outfield
            // player.
            list.Sort(delegate (KeyValuePair<int, float> pair1, KeyValuePair<int, float> pair2)
            {
                return pair1.Value.CompareTo(pair2.Value);
            });
            List<int> retList = new List<int>();
            for (int ind = 0; ind < list.Count; ind++)
            {
                retList.Add(list[ind].Key);
            }

            return retList;
        }

        public Dictionary<int, v3d> getCornerPreferredDefendingPositions(int cornerDetailsType, string cornerYHighLow,
            Dictionary<int, v3d> preferredAttackingPositions, v3d ballPos, int goalDirection)
        {
            cMatchSetup.cDimensions dim = soccerEngine.matchSetup.dimensions;
            float maxX = 50.5f;
            v3d playerPos = null;
            int pNum = 0;

            List<int> bestAttackers = getOtherTeam().getBestAerialPlayers(true);
            List<int> bestDefenders = getBestAerialPlayers(false);

            Dictionary<int, v3d> retDic = new Dictionary<int, v3d>();

            int i = 0;
            // Each marker stands 2 units along x from his attacker, reversed when this team's
            // goalDirection is negative. He also stands 0.5 along y, with the y sign positive for
            // high crosses.
            float xChange = -2;
            float yChange = -0.5f;

            if (cornerYHighLow == "high") yChange = -yChange;
            if (this.goalDirection < 0) xChange = -xChange;

            // Defenders are paired with attackers in list order. A defender is used only when the
            // attacker has a preferred position.
            for (int ind = 0; ind < bestAttackers.Count; ind++)
            {
                if (bestDefenders.Count > ind)
                {
                    pNum = bestDefenders[i];

                    int att = bestAttackers[ind];
                    if (preferredAttackingPositions.ContainsKey(att))
                    {
                        var attPos = preferredAttackingPositions[att];
                        playerPos = v3d.clone(attPos);
                        playerPos.vy += yChange;
                        playerPos.vx += xChange;
                        playerPos = v3d.add(playerPos, soccerEngine.rand.randXY(soccerEngine.rand.Float() * 2.5f), false);
                        if (playerPos.vx * goalDirection > maxX)
                        {
                            playerPos.vx = goalDirection * maxX;
                        }

                        // The random offset here is smaller than the attackers' 3.5. x is clamped
                        // with the goalDirection parameter.
                        retDic.Add(pNum, playerPos);
                        i++;
                    }
                }
            }

            // Defenders left over after marking take the fixed defence layout positions in order.
            if (i < bestDefenders.Count)
            {
                List<List<cMatchSetup.cCornerPos>> defencePositionsList = soccerEngine.matchSetup.cornerDefencePos;
                int defencePos = 0;
                for (int defenderInd = i; defenderInd < bestDefenders.Count; defenderInd++)
                {
                    cMatchSetup.cCornerPos pos = defencePositionsList[defencePos][cornerDetailsType];
                    playerPos = getPosFromRel(pos, ballPos, goalDirection);
                    pNum = bestDefenders[defenderInd];
                    retDic.Add(pNum, playerPos);
                    defencePos++;
                }
            }


            // Except for layout type 2, any position inside the corner wall distance is pushed
            // onto a circle of that radius around the ball. Each further one is rotated by a
            // growing angle, and the first stays along the y axis. The position objects in the
            // dictionary are changed in place.
            if (cornerDetailsType != 2)
            {
                string corn = soccerEngine.match.getCorner(ballPos);
                float yWall = dim.cornerwall;
                if (cornerYHighLow == "high") yWall = -yWall;
                v3d yVec = new v3d(0, yWall, 0);
                v3d newVec = null;
                int outInd = 0;
                foreach (var pair in retDic)
                {
                    v3d p = pair.Value;
                    bool isTooClose = tooCloseToDeadBall(dim.cornerwall, ballPos, p);
                    if (isTooClose)
                    {
                        float angle = Mathf.PI / numStarting / 2 * outInd;
                        // The rotation is reversed at these two corners, so players fan out on the
                        // correct side of the ball.
                        if (corn == "topLeft" || corn == "bottomRight")
                        {
                            angle = -angle;
                        }
                        newVec = v3d.rotateXY(yVec, angle, true);
                        v3d withBall = v3d.add(ballPos, newVec, true);

                        p.vx = withBall.vx;
                        p.vy = withBall.vy;
                        outInd++;
                    }
                }
            }

            return retDic;
        }

        /// <summary>
        /// Doesn't account for higher in the air balls that might not actually encroach on the corner wall 
        /// but allows leniency.
        /// </summary>
        public bool tooCloseToDeadBall(float minDist, v3d ballPos, v3d playerPos)
        {
            // Comparing squared distances avoids a square root. For example, minDist 10 becomes
            // 9.9, so a player at 9.95 (squared 99.0 against 98.01) is not too close.
            float leniency = 0.1f;
            minDist -= leniency;
            if (v3d.distSquared(playerPos, ballPos) < minDist * minDist)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Preps stuff for the corner so players can run at positions while taker crosses it.
        /// </summary>
        public float prepareCorner(v3d exitPos, int[] boundaryInfo)
        {
            // Moves the corner taker according to the engine state and places both teams from the
            // corner tables. It then rescales all runs to the later of the taker's time and the
            // team moves, and returns the taker's time.
            cMatch match = soccerEngine.match;
            int es = match.engineState;

            cBall ball = match.ball;

            cPlaces places = soccerEngine.places;

            float thisTimeVal = 0;
            float maxTime = 0;
            float halfFieldLength = 52f;
            cTeam otherTeam = getOtherTeam();

            // Index 0 is passed on as the corner position for taker choice. Index 1 is the point
            // around which players are arranged and where state 72 places the ball.
            v3d[] cornerPositions = getCornerKickBallAndKickerPos(boundaryInfo, exitPos);
            string cornerYHighLow = getCornerYHighLow(exitPos, places.corner.vy);
            int takerNum = getCornerTaker(cornerPositions[0]);
            cPlayer pTaker = players[takerNum];

            float retTime = 0.1f;

            int cornerDetailsType = getCornerDetailsType(match.engineState);

            // In 104 the ball is kicked along its current velocity and the taker jogs to intercept
            // it. If no intercept is found, the ball position at the fallback time is used.
            if (es == 104)
            {
                v3d tBallPos = match.ball.getPosition(0);
                v3d tBallVelocity = match.ball.getVelocity(0);
                p3d bPos = new p3d(tBallPos, tBallVelocity);
                match.ball.kick(bPos, true, true);
                float timeStep = 0.0333333f;
                float interceptTime = SIDE_WEIGHT;
                v3d interceptPos = null;
                v3d[] points = bPos.genPoints(match.ball, 2f, timeStep, true);
                List<int> indicies = p3d.prunePoints(points, ball.posListLength, true);
                float time = pTaker.interceptPointList(indicies, points, indicies.Count - 1, timeStep, 0, mov.jogSpeed);
                if (time >= 0)
                {
                    // time is an index into the pruned points, converted to seconds by timeStep.
                    // For example, a point index of 45 gives about 1.5 seconds.
                    int intercept = indicies[(int)time];
                    interceptTime = intercept * timeStep;
                    interceptPos = match.ball.getPosition(interceptTime);
                }
                else
                {
                    interceptPos = match.ball.getPosition(interceptTime);
                }
                retTime = pTaker.move(interceptPos, 1, mov.jogSpeed, 0, 0, 1);
            }
            else if (es == 110)
            {
                // In 110 the taker carries the ball, with its height set from 1.2 at the taker,
                // and walks to index 1.
                ball.player = pTaker;
                ball.playerZPos0 = ball.getPosition(0).vz;
                ball.playerZPos1 = 1.2f;
                pTaker.startVelocity = new v3d(0, 0, 0);
                pTaker.move(new v3d(cornerPositions[1].vx, cornerPositions[1].vy, 0),
                    1, mov.randSpeed("jog"), 0, 9, 1);
                retTime = pTaker.run.stop;
            }
            else if (es == 72)
            {
                ball.player = null;
                ball.move(new v3d(cornerPositions[1].vx, cornerPositions[1].vy, 0));
                v3d vecOut = v3d.clone(cornerPositions[0]);
                // The taker moves slightly beyond index 0, scaled 3% in x and 2% in y.
                vecOut.vx *= 1.03f;
                vecOut.vy *= 1.02f;
                retTime = pTaker.move(vecOut, 1, mov.randSpeed("jog"), 0, 0, 1);
            }
            else if (es == 204)
            {
                retTime = pTaker.move(cornerPositions[0], 1, mov.randSpeed("sprint"), 0, 0, 1);
            }
            else if (es == 9)
            {
                v3d vecOut = v3d.clone(cornerPositions[0]);
                // In state 9 the taker goes only part-way toward index 0 at speed 6, and his run
                // is set to stop at nine seconds.
                vecOut.vx *= 0.85f;
                vecOut.vy *= 0.7f;
                retTime = pTaker.move(vecOut, 1, 6f, 0, 0, 1);
                cRun.stopAtEnd(pTaker.run, 9f);
            }

            Dictionary<int, v3d> preferredAttackingPositions = getCornerPreferredAttackingPositions(takerNum, cornerDetailsType, cornerPositions[1], goalDirection);
            Dictionary<int, v3d> preferredDefendingPositions = otherTeam.getCornerPreferredDefendingPositions(cornerDetailsType, cornerYHighLow, preferredAttackingPositions, cornerPositions[1], goalDirection);

            thisTimeVal = moveMulti(preferredAttackingPositions, 0f);
            if (cornerDetailsType == 2)
            {
                // Layout type 2 appends two extra runs for the attackers after the first moves.
                thisTimeVal = moveMultiAppendHack(preferredAttackingPositions, 2f, 4f, 0.25f, 0.75f);
                thisTimeVal = moveMultiAppendHack(preferredAttackingPositions, 0f, 0f, 0.6f, 1f);
            }
            maxTime = Mathf.Max(thisTimeVal, maxTime);

            thisTimeVal = otherTeam.moveMulti(preferredDefendingPositions, 0f);
            maxTime = Mathf.Max(thisTimeVal, maxTime);


            if (cornerDetailsType == 0 || cornerDetailsType == 1)
            {
                // Other layout types also send the defending team's position-1 player to the
                // centre of the goal line at x = ±51.5. His run is scaled to finish with the
                // slowest move.
                cPlayer a7Player = otherTeam.teamPos[1];
                float goalLineX = (halfFieldLength - 0.5f) * -otherTeam.goalDirection;
                thisTimeVal = a7Player.move(new v3d(goalLineX, 0, 0), 1, mov.randSpeed("jog"), 0, 0, 1);
                maxTime = Mathf.Max(thisTimeVal, maxTime);
                a7Player.runFromFormation = true;
                cRun.scale(a7Player.run, maxTime / a7Player.run.stop);
            }

            // The later of the taker's time and the team moves sets the common end, for example
            // 2.1 and 3.4 give 3.4.
            if (retTime > maxTime)
            {
                match.adjustRunSpeeds(retTime);
            }
            else
            {
                match.adjustRunSpeeds(maxTime);
            }

            teamPos[1].standStill();

            return retTime;
        }


        /// <summary>
        /// Places attackers and defenders for a wide free kick from the same corner tables,
        /// excluding the player on the ball. Unlike prepareCorner it moves no taker and returns the
        /// team move time.
        /// </summary>
        public float wideFreeKickPositioning(v3d crossPos)
        {
            cMatch match = soccerEngine.match;

            cPlaces places = soccerEngine.places;

            float thisTimeVal = 0;
            float maxTime = 0;
            float fieldLength = 104f;
            cTeam otherTeam = getOtherTeam();

            int playerRequired = match.playerOnBall;
            float retTime = 0.1f;

            string cornerYHighLow = getCornerYHighLow(crossPos, places.corner.vy);
            int cornerDetailsType = getCornerDetailsType(match.engineState);
            Dictionary<int, v3d> preferredAttackingPositions = getCornerPreferredAttackingPositions(playerRequired, cornerDetailsType, crossPos, goalDirection);
            Dictionary<int, v3d> preferredDefendingPositions = otherTeam.getCornerPreferredDefendingPositions(cornerDetailsType, cornerYHighLow, preferredAttackingPositions, crossPos, goalDirection);

            thisTimeVal = moveMulti(preferredAttackingPositions, 0f);
            maxTime = Mathf.Max(thisTimeVal, maxTime);

            thisTimeVal = otherTeam.moveMulti(preferredDefendingPositions, 0f);
            maxTime = Mathf.Max(thisTimeVal, maxTime);


            if (cornerDetailsType == 0 || cornerDetailsType == 1)
            {
                cPlayer a7Player = otherTeam.teamPos[1];
                // Gives the same ±51.5 goal-line x as prepareCorner, written with the sign folded
                // in differently.
                float goalLineX = (0.5f - fieldLength / 2) * otherTeam.goalDirection;
                thisTimeVal = a7Player.move(new v3d(goalLineX, 0, 0), 1, mov.randSpeed("jog"), 0, 0, 1);
                maxTime = Mathf.Max(thisTimeVal, maxTime);
                cRun.scale(a7Player.run, maxTime / a7Player.run.stop);
            }

            if (retTime > maxTime)
            {
                match.adjustRunSpeeds(retTime);
            }
            else
            {
                match.adjustRunSpeeds(maxTime);
            }

            teamPos[1].standStill();

            return maxTime;
        }

        /// <param name="engineState">match engine state.</param>
        public int getCornerDetailsType(int engineState)
        {
            // Maps engine states to a corner layout column. States not listed use column 0.
            int cornerDetailsType = 0;
            switch (engineState)
            {
                case 66:
                case 72:
                case 104:
                    cornerDetailsType = 0;
                    break;
                case 65:
                case 110:
                case 204:
                    cornerDetailsType = 1;
                    break;
                case 9:
                case 10:
                    cornerDetailsType = 2;
                    break;
            }
            return cornerDetailsType;
        }
    }
}
