/*
 * Runs the match's dead-ball restarts and pre-match sequences as a step-by-step state machine on
 * the shared cMatch. Each process method reads the match's current engineState, moves players or
 * the ball for that step, and writes nextEngineState, nextStateTime, nextTeamInPlay, action,
 * nextPlayerOnBall and nextEngineStateInfo so the match moves on once the computed time has
 * passed. Values such as targetPos, takerNum and waitTime travel between steps in the engine-state
 * dictionary. Most steps act only when this team's homeAway is the team in play. Helpers cover
 * multi-player runs, walking out and handshakes, goal celebrations and formation setup.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace cyberio
{
	public partial class cTeam
	{
		#region MOVEMENT
		/// <summary>
		/// Each key indexes players and each value is that player's target. Players already marked
		/// playerMoved are skipped. The rest jog at a random jog speed, and the method returns the
		/// longest time move reported. The result is 0 for an empty dictionary or when every listed
		/// player has already moved.
		/// </summary>
		public float moveMulti(Dictionary<int, v3d> positions, float decelerate = 0.0f)
		{
			v3d pos = null;
			float time = 0.0f;
			float latest = 0.0f;
			foreach (var item in positions)
			{
				var player = this.players [item.Key];
				if (player.playerMoved == false) {
					pos = item.Value;
					time = player.move (pos, CONST.RUNNING, this.mov.randSpeed ("jog"), decelerate: decelerate);
					// This flag is what selects players for moveMultiAppendHack.
					player.runFromFormation = true;
					if (time > latest) {
						latest = time;
					}
				} 
			}
			return latest;
		}

		/// <summary>
		/// Only players whose runFromFormation is set are changed, for example those sent by
		/// moveMulti. Each target gets a random XY offset sized by a value drawn between minDist
		/// and maxDist, and is kept 4 inside the pitch. A random time between minTime and maxTime
		/// is passed to cRun.chopEnd on the current run before a jog to the new point is appended.
		/// The method returns the largest run.stop among them.
		/// </summary>
		public float moveMultiAppendHack(Dictionary<int, v3d> positions, float minDist, float maxDist, float minTime, float maxTime)
		{
			v3d pos = null;
			float time = 0.0f;
			float latest = 0.0f;
			foreach (var item in positions)
			{
				var player = this.players [item.Key];
				if (player.runFromFormation == true)
				{
					pos = item.Value;
					var rnd = this.soccerEngine.rand.randXY(this.soccerEngine.rand.minMax(minDist, maxDist));
					// With false, the sum is kept in pos, as with every other false-flag add in
					// this file.
					v3d.add(pos, rnd, false);

					//clamp to pitch
					pos = cMatch.instance.clampToPitch(pos, 4.0f);
					var runTime = this.soccerEngine.rand.minMax(minTime, maxTime);
					cRun.chopEnd(player.run, runTime);
					player.run = cMovement.append(player, pos, this.mov.randSpeed("jog"));
					player.runFromFormation = true;
					// Unlike moveMulti, the value compared here is run.stop of the appended run,
					// not a return value of move.
					time = player.run.stop;
					if (time > latest)
					{
						latest = time;
					}
				}
			}
			return latest;
		}

		#endregion

		#region Deadball Processing
		/// <summary>
		/// Keeper distribution with the ball in hand runs in four steps: state 60 picks a target
		/// and walks the keeper, 61 makes a short sprint, 74 knocks the ball ahead onto the
		/// keeper's run, and 12 long-kicks to a team-mate. Steps 60, 61 and 74 each aim the keeper
		/// at a point 5 along the line from their current position towards the stored targetPos,
		/// clamped to the penalty area.
		/// </summary>
		public void processKeeperKick()
		{
			cMatch ss = this.soccerEngine.match;
			// This value is used only as the spread for the default vy case: (rand − 0.5) × 39 ×
			// 1.6 gives ±31.2.
			float jogSpeed = 39f;
			// This is the fallback time passed to the formation call when no branch below matches
			// the state.
			float time = 0.01f;
			// Position 1 of teamPos is used as the keeper throughout this method.
			cPlayer kp = this.teamPos[1];
			int goalDirection = kp.team.goalDirection;

			cTactics tc = this.soccerEngine.match.getTeamTactics(ss.teamInPlay);
			cInstructions inst = tc.inst;
			int attackingStyle = inst.attackingstyle;

			v3d targetPos = null;

			Dictionary<string, object> esi = ss.engineStateInfo;

			if (ss.teamInPlay == this.homeAway)
			{
				if (ss.engineState == 60) {
					//up the ball first
					ss.ball.playerZPos0 = ss.ball.playerZPos1;
					// x is fixed at 15. vy depends on attacking style. AS_ATTACK gives 15..25
					// flipped to a random side. DEFENDLEFT gives −25..−15 and DEFENDRIGHT gives
					// 15..25. CONTROLMID gives ±7.5, and anything else gives ±31.2.
					targetPos = new v3d (15.0f, 0f, 0f);
					switch (attackingStyle) {
					case CONST.AS_ATTACK:
						targetPos.vy = 20f + (this.soccerEngine.rand.Float () - 0.5f) * 10f;
						if (this.soccerEngine.rand.Float () > 0.5f) {
							targetPos.vy *= -1;
						}
						break;
					case CONST.AS_DEFENDLEFT:
						targetPos.vy = -20f + (this.soccerEngine.rand.Float () - 0.5f) * 10f;
						break;
					case CONST.AS_DEFENDRIGHT:
						targetPos.vy = 20f + (this.soccerEngine.rand.Float () - 0.5f) * 10f;
						break;
					case CONST.AS_CONTROLMID:
						targetPos.vy = (this.soccerEngine.rand.Float () - 0.5f) * 15;
						break;
					case CONST.AS_DEFENDMIDDLE:
					default:
						targetPos.vy = (this.soccerEngine.rand.Float () - 0.5f) * jogSpeed * 1.6f;
						break;
					}
					Dictionary<string, object> esi1 = new Dictionary<string, object> ();
					esi1 ["type"] = "keeperKick";
					esi1 ["targetPos"] = targetPos;

					// The keeper position is mapped by pitchPos into the same direction-normalised
					// frame as targetPos. The same call is applied again before move to map the
					// point back.
					v3d tp = v3d.pitchPos (goalDirection, kp.getPosition (0.0f));
					// tp steps 5 towards the target. For example, tp (−45,0) and target (15,20)
					// give a difference (60,20) of length about 63.2, a step of about (4.74,1.58),
					// and a new tp of about (−40.3,1.6).
					v3d v = v3d.sub (targetPos, tp);
					v = v3d.normalize (v);
					v = v3d.scale (v, 5);
					v3d.add (tp, v, false);
					// The margin here is 9, while the later steps use 0.5.
					kp.clampToPenaltyArea (tp, 9f);
					kp.removeRun ();

					// A lower urgency means a longer walk. With urgency 0.5 and a random draw of
					// 0.5, the time is 3 + 2 + 1 = 6 s.
					time = 3f + (1f - this.getUrgency ()) * 4f + this.soccerEngine.rand.Float () * 2f;

					kp.move (v3d.pitchPos (goalDirection, tp), CONST.WALKING, this.soccerEngine.movement.walkSpeed, time);
					ss.nextEngineState = CONST.KEEPER_KICK_61;
					ss.nextStateTime = ss.time + time;
					ss.nextTeamInPlay = ss.teamInPlay;
					ss.action = 0;
					ss.nextPlayerOnBall = kp.playerNum;
					// esi1 carries targetPos, which the later steps read back from
					// engineStateInfo.
					ss.nextEngineStateInfo = esi1;
				}
				else if (ss.engineState == CONST.KEEPER_KICK_61)
				{

					//down the ball
					ss.ball.playerZPos1 = 0.5f;
					targetPos = (v3d)esi["targetPos"];
					v3d tp = v3d.pitchPos (goalDirection, kp.getPosition (0.0f));
					v3d v = v3d.sub (targetPos, tp);
					v = v3d.scale (v3d.normalize(v), 5);
					v3d.add (tp, v, false);
					kp.clampToPenaltyArea (tp, 0.5f);
					kp.removeRun ();
					// The next state is scheduled 0.2 s before the sprint ends, with a floor of
					// 0.1. For example, a sprint time of 0.25 gives 0.05, which is raised to 0.1.
					time = kp.move (v3d.pitchPos (goalDirection, tp), CONST.RUNNING, this.soccerEngine.movement.sprintSpeed);
					time -= 0.2f;
					if (time < 0.1f) {
						time = 0.1f;
					}
					ss.nextEngineState = CONST.KEEPER_KICK_74;
					ss.nextStateTime = ss.time + time;
					ss.nextTeamInPlay = ss.teamInPlay;
					ss.action = 0;
					ss.nextPlayerOnBall = kp.playerNum;
					// The same dictionary is passed on so that targetPos stays available to state
					// 74 and state 12.
					ss.nextEngineStateInfo = esi;
				}
				else if (ss.engineState == CONST.KEEPER_KICK_74)
				{
					targetPos = (v3d)esi["targetPos"];
					v3d tp = v3d.pitchPos (goalDirection, kp.getPosition (0.0f));
					v3d v = v3d.sub (targetPos, tp);
					v = v3d.scale (v3d.normalize(v), 5);
					v3d.add (tp, v, false);
					kp.clampToPenaltyArea (tp, 0.5f);
					kp.removeRun ();
				
					tp = v3d.pitchPos (goalDirection, tp);
					time = kp.move (tp, CONST.RUNNING, this.soccerEngine.movement.sprintSpeed);

					// Minimum and maximum are both the keeper's current speed plus 5, so calcKick
					// has a single speed to aim for.
					float idealSpeed = v3d.length (kp.startVelocity) + 5;
					cRange idealSpeedRange = new cRange (idealSpeed, idealSpeed);

					// 0.0174532925 is π/180, so the angle argument is 30° in radians. The ball is
					// kicked towards tp, the point the keeper is running to.
					var kick = kp.calcKick (tp, idealSpeedRange, 0.0174532925f * 30f);// 30 degrees
					ss.ball.kick (kick);
					ss.nextEngineState = CONST.KEEPER_KICK_12;
					ss.nextStateTime = ss.time + time;
					ss.nextTeamInPlay = ss.teamInPlay;
					ss.action = 0;
					ss.nextPlayerOnBall = kp.playerNum;
					ss.nextEngineStateInfo = esi;
				}
				else if (ss.engineState == CONST.KEEPER_KICK_12) {
					targetPos = (v3d)esi["targetPos"];
					// The stored target is in the normalised frame. It is negated in place for a
					// negative goalDirection, which also changes the v3d held in esi.
					if (goalDirection < 0) {
						v3d.scale (targetPos, -1, false);
					}
					// The receiver is the player nearest the target, excluding number 1. Its
					// current position then becomes the kick target.
					var playerNum = this.getClosePlayer (targetPos, 0f, new List<int>(){1});
					var player = this.players [playerNum];
					targetPos = player.getPosition (0.0f);

					// This enforces at least 15 along the attacking direction. With goalDirection
					// −1, vx −10 gives 10 < 15, so vx becomes −15, while vx −20 gives 20 and is
					// kept.
					if ((targetPos.vx * goalDirection) < 15) {
						targetPos.vx = goalDirection * 15;
					}
					var res = kp.longKick (targetPos, 
						0.0174532925f * 30, // 30 degrees
						10f, 
						"both", 
						new List<cPlayer> (){ kp }, 
						null, false, 1000f, false);
					time = res.t;

					cPlayerAnimation pa = new cPlayerAnimation (kp, PlayerAnimation.KEEPER_KICK, this.soccerEngine.match.time);
					pa.targetPos = v3d.clone (targetPos);
					this.soccerEngine.match.AddPlayerAnimation (pa);

					// The other team is told to block the receiver for the flight time of the
					// kick.
					this.getOtherTeam ().block (player, time);
					ss.nextEngineState = res.engineState;
					ss.nextEngineStateInfo = res.engineStateInfo;
					ss.nextStateTime = ss.time + time;
					ss.nextTeamInPlay = res.teamInPlay;
					ss.action = res.action;
					ss.nextPlayerOnBall = res.playerOnBall;

				}

				// This runs after whichever step ran, and always on the "home" team entry, using
				// that step's time and targetPos.
				this.soccerEngine.match.teams ["home"]
					.formationsToBallPos (time, targetPos, false, 0f, 0f);
			}

		}
		/// <summary>
		/// A goal kick steps through states 103, 108, 69, 70 and 8. In 103 the keeper is selected
		/// as taker. 108 polls deadballReturn and goes back to 103 on null, moves to 69 on
		/// NEW_PLAYER, or otherwise stays in 108. In 69 the ball is placed and the keeper jogs to
		/// the kicking spot. In 70 the keeper sprints onto the ball, and in 8 he long-kicks to a
		/// team-mate. States 103 and 108 return early, so the formation block at the end runs only
		/// after 69, 70 and 8.
		/// </summary>
		public void processGoalKick()
		{
			cMatch match = this.soccerEngine.match;
			cBall ball = match.ball;
			float time = 0f;
			// This value is used only as the spread for the default vy case (±31.2).
			float walkSpeed = 39f;
			v3d targetPos = new v3d (0, 0, 0);
			cPlayer gk = this.teamPos [1];
			cPlayer kp = gk;
			float setFormationTime = 0;
			float ttt = 0;

			if (match.teamInPlay == this.homeAway) {
				// This gives a default target of (0, ±50, 0), with its side following the sign of
				// the stored pPos.vy.
				targetPos.vy = 50;
				if (match.engineStateInfo != null) {
					v3d pPos = (v3d)match.engineStateInfo ["pPos"];

					if (pPos.vy < 0) {
						targetPos.vy *= -1;
					}
				}

				if (match.engineState == CONST.GOAL_KICK_103) {

					Dictionary<string,object> ballPPos = this.getGoalKickBallAndKickerPos ();
					v3d fsp = new v3d ((float)ballPPos ["xBallPos"], (float)ballPPos ["yBallPos"],0);

					cDeadballPlayerNum ks = this.deadballPlayerSelect (gk, fsp, targetPos, string.Empty);

					// takerNum is always the keeper's number, whichever player number
					// deadballPlayerSelect returned in ks.
					match.engineStateInfo["takerNum"] = gk.playerNum;
					match.ball.kick (match.ball.movement, false, true);
					match.nextEngineState = CONST.GOAL_KICK_108;
					match.nextEngineStateInfo = match.engineStateInfo;
					match.nextStateTime = match.time + ks.time;
					match.nextTeamInPlay = match.teamInPlay;
					match.action = CONST.NONE;
					match.nextPlayerOnBall = ks.playerNum;
					return;
				}
				else if (match.engineState == CONST.GOAL_KICK_108)
				{
					Dictionary<string,object> ballPPos = this.getGoalKickBallAndKickerPos ();
					v3d fsp = new v3d ((float)ballPPos ["xBallPos"], (float)ballPPos ["yBallPos"],0);

					// These defaults apply when npn is non-null but not NEW_PLAYER: the method
					// re-checks in 0.1 s while staying in 108, with player 1 on the ball.
					float _time = 0.1f;
					int _state = CONST.GOAL_KICK_108;
					int _tPlayerNum = 1;
					cDeadballPlayerNum npn = this.deadballReturn (fsp, targetPos, string.Empty);

					if (npn != null) {
						_time = npn.time;
						_tPlayerNum = npn.playerNum;
						if (npn.state == CONST.NEW_PLAYER) {
							_state = CONST.GOAL_KICK_69;
						}
					}
					else {
						// retry
						_state = CONST.GOAL_KICK_103;
					}
					match.nextEngineState = _state;
					match.nextEngineStateInfo = match.engineStateInfo;
					match.nextStateTime = match.time + _time;
					match.nextTeamInPlay = match.teamInPlay;
					match.action = CONST.NONE;
					match.nextPlayerOnBall = _tPlayerNum;
					return;
				}
				else if (match.engineState == CONST.GOAL_KICK_69)
				{
					// The ball is released from any player before it is placed at the goal-kick
					// spot.
					match.ball.player = null;
					Dictionary<string,object> ballPPos = this.getGoalKickBallAndKickerPos ();
					ball.move (new v3d((float)ballPPos ["xBallPos"], (float)ballPPos ["yBallPos"],0));

					v3d runto = new v3d ((float)ballPPos ["xPos"], (float)ballPPos ["yPos"], 0);
					// The keeper jogs to the kicker position from getGoalKickBallAndKickerPos.
					// run.stop becomes both timeTaken and the delay before state 70.
					kp.move (runto, CONST.RUNNING, this.mov.jogSpeed, 0f, 9f);
					time = kp.run.stop;


					match.nextEngineState = CONST.GOAL_KICK_70;
					match.timeTaken = time;
					match.nextStateTime = match.time + time;
					match.nextTeamInPlay = match.teamInPlay;
					match.action = CONST.NONE;
					match.nextPlayerOnBall = gk.playerNum;
				}
				else if (match.engineState == CONST.GOAL_KICK_70)
				{
					kp.move (ball.getPosition(0), CONST.RUNNING, this.mov.randSpeed("sprint"));
					time = kp.run.stop;

					match.nextEngineState = CONST.GOAL_KICK_8;
					match.timeTaken = time;
					match.nextStateTime = match.time + time;
					match.nextTeamInPlay = match.teamInPlay;
					match.action = CONST.NONE;
					match.nextPlayerOnBall = gk.playerNum;
				}
				else if (match.engineState == CONST.GOAL_KICK_8)
				{
					cTactics tc = this.soccerEngine.match.getTeamTactics (this.soccerEngine.match.teamInPlay);
					cInstructions inst = tc.inst;
					byte ps = inst.passingstyleid;
					byte attackingStyle = inst.attackingstyle;

					v3d p3 = new v3d(0f, 0f, 0f);
					float longBallChance = 0;
					// A more attacking passing style raises longBallChance: 0.25, 0.5, 0.75, or
					// 0.85 for the rest.
					switch (ps) {
					case CONST.PS_DEFENSIVE:
						longBallChance = 0.25f;
						break;
					case CONST.PS_CONTROL:
						longBallChance = 0.5f;
						break;
					case CONST.PS_ATTACK:
						longBallChance = 0.75f;
						break;
					case CONST.PS_VERYATTACK:
					default:
						longBallChance = 0.85f;
						break;
					}
					// A draw above longBallChance puts p3.vx in −17.5..−12.5. Otherwise it is in
					// 2.5..7.5.
					if (this.soccerEngine.rand.Float() > longBallChance) {
						p3.vx = -15 + this.soccerEngine.rand.minMax(-2.5f, 2.5f);
					} else {
						p3.vx = 5 + this.soccerEngine.rand.minMax(-2.5f, 2.5f);
					}
					// Only the second vx range passes this test. AS_ATTACK then gives ±25..35,
					// DEFENDLEFT −35..−25, DEFENDRIGHT 25..35 and CONTROLMID ±7.5, while the
					// default gives ±31.2. The other branch gives ±33..43.
					if (p3.vx > -5) {
						switch (attackingStyle)
						{
						case CONST.AS_ATTACK:
							p3.vy = (30 + (this.soccerEngine.rand.Float() - 0.5f) * 10) * this.soccerEngine.rand.Toss();
							break;
						case CONST.AS_DEFENDLEFT:
							p3.vy = -30 + (this.soccerEngine.rand.Float() - 0.5f) * 10;
							break;
						case CONST.AS_DEFENDRIGHT:
							p3.vy = 30 + (this.soccerEngine.rand.Float() - 0.5f) * 10;
							break;
						case CONST.AS_CONTROLMID:
							p3.vy = (this.soccerEngine.rand.Float() - 0.5f) * 15;
							break;
						case CONST.AS_DEFENDMIDDLE:
						default:
							p3.vy = (this.soccerEngine.rand.Float() - 0.5f) * walkSpeed * 1.6f;
							break;
						}
					} else {
						//short pass..
						p3.vy = this.soccerEngine.rand.Toss() * (38 + (this.soccerEngine.rand.Float() - 0.5f) * 10);
					}
					int playerNum = 0;
				
					// p3 is built in the normalised frame and is negated in place when the team
					// plays towards negative x.
					if (goalDirection < 0) {
						v3d.scale (p3, -1, false);
					}
					if (playerNum == 0) {
						playerNum = this.getClosePlayer (p3, 0f, new List<int>(){1});
					}

					cPlayer tp = this.players [playerNum];
					// The kick goes to the chosen player's current position, and that position
					// also becomes targetPos for the formation moves below.
					p3 = tp.getPosition (0f);
					cPlayResult res = kp.longKick (p3, 
						-1f, 
						2f,
						"", 
						new List<cPlayer>() { kp }, 
						kp.getCrossCurl(p3));

					time = res.t;
					targetPos = p3;
					cPlayerAnimation pa = new cPlayerAnimation (gk, PlayerAnimation.PASS, this.soccerEngine.match.time);
					pa.power = 1;
					pa.targetPos = v3d.clone (p3);
					this.soccerEngine.match.AddPlayerAnimation (pa);
					this.getOtherTeam ().block (tp, time);

					match.nextEngineState = res.engineState;
					match.nextEngineStateInfo = res.engineStateInfo;
					match.nextStateTime = match.time + time;
					match.nextTeamInPlay = res.teamInPlay;
					match.action = res.action;
					match.nextPlayerOnBall = res.playerOnBall;

				}
				// The team in play re-forms at speed 4 around targetPos, leaving out whoever is
				// next on the ball. The other team re-forms around the same point. Run speeds are
				// then adjusted to the longest of the step time and both formation times.
				cFormationOptions fo = new cFormationOptions ();
				fo.speed = 4;
				fo.playersToIgnore = new List<int>(){ match.nextPlayerOnBall };
				ttt = match.teams [match.nextTeamInPlay]
					.formationToBallPos (targetPos, this.homeAway, fo);
				setFormationTime = Mathf.Max (time, ttt);

				fo.playersToIgnore = null;
				ttt = match.teams [this.soccerEngine.otherTeam (match.nextTeamInPlay)]
					.formationToBallPos (targetPos, this.homeAway, fo);
				setFormationTime = Mathf.Max (setFormationTime, ttt);
				match.adjustRunSpeeds (setFormationTime);
			}
		}
		/// <summary>
		/// A throw-in steps through states 107, 102 and 7. In 107 the nearest player is chosen as
		/// taker. 102 polls deadballReturn and goes back to 107 on null or on to 7 on NEW_PLAYER.
		/// In 7 the taker either waits in 0.5 s slices or throws. Formation scaling runs on every
		/// step so that the other players keep moving while the taker gets ready.
		/// </summary>
		public void processThrowIn()
		{

			cMatch ss = this.soccerEngine.match;
			cPlayer pp = null;
			int playerNum = 0;
			cPlayer receiver = null;

			// The throw point is a copy of pPos pushed 0.15 further out in y. vy 34 becomes 34.15
			// and −34 becomes −34.15. Because Unity's Mathf.Sign returns 1 for 0, vy 0 becomes
			// 0.15.
			v3d ppos = v3d.clone ((v3d)ss.engineStateInfo ["pPos"]);
			ppos.vy += 0.15f * Mathf.Sign (ppos.vy);
			ppos.vz = 0;

			float lastWaitTime = 0f;
			// waitTime adds up across repeated THROW_IN_7 steps in engineStateInfo. It limits how
			// long the taker waits when no throw option scores.
			if (ss.engineStateInfo.ContainsKey ("waitTime")) {
				lastWaitTime = (float)ss.engineStateInfo ["waitTime"];
			}

			cPlayResult res = null;
			if (ss.teamInPlay == this.homeAway)
			{
				if (ss.engineState == CONST.THROW_IN_107)
				{
					playerNum = this.getClosePlayer (ppos, 0f, new List<int>(){1});
					//make taker run as close as possible
					cPlayer sp1 = this.players [playerNum];
					cDeadballPlayerNum bpn = this.deadballPlayerSelect (sp1, ppos, ppos, "throwin");
					ss.engineStateInfo ["takerNum"] = playerNum;
					// The step length is whatever scaleThrowFormations returns for the taker's
					// time to the ball.
					float time = this.scaleThrowFormations (ppos, this.homeAway, playerNum, bpn.time, false);

					ss.nextEngineState = CONST.THROW_IN_102;
					ss.nextEngineStateInfo = ss.engineStateInfo;
					ss.nextStateTime = ss.time + time;
					ss.nextTeamInPlay = ss.teamInPlay;
					ss.action = CONST.NONE;
					ss.nextPlayerOnBall = bpn.playerNum;
				}
				else if (ss.engineState == CONST.THROW_IN_102)
				{
					cDeadballPlayerNum _bpn = this.deadballReturn (ppos, ppos, "throwin");
					// These defaults apply when _bpn is non-null and not NEW_PLAYER, in which case
					// the step polls again in state 102.
					float time = 0.1f;
					int _sstate = CONST.THROW_IN_102;
					int playerNum0 = 1;

					if (_bpn != null) {
						playerNum0 = _bpn.playerNum;

						if (_bpn.state == CONST.NEW_PLAYER) {
							_sstate = CONST.THROW_IN_7;
						}
						time = this.scaleThrowFormations (ppos, this.homeAway, _bpn.playerNum, _bpn.time, true);
					}
					else {
						_sstate = CONST.THROW_IN_107;
					}
					ss.nextEngineState = _sstate;
					ss.nextEngineStateInfo = ss.engineStateInfo;
					ss.nextStateTime = ss.time + time;
					ss.nextTeamInPlay = ss.teamInPlay;
					ss.action = CONST.NONE;
					ss.nextPlayerOnBall = playerNum0;
				}
				else if (ss.engineState == CONST.THROW_IN_7)
				{
					float _waitTime = 0f;
					v3d t0 = null;
					playerNum = ss.playerOnBall;
					pp = this.players [playerNum];
					cPlayerPos pPos0 = pp.getBestThrowScore ();
					if (pPos0 == null) {
						// When no scored option exists, the taker waits until 7 s have built up,
						// then throws to the closest player other than himself and number 1,
						// aiming where that player will be in 0.5 s.
						if (lastWaitTime < 7f) {
							//waiting for trying to find pass
							_waitTime = 0.5f;
						}
						else {
							_waitTime = 0f;
							//get a close player to throw to
							int[] i3 = this.getClosestPlayers (ppos, new List<int>(){playerNum,1});
							receiver = this.players [i3 [0]];
							t0 = receiver.getPosition (0.5f);					
						}
					}
					else {
						receiver = pPos0.player;
						t0 = pPos0.pos;
						if (!this.soccerEngine.isOnPitch (receiver.getPosition (0), 0)) {
							//player not on the pitch yet or moved off
							_waitTime = 0.5f;
						}
						//no pass ready
						float urgency = this.getUrgency ();
						if (this.soccerEngine.rand.Float () > urgency) {
							_waitTime = 0.5f + this.soccerEngine.rand.Float () * 0.5f;
						}

					}

					// Waiting keeps the same state and adds to the stored waitTime. The formations
					// are scaled over the wait so the other players keep moving.
					if (_waitTime > 0) {
						pp.standStill ();

						ss.engineStateInfo ["waitTime"] = lastWaitTime + _waitTime;
						ss.nextEngineState = CONST.THROW_IN_7;
						ss.nextEngineStateInfo = ss.engineStateInfo;
						ss.nextStateTime = ss.time + _waitTime;
						ss.nextTeamInPlay = ss.teamInPlay;
						ss.action = CONST.NONE;
						ss.nextPlayerOnBall = ss.playerOnBall;
						this.scaleThrowFormations (ppos, this.homeAway, ss.playerOnBall, _waitTime, true);
					}
					else {
						float distance = v3d.dist (ppos, t0);
						// The throw uses π/4 (45°), and the second argument is a tenth of the
						// distance, so 20 gives 2.
						res = pp.longKick (t0, 
							(float)Math.PI / 4f, 
							distance * .1f, 
							"",
							new List<cPlayer>(){ pp }, 
							null, true, 1000f, true);

						ss.nextEngineState = res.engineState;
						ss.nextEngineStateInfo = res.engineStateInfo;
						ss.nextStateTime = ss.time + res.t;
						ss.nextTeamInPlay = res.teamInPlay;
						ss.action = res.action;
						ss.nextPlayerOnBall = res.playerOnBall;

						// From here on, ppos is the receiver's position when the ball arrives.
						// Both formation moves and the animation target use it.
						ppos = receiver.getPosition (res.t);
						pp.startVelocity = new v3d (0f, 0f, 0f);
						pp.setIndependent (indyTypes.THROWIN);
						pp.playerMoved = false;
						// The thrower is set independent with a standing 0.5 run at his start
						// position, so the formation moves below do not move him.
						pp.run = new cRun (pp.startPosition, new v3d (0f, 0f, 0f), 0.5f);
						cFormationOptions fo = new cFormationOptions ();
						fo.playersToIgnore = new List<int>(){ ss.nextPlayerOnBall };
						fo.maxTime = res.t;
						ss.teams[ss.nextTeamInPlay]
							.formationToBallPos (ppos, this.homeAway, fo);

						ss.teams [this.soccerEngine.otherTeam (ss.nextTeamInPlay)]
							.formationToBallPos (ppos, this.homeAway);
						cPlayerAnimation pa = new cPlayerAnimation (pp, PlayerAnimation.THROW_IN, ss.time);
						pa.targetPos = v3d.clone (ppos);
						ss.AddPlayerAnimation (pa);
					}


				}

			}

		}

		/// <summary>
		/// In TEAM_TALK_101, players go back to kick-off positions. The kicking team's taker
		/// sprints to the centre, where the ball is placed, and the next step waits at least 3 s.
		/// In TEAM_TALK_6, the kicking team runs returnPlayersToKickOffPositions for both teams and
		/// then takes an indirect free kick from the centre.
		/// </summary>
		public void processKickOff()
		{
			cMatch match = this.soccerEngine.match;
			cBall ball = match.ball;
			v3d ballPos0 = new v3d(0, 0, 0);
			int playerNum = 0;
			int playerNum2 = 0;
			float ballMaxTime = 3f;
			int samePlayer = 1;

			Dictionary<string, object> esi0 = new Dictionary<string, object>();
			esi0["type"] = "kickOff";

			if (match.engineState == CONST.TEAM_TALK_101)
			{

				// samePlayer is 1 unless this is the start of a half, in which case 0 is passed to
				// returnPlayersToKickOffPositions.
				if (match.halfStart) {
					samePlayer = 0;
					ballMaxTime = 3f;
				}
				// The first result is the taker and the second the receiver. Both are stored in
				// esi0 for the next step.
				int[] kickoffRes = this.returnPlayersToKickOffPositions(samePlayer, match.teamInPlay);
				playerNum = kickoffRes[0];
				playerNum2 = kickoffRes[1];
				if (match.teamInPlay == this.homeAway) {
					ballMaxTime = Mathf.Max (
						this.players [playerNum].move (
							ballPos0, CONST.RUNNING, this.mov.randSpeed ("sprint"), 
							minTime: 0f),
						ballMaxTime);
					ball.player = null;
					ball.move (ballPos0);
					match.nextEngineState = CONST.TEAM_TALK_6;

					esi0 ["taker"] = playerNum;
					esi0 ["receiver"] = playerNum2;
					match.nextStateTime = match.time + ballMaxTime;
					match.nextTeamInPlay = match.teamInPlay;
					match.action = CONST.NONE;
					match.nextPlayerOnBall = playerNum;
					match.nextEngineStateInfo = esi0;
				}
			}
			else if (match.engineState == CONST.TEAM_TALK_6 && match.teamInPlay == this.homeAway)
			{
				// The same one-element array is passed to both calls, with the other team's call
				// made first.
				float[] t33 = new float[1];

				this.getOtherTeam ().returnPlayersToKickOffPositions (0, match.teamInPlay, t33, true);

				int[] kickoffRes = this.returnPlayersToKickOffPositions (0, match.teamInPlay, t33, true);

				playerNum = kickoffRes [0];
				playerNum2 = kickoffRes [1];

				v3d p3 = new v3d (0f, 0f, 0f);
				cPlayer ssr = this.players [playerNum];

				cPlayResult res = ssr.freeKick (type: "freeKickIndirect");

				cFormationOptions fo = new cFormationOptions ();
				fo.maxTime = res.t;
				this.formationToBallPos (p3, this.homeAway, fo);
				this.getOtherTeam ().formationToBallPos (p3, this.homeAway, fo);

				// The kick time is written into slot 2 of the current period, and the flag is
				// cleared so that later kick-offs in this half use samePlayer 1.
				if (match.halfStart) {
					match.periods [match.currentPeriod] [2] = match.time;
					match.halfStart = false;
				};


				match.nextEngineState = res.engineState;
				match.nextEngineStateInfo = res.engineStateInfo;
				match.nextStateTime = match.time + res.t;
				match.nextTeamInPlay = res.teamInPlay;
				match.action = res.action;
				match.nextPlayerOnBall = res.playerOnBall;

				// A debug match script with shootout set replaces the state from the free kick
				// with 600.
				if (match.debugMatchScript != null && match.debugMatchScript.shootout) {
					match.nextEngineState = 600;
				}
			}
		}

		/// <summary>
		/// The pre-match sequence steps through 250, 251 and 252, then hands on to TEAM_TALK_101,
		/// which is handled by processKickOff. In 250 both sides walk out in a line, captain first.
		/// In 251 one side walks a handshake path and jogs to its formation spots. In 252 both
		/// sides return to kick-off positions. Only the team in play runs these steps.
		/// </summary>
		public void processLineup()
		{
			cMatch ss = this.soccerEngine.match;
			cBall ball = ss.ball;
			v3d ballPos0 = new v3d(0, 0, 0);
			float walkSpeed = 3f;
			float walkCbTime = 1f;

			if (ss.teamInPlay != this.homeAway) {
				return;
			}

			if (ss.engineState == CONST.LINEUP_250)
			{
				foreach (string th in new List<string>() { "home", "away" })
				{
					cTeam tt = ss.teams [th];
					cTactics tc = this.soccerEngine.match.getTeamTactics (th);
					cInstructions inst = tc.inst;
					//form a line, home takes the tunnel exit position
					int captain = inst.captain + 1;//0 - 10 vs 1-11
					float delay = 0f;
					int tick = 1;
					walkSpeed = this.lineupPlayer (tt, captain, tick++, delay);
					// Each later player leaves the tunnel 0.5..1 s after the one before. The wait
					// before 251 is the longest walk time (at least 1) plus 2 s.
					delay += 0.5f + this.soccerEngine.rand.Float () * 0.5f;
					walkCbTime = Mathf.Max (walkCbTime, walkSpeed);

					for (int pid = 1; pid < 12; pid++) {
						if (pid != captain) {
							walkSpeed = this.lineupPlayer (tt, pid, tick++, delay);
							delay += 0.5f + this.soccerEngine.rand.Float () * 0.5f;
							walkCbTime = Mathf.Max (walkCbTime, walkSpeed);
						}
					}
				}
				ss.nextEngineState = CONST.LINEUP_251;
				ss.nextStateTime = ss.time + walkCbTime + 2f;
				ss.nextTeamInPlay = ss.teamInPlay;
				ss.nextPlayerOnBall = ss.playerOnBall;
			}
			else if (ss.engineState == CONST.LINEUP_251)
			{
				cTeam tt = this;
				// The handshake walk goes to whichever team does not have goalDirection 1.
				if (this.goalDirection == 1) {
					tt = this.getOtherTeam ();
				}
				cTactics tc = this.soccerEngine.match.getTeamTactics (tt.homeAway);
				cInstructions inst = tc.inst;

				int captain = inst.captain + 1;//0 - 10 vs 1-11
				float delay = 0f;
				int tick = 1;
				walkSpeed = this.shakeHands (tt, captain, tick++, delay);
				// The staggering is 0..0.5 s here, shorter than in the walk-out.
				delay += this.soccerEngine.rand.Float () * 0.5f;
				walkCbTime = Mathf.Max (walkCbTime, walkSpeed);

				for (int pid = 1; pid < 12; pid++) {
					if (pid != captain) {
						walkSpeed = this.shakeHands (tt, pid, tick++, delay);
						delay += this.soccerEngine.rand.Float () * 0.5f;
						walkCbTime = Mathf.Max (walkCbTime, walkSpeed);
					}
				}
				ss.nextEngineState = CONST.LINEUP_252;
				ss.nextStateTime = ss.time + walkCbTime;
				ss.nextTeamInPlay = ss.teamInPlay;
				ss.nextPlayerOnBall = ss.playerOnBall;
			}
			else if (ss.engineState == CONST.LINEUP_252)
			{
				float[] tim = new float[2];

				// Both teams write their return times into tim, and the wait before TEAM_TALK_101
				// is the larger of the two.
				getOtherTeam ().returnPlayersToKickOffPositions (3, ss.teamInPlay, tim, true);
				returnPlayersToKickOffPositions (3, ss.teamInPlay, tim, true);

				walkSpeed = Mathf.Max (tim [0], tim [1]);
				ss.nextEngineState = CONST.TEAM_TALK_101;
				ss.nextStateTime = ss.time + walkSpeed;
				ss.nextTeamInPlay = ss.teamInPlay;
				ss.nextPlayerOnBall = ss.playerOnBall;
			}
		}

		/// <summary>
		/// Sets one player's run out of the tunnel: he stands until delay, runs at 4 to the
		/// gathering point tPos, then runs to his slot in the line and holds there. It returns that
		/// run's stop, or 0.1 when teamPos has no such index.
		/// </summary>
		private float lineupPlayer(cTeam team, int playerIdx, int count, float delay)
		{//form a line, home takes the tunnel exit position
			float walkTime = 0.1f;
			float runSpeed = 4f;
			v3d tPos = new v3d(-2 * team.goalDirection, -21f, 0);
			v3d tPos2 = v3d.clone (tPos); 
			// Each tick moves the slot 1.5 further along x against goalDirection, plus a jitter of
			// 0.3. With goalDirection 1 and count 3, the slot is near (−6.5, −18).
			v3d.add(tPos2, new v3d(-1.5f * team.goalDirection * count, 3f, 0f), false);
			tPos2 = v3d.add(tPos2, this.soccerEngine.rand.randXY(0.3f), false);

			if (team.teamPos.ContainsKey(playerIdx)) {
				cPlayer p2 = team.teamPos[playerIdx];
				p2.startPosition = v3d.clone(this.soccerEngine.matchSetup.dimensions.tunnel);
				v3d.add (p2.startPosition, new v3d (-1.5f * team.goalDirection, 0f, 0f), false);
				p2.run = new cRun(p2.startPosition, new v3d(0, 0, 0), delay);
				cRun res = p2.run;

				//run to 20m half
				res = cMovement.append(p2, tPos, runSpeed);

				//and line up
				res = cMovement.append(p2, tPos2, runSpeed);

				// A stationary run at the slot is combined onto the end so the player stays in
				// line afterwards.
				res = cRun.combine(new List<cRun>(){res, new cRun(tPos2, new v3d(0, 0, 0), 0)});

				p2.run = res;

				walkTime = p2.run.stop;
			}
			return walkTime;

		}
		/// <summary>
		/// The player waits for delay, walks at 4 to (0,−19) and then to (−20,−19), and jogs at 12
		/// to his formation spot, where he holds. The returned time covers only the handshake walk,
		/// not the jog.
		/// </summary>
		private float shakeHands(cTeam team, int playerIdx, int count, float delay)
		{//form a line, home takes the tunnel exit position
			// The formation offsets come from this team's formationMetres, even when team is the
			// other side.
			v2d[] k = this.formationToOwnHalf(this.formationMetres);

			float walkTime = 0.1f;
			float walkSpeed = 4f;


			if (team.teamPos.ContainsKey (playerIdx)) {
				cPlayer p2 = team.teamPos [playerIdx];

				v3d tPos1 = new v3d (-20f, -19f, 0);
				v3d tPos2 = new v3d (0f, -19f, 0);
				// teamPos runs from 1 to 11 and indexes the 0-based array. The offset is negated
				// to give the spot.
				v3d tPos3 = new v3d (-k [p2.teamPos - 1].x, -k [p2.teamPos - 1].y, 0);

				p2.run = new cRun (p2.startPosition, new v3d (0, 0, 0), delay);
				cRun res = p2.run;
				
				res = cMovement.append (p2, tPos2, walkSpeed);
				res = cMovement.append (p2, tPos1, walkSpeed);
				walkTime = res.stop;

				res = cMovement.append (p2, tPos3, 12);//jog slowly into place

				res = cRun.combine(new List<cRun>(){res, new cRun(tPos3, new v3d(0, 0, 0), 0)});

				p2.run = res;

			}
			return walkTime;

		}

		/// <summary>
		/// Picks a celebration point, sends the scorer there at sprint speed + 1 and sends most
		/// other outfield players to points near it. It returns the celebration length, which is
		/// never below 5 s.
		/// </summary>
		public float celebrateGoal(Dictionary<string, object> esi, int shootoutDir = CONST.NONE)
		{
			float orthagonal = 52;
			float normalWidth = 39;
			
			float sprintSpeed = this.mov.randSpeed ("sprint");
			float jogSpeed = this.mov.randSpeed ("jog");
			float celebSpeed = sprintSpeed;
			v3d tPos = null;
			float celebTime = 5f;
			cSoccerEngine.celebTypes celebType = cSoccerEngine.celebTypes.DEFAULT;
			int goalDirection = (int)esi["goalDirection"];
			int celebratorNum = 0;
			cPlayer celebrator = null;
			if (esi.ContainsKey ("celebrator")) {
				celebratorNum = (int)esi ["celebrator"];
				if (this.players.ContainsKey (celebratorNum)) {
					celebrator = this.players [celebratorNum];
				}
			}


			//disabled any special celeb
			celebType = cSoccerEngine.celebTypes.DEFAULT;
			esi["celebType"] = celebType;
			esi["celebCount"] = 0;
			switch (celebType) {
			case cSoccerEngine.celebTypes.DEFAULT:
				// spot runs from 0 to 9. Spots 0, 8 and 9 use the random point in the default
				// case: x is goalDirection × 19.5..34.5 and y is within ±10.
				int spot = (int)Mathf.Floor (this.soccerEngine.rand.Float () * 10);


				if (esi.ContainsKey ("shootout")) {
					tPos = new v3d (goalDirection * 25, (this.soccerEngine.rand.Float () - 0.5f) * 5, 0);
				}
				else {
					switch (spot) {
					case 1:
						tPos = new v3d (goalDirection * orthagonal, 18f, 0);
						break;
					case 2:
						tPos = this.soccerEngine.places.bench [0];
						tPos.vy *= 0.95f;
						break;
					case 3:
						tPos = new v3d (goalDirection * orthagonal, -18f, 0);
						break;
					case 4:
						tPos = new v3d (goalDirection * orthagonal, normalWidth, 0);
						break;
					case 5:
						tPos = new v3d (goalDirection * orthagonal, 7f, 0);
						break;
					case 6:
						tPos = new v3d (goalDirection * orthagonal, -normalWidth, 0);
						break;
					case 7:
						tPos = new v3d (goalDirection * orthagonal, -7f, 0);
						break;
					case 8:
					case 9:
					default:
						tPos = new v3d (goalDirection * (orthagonal - 25 - (this.soccerEngine.rand.Float () - 0.5f) * 15), (this.soccerEngine.rand.Float () - 0.5f) * 20, 0);
						break;
					}
				}
				if (celebrator != null) {
					celebTime = celebrator.move (tPos, CONST.RUNNING, celebSpeed + 1f, 0f, 9f);
				}

				//now set momentum on the others
				int firstXnumberstayback = 5;//x players maintaining formation, ten players excluding keeper
				// Outside a shootout, teamPos keys 1..4 stay put. In a shootout every key from 1
				// up joins in.
				if (esi.ContainsKey ("shootout")) {
					firstXnumberstayback = 1;
				}
				List<int> otherPlayerNums = new List<int> ();
				foreach (KeyValuePair<int, cPlayer> keyValuePair in this.teamPos) {
					int thisPlayerNum = keyValuePair.Key;
					if (thisPlayerNum >= firstXnumberstayback && keyValuePair.Value.playerNum != celebratorNum) {
						otherPlayerNums.Add (thisPlayerNum);
					}
				}

				int oNL = otherPlayerNums.Count;
				for (int plNum = 0; plNum < oNL; plNum++) {
					cPlayer p1 = this.teamPos [otherPlayerNums [plNum]];
					int playerNum = p1.playerNum;
					// Player numbers 8 and above jog to the celebration, and lower numbers sprint.
					if (playerNum >= 8) {
						celebSpeed = jogSpeed;
					} else {
						celebSpeed = sprintSpeed;
					}
					if (p1 != null) {
						v3d p3 = v3d.add (this.soccerEngine.rand.randXY (this.soccerEngine.rand.Float () * 1.5f), tPos); 
						p1.move (p3, CONST.RUNNING, celebSpeed);
						float rt = p1.run.stop;//time take to get goal
						// When a celebrator exists and this run is shorter than celebTime, the run
						// is stretched by (celebTime + 0.5) / rt. For example, a celebTime of 4
						// and an rt of 2 give a factor of 2.25. Otherwise celebTime drops to the
						// shorter run.
						if (celebratorNum > 0 && rt < celebTime) {
							//scale up this run so consistent player arrive at spot at same time
							cRun.scale (p1.run, (celebTime + 0.5f) / rt);
						} else {
							celebTime = Mathf.Min (celebTime, rt);
						}

						cRun.stopAtEnd (p1.run, 9f);
					}
				}

				break;
			}




			celebTime = Mathf.Max (5, celebTime);
			return celebTime;
		}

		#endregion

		#region TEAM
		/// <summary>
		/// Both branches return the same new v3d with x and y negated and z kept, so returnVector
		/// does not change the result.
		/// </summary>
		public v3d flipCoords(v3d coord, bool returnVector)
		{
			if (returnVector) {
				return new v3d (-coord.vx, -coord.vy, coord.vz);
			} else {
				return new v3d (-coord.vx, -coord.vy, coord.vz);
			}
		}
		public void setFormation(int formationID)
		{
			this.formationID = formationID;
			FormationData.FormationDataFor2DPitch ff = FormationData.GetFormation (formationID);

			// formationGridToPercentage is expected to fill formation from ff before
			// formationMetres is built from it.
			this.formationGridToPercentage (ff);
			this.formationMetres = this.formationToMetres (this.formation);
			int i = 0;
			// After this loop, i is one more than the index of the first entry whose x is
			// non-zero. For example, if entries 0–4 have x 0 and entry 5 does not, i is 6.
			while (this.formation [i++].x == 0) {
			}	
			if (i >= 5) {
				//4-4-2 back row is 2-5, def is 2-4
				for (int setBackRow = 1; setBackRow < i-1; setBackRow++) {
					this.teamPosInfo [setBackRow].backRow = true;
				}

			}

		}
		/// <summary>
		/// For a team with negative goalDirection, this returns a new 11-entry array with x and y
		/// negated. Otherwise it returns the same array instance it was given.
		/// </summary>
		public v2d[] formationFlip(v2d[] formation)
		{
			if (this.goalDirection < 0) {
				v2d[] tempFormation = new v2d[11];
				for (int i = 0; i < 11; i++) {
					tempFormation [i] = new v2d (-formation [i].x, -formation [i].y);
				}
				return tempFormation;
			} else {
				return formation;
			}
		}

		#endregion
	}
}
