/*
 * Drives one match as a chain of engine states. runNextState closes the current state at
 * nextStateTime, lets the referee rules rewrite what comes next, rebases the ball, teams and
 * officials to the new state's start and then runs it, either here (goals, period ends, breaks,
 * full time, the shoot-out) or through cTeam.runState, side in play first. Every handler hands
 * over by filling the next* fields and setting nextStateTime, whose setter marks the state as
 * taken on; a state nobody takes on, or one that throws, becomes an indirect free kick where the
 * ball lies. The match clock is derived from engine time through the periods table, and goals,
 * cards, injuries, substitutions and ball touches feed matchStats, the ratings and the commentary.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace cyberio
{
	/// <summary>
	/// The match state machine. Each engine state starts at time and lasts until nextStateTime;
	/// the team code that runs it (cTeam.runState) sets the next* fields. The core itself runs
	/// the goals, the ends of the periods, full time and the shoot-out, and keeps the stats.
	/// </summary>
	public class cMatch
	{
		/// <summary>
		/// Set by each constructor call, so it refers to the match built last.
		/// </summary>
		public static cMatch instance;

		/// <summary>
		/// A match official on the pitch or the touchline. movement is a run in the state's time
		/// base (0 = the current state's start).
		/// </summary>
		public class cOfficial
		{
			protected cSoccerEngine soccerEngine;
			/// <summary>
			/// Positions are read in seconds from the current state's start; prepareNextState moves
			/// that origin on at each state change.
			/// </summary>
			public cRun movement;
			public v3d startPosition;
			public SeController.PlayerVisuals currentVisual;

			public cOfficial(cSoccerEngine soccerEngine, v3d pos)
			{
				this.soccerEngine = soccerEngine;
				this.startPosition = v3d.clone(pos);
				this.movement = cMovement.standStill(pos, 0f);
			}

			/// <summary>
			/// With no movement the official stays at startPosition.
			/// </summary>
			public v3d getPosition(float t = 0f)
			{
				if (movement == null)
				{
					return v3d.clone(startPosition);
				}
				return movement.position(t);
			}

			public v3d getVelocity(float t = 0f)
			{
				if (movement == null)
				{
					return new v3d(0f, 0f, 0f);
				}
				return movement.velocity(t);
			}

			/// <summary>
			/// interval is the length of the state that is ending: the position at its end becomes
			/// the new start, and the run is rebased so that its time 0 is the new state's start.
			/// </summary>
			public void prepareNextState(float interval)
			{
				startPosition = getPosition(interval);
				movement = movement == null ? cMovement.standStill(startPosition, 0f) : cRun.rebase(movement, interval);
			}

			public void standStill()
			{
				movement = cMovement.standStill(getPosition(0f), 0f);
			}

			/// <summary>
			/// The destination's height is dropped, so officials run on the ground; the returned
			/// value is the arrival time in the state's time base.
			/// </summary>
			public float runTo(v3d dest, float speed)
			{
				v3d from = getPosition(0f);
				v3d to = new v3d(dest.vx, dest.vy, 0f);
				// Under 0.2 m away he just stands, and the arrival time is 0.
				if (v3d.dist(from, to) < 0.2f)
				{
					movement = cMovement.standStill(from, 0f);
					return 0f;
				}
				movement = cMovement.createRunFromTo(from, to, speed);
				return movement.stop;
			}
		}

		public class cReferee : cOfficial
		{
			// seconds of stoppage recorded in each period
			public float[] stoppage = new float[5];

			public cReferee(cSoccerEngine soccerEngine, v3d pos) : base(soccerEngine, pos)
			{
			}

			/// <summary>
			/// Periods outside 0 to 4 and non-positive lengths are ignored; checkPeriodEnd turns a
			/// period's total into added minutes.
			/// </summary>
			public void recordStoppage(float at, float secs, int period)
			{
				if (period < 0 || period >= stoppage.Length || secs <= 0f)
				{
					return;
				}
				stoppage[period] += secs;
			}

			// stands off from where he dealt with the players, over t seconds
			public float withdrawFromPos(float t)
			{
				// He moves 4 m from his spot in the direction opposite to his position (towards
				// the centre spot), or along +y when standing on it.
				v3d pos = getPosition(0f);
				v3d away = new v3d(-pos.vx, -pos.vy, 0f);
				if (v3d.length(away) < 0.1f)
				{
					away = new v3d(0f, 1f, 0f);
				}
				v3d.setLengthXY(away, 4f);
				v3d dest = v3d.add(pos, away, true);
				soccerEngine.match.clampToPitch(dest, 1f);
				// The speed covers the distance in t seconds, with t taken as at least 0.5 s and
				// the speed at least 1 m/s; the next line caps it at jog speed, e.g. 4 m in 2 s
				// gives 2 m/s.
				float speed = Mathf.Max(1f, v3d.dist(pos, dest) / Mathf.Max(0.5f, t));
				return runTo(dest, Mathf.Min(speed, soccerEngine.movement.jogSpeed));
			}

			// where a player comes to face the referee: just short of him
			public v3d getPlayerApproachPos(v3d playerPos)
			{
				// The player stops 1.2 m from the referee on the line between them, at ground
				// level; if both stand on the same spot, the offset is along +x.
				v3d refPos = getPosition(0f);
				v3d dir = v3d.sub(playerPos, refPos, true);
				dir.vz = 0f;
				if (v3d.length(dir) < 0.01f)
				{
					dir = new v3d(1f, 0f, 0f);
				}
				v3d.setLengthXY(dir, 1.2f);
				return v3d.add(refPos, dir, true);
			}
		}

		public class cPhysio : cOfficial
		{
			public v3d benchPos;

			public cPhysio(cSoccerEngine soccerEngine, v3d pos) : base(soccerEngine, pos)
			{
				benchPos = v3d.clone(pos);
			}

			// runs on to the injured player; returns when he is there, at least t
			public float runToFoulPos(v3d pos, float t)
			{
				// The result is never earlier than t, even if he gets there sooner.
				return Mathf.Max(t, runTo(pos, soccerEngine.movement.sprintSpeed));
			}

			// back to the bench at speed; returns the run's time
			public float withdrawFromPos(float speed)
			{
				// Speed is raised to at least 1 m/s.
				return runTo(benchPos, Mathf.Max(1f, speed));
			}
		}

		/// <summary>
		/// The match's commentary lines (goals, cards, injuries, subs, the periods).
		/// </summary>
		public class cCommentary
		{
			public List<cCommentaryRes> lines = new List<cCommentaryRes>();
			public Color32 homeColour = new Color32(255, 255, 255, 255);
			public Color32 awayColour = new Color32(255, 255, 255, 255);

			public void SetupHomeAwayColours(Color home, Color away)
			{
				homeColour = home;
				awayColour = away;
			}

			/// <summary>
			/// "home" and "away" take that side's colour; any other team string gives white. The
			/// new line is returned as well as added.
			/// </summary>
			public cCommentaryRes add(string text, string team, bool flashing)
			{
				cCommentaryRes res = new cCommentaryRes();
				res.text = text;
				if (team == "home")
				{
					res.colours = new Color32[] { homeColour };
				}
				else if (team == "away")
				{
					res.colours = new Color32[] { awayColour };
				}
				else
				{
					res.colours = new Color32[] { new Color32(255, 255, 255, 255) };
				}
				res.flashing = flashing;
				lines.Add(res);
				return res;
			}
		}

		public class cDebugMatchScript
		{
			public bool shootout;
		}

		/// <summary>
		/// One entry per live state with a player on the ball; runGoal and findAssister read the
		/// most recent ones.
		/// </summary>
		private class cTouch
		{
			public string team;
			public int playerNum;
			public int state;
		}

		// core states (the CONST ones are GOAL_700, PERIOD_END_701, FULL_TIME_702, SHOOTOUT_600)
		private const int KICKOFF_RESET_212 = 212;
		private const int PERIOD_BREAK_703 = 703;
		private const int SHOOTOUT_KICK_601 = 601;
		private const int SHOOTOUT_RESULT_602 = 602;

		/// <summary>
		/// 2700 seconds; the periods table is built from this and EXTRA_HALF (900 seconds).
		/// </summary>
		private const float HALF = 45f * 60f;
		private const float EXTRA_HALF = 15f * 60f;
		private const float BALL_RADIUS = 0.11f;
		/// <summary>
		/// afterRun caps any non-core state at this many seconds.
		/// </summary>
		private const float MAX_STATE_TIME = 45f;

		// the state machine
		public int engineState;
		public Dictionary<string, object> engineStateInfo = new Dictionary<string, object>();
		public int nextEngineState;
		public Dictionary<string, object> nextEngineStateInfo = new Dictionary<string, object>();
		public int prevEngineState;
		public float time;
		// setting it marks the state as taken on
		public float nextStateTime
		{
			get { return _nextStateTime; }
			set { _nextStateTime = value; nextStateSet = true; }
		}
		public float prevStateTime;
		public float timeTaken;
		public string teamInPlay = "home";
		public string nextTeamInPlay = "home";
		public int playerOnBall;
		public int nextPlayerOnBall;
		public int action;
		public int prevAction;
		public v3d prevBallPos = new v3d(0f, 0f, 0f);

		// the sides
		public Dictionary<string, cTeam> teams = new Dictionary<string, cTeam>();
		public Dictionary<string, cSquad> squads = new Dictionary<string, cSquad>();
		public string managedTeam = "";
		public cBall ball;
		public cReferee referee;
		public cPhysio physio;
		public cMatchStats matchStats;
		public cCommentary commentary = new cCommentary();
		public SeController seController;
		public SeFixtureInfo.SeFixtureInfoData fixtureInfo;
		public List<cPlayerAnimation> playerAnimations = new List<cPlayerAnimation>();

		// the periods: {clock start, clock end, time of the kick-off}; 0/1 halves, 2/3 extra
		// time, 4 the shoot-out
		public float[][] periods;
		public int currentPeriod;
		public bool halfStart = true;
		public int homeScore;
		public int awayScore;
		public bool over;
		public int highlightState;

		// set-piece memory the team code keeps here
		public int afterGoalmouthDeadball;
		public bool afterDirectFreekick;
		public int freeKickSidekick = -1;
		public int[] debugPens = new int[2];
		public cDebugMatchScript debugMatchScript;

		private float _nextStateTime;
		private bool nextStateSet;
		private cSoccerEngine soccerEngine;
		private List<cTouch> touches = new List<cTouch>();
		private string firstKickOff = "home";
		/// <summary>
		/// One entry per period; -1 means added time for that period has not been fixed yet.
		/// </summary>
		private float[] addedTime = { -1f, -1f, -1f, -1f, -1f };
		/// <summary>
		/// Set when a period ends; once the match is over, simTimeToMatchTime returns it.
		/// </summary>
		private float finalClock = -1f;
		/// <summary>
		/// Match-clock seconds of the last AI tactics pass; starting far below 0 lets the first
		/// restart qualify.
		/// </summary>
		private float lastAIManage = -1000f;
		private int lastStatsMinute = -1;
		/// <summary>
		/// Counts consecutive states shorter than 0.05 s; afterRun resets it.
		/// </summary>
		private int quickStates;
		/// <summary>
		/// Rating changes from events, per side and player number, added to the base in
		/// updatePlayerStats.
		/// </summary>
		private Dictionary<string, Dictionary<int, float>> rating = new Dictionary<string, Dictionary<int, float>>();
		/// <summary>
		/// How many live states each player was on the ball, used to compare outfielders with their
		/// side's average.
		/// </summary>
		private Dictionary<string, Dictionary<int, int>> onBall = new Dictionary<string, Dictionary<int, int>>();

		// shoot-out
		private bool inShootout;
		private string shootoutFirst = "home";
		private int[] shootoutKicks = new int[2];
		private int[] shootoutGoals = new int[2];
		private string shootoutKicker = "home";

		public cMatch(cSoccerEngine soccerEngine, SeFixtureInfo.SeFixtureInfoData fixtureInfo)
		{
			instance = this;
			this.soccerEngine = soccerEngine;
			this.seController = soccerEngine.seController;
			this.fixtureInfo = fixtureInfo;

			// Clock start and end in seconds: 0 to 2700, 2700 to 5400, then two 900-second extra
			// halves; the shoot-out entry has zero length. simTimeToMatchTime subtracts the third
			// value from engine time.
			periods = new float[][]
			{
				new float[] { 0f, HALF, 0f },
				new float[] { HALF, 2f * HALF, 0f },
				new float[] { 2f * HALF, 2f * HALF + EXTRA_HALF, 0f },
				new float[] { 2f * HALF + EXTRA_HALF, 2f * HALF + 2f * EXTRA_HALF, 0f },
				new float[] { 2f * HALF + 2f * EXTRA_HALF, 2f * HALF + 2f * EXTRA_HALF, 0f }
			};

			matchStats = new cMatchStats();
			sizePlayerStats("home", fixtureInfo.home);
			sizePlayerStats("away", fixtureInfo.away);

			// The first human side, home before away, is the managed one; with two AI sides it
			// stays empty.
			if (fixtureInfo.home != null && !fixtureInfo.home.isAI)
			{
				managedTeam = "home";
			}
			else if (fixtureInfo.away != null && !fixtureInfo.away.isAI)
			{
				managedTeam = "away";
			}

			ball = new cBall(soccerEngine);
			referee = new cReferee(soccerEngine, new v3d(-3f, -12f, 0f));
			physio = new cPhysio(soccerEngine, soccerEngine.places.bench[0]);
		}

		private void sizePlayerStats(string ha, SeFixtureInfo.SeFixtureInfoTeamData team)
		{
			// Player arrays are indexed from 1, so slot 0 stays null; with no team data the array
			// has one empty slot.
			int length = team == null || team.players == null ? 1 : team.players.Length;
			cPlayerStats[] stats = new cPlayerStats[length];
			rating[ha] = new Dictionary<int, float>();
			onBall[ha] = new Dictionary<int, int>();
			for (int i = 1; i < length; i++)
			{
				stats[i] = new cPlayerStats();
				// Every rating starts at 6 and fitness is clamped to 0..100, with 100 for an empty
				// player slot.
				stats[i].perf = 6f;
				stats[i].fitness = team.players[i] == null ? 100f : Mathf.Clamp(team.players[i].fitness, 0f, 100f);
				rating[ha][i] = 0f;
			}
			matchStats.teams[ha].playerStats = stats;
		}

		/// <summary>
		/// Sets the first state: the walk-out, with the side that won the toss kicking off.
		/// </summary>
		public void startMatch()
		{
			// The toss fixes who kicks off the first half; runPeriodBreak gives the other side the
			// second half of each pair.
			firstKickOff = soccerEngine.rand.Toss() > 0 ? "home" : "away";
			currentPeriod = 0;
			halfStart = true;
			engineState = 0;
			engineStateInfo = new Dictionary<string, object>();
			teamInPlay = firstKickOff;
			playerOnBall = 0;
			time = 0f;
			nextEngineState = CONST.LINEUP_250;
			nextEngineStateInfo = new Dictionary<string, object> { { "type", "lineup" } };
			nextTeamInPlay = firstKickOff;
			nextPlayerOnBall = 0;
			// engineState 0 is only a placeholder: the first runNextState closes it at time 0 and
			// starts the line-up state.
			nextStateTime = 0f;
			prevBallPos = ball.getPosition(0f);
			commentary.add(teamName("home") + " v " + teamName("away"), "", false);
		}

		public void setController(SeController controller)
		{
			seController = controller;
			soccerEngine.seController = controller;
		}

		#region THE STEP
		/// <summary>
		/// Ends the current state at nextStateTime and runs the next one.
		/// </summary>
		public void runNextState()
		{
			if (over)
			{
				return;
			}
			// Length of the state now ending, never negative.
			float interval = Mathf.Max(0f, nextStateTime - time);

			if (nextEngineStateInfo == null)
			{
				nextEngineStateInfo = new Dictionary<string, object>();
			}

			// decisions on the state that is ending
			if (inShootout && engineState == CONST.PENALTY_11)
			{
				// A shoot-out kick ends in a result state whatever the teams chose next.
				shootoutKickOutcome(interval);
			}
			else if (!inShootout)
			{
				// An offside reported with the possession state is turned into a free kick for the
				// other side before the ball check runs.
				if (nextEngineState == CONST.POSSESSION_1 && infoType(nextEngineStateInfo) == "offside")
				{
					offsideToFreeKick();
				}
				refereeBallCheck(interval);
			}
			// Recomputed because the checks above can bring nextStateTime forward to the moment
			// the ball crossed a line.
			interval = Mathf.Max(0f, nextStateTime - time);

			// Possession is credited in seconds of open play to the side in play.
			if (isOpenPlay(engineState) && teams.ContainsKey(teamInPlay))
			{
				matchStats.teams[teamInPlay].poss += interval;
			}

			if (!inShootout)
			{
				// Order matters: a period end replaces the restart, and checkInstructions then
				// leaves it alone because it only reacts to restart states.
				checkPeriodEnd();
				checkInstructions();
			}

			// the new state starts
			prevBallPos = ball.getPosition(interval);
			prevEngineState = engineState;
			prevStateTime = time;
			prevAction = action;
			action = CONST.NONE;

			// Ball, both teams and both officials move on by the same interval, so they all share
			// the new state's time 0.
			ball.prepareNextState(interval);
			foreach (string ha in new string[] { "home", "away" })
			{
				if (teams.ContainsKey(ha))
				{
					teams[ha].prepareNextState(interval);
				}
			}
			referee.prepareNextState(interval);
			physio.prepareNextState(interval);
			if (ball.player != null)
			{
				// a carried ball's own curve waits where it is, should it be let go
				ball.move(ball.getPosition(0f));
			}

			time = nextStateTime;
			engineState = nextEngineState;
			engineStateInfo = nextEngineStateInfo;
			// An unknown team name keeps the previous side in play.
			teamInPlay = teams.ContainsKey(nextTeamInPlay) ? nextTeamInPlay : teamInPlay;
			playerOnBall = nextPlayerOnBall;
			if (engineStateInfo == null)
			{
				engineStateInfo = new Dictionary<string, object>();
			}

			// At a half's opening team talk, the freshness clock of both teams restarts from now.
			if (engineState == CONST.TEAM_TALK_101 && halfStart)
			{
				foreach (KeyValuePair<string, cTeam> kv in teams)
				{
					kv.Value.lastFreshnessUpdate = time;
				}
			}
			// A corner is counted once: not when corner 104 follows itself, and not when play
			// comes back from the instruction states to the saved restart.
			bool fromInstructions = prevEngineState >= CONST.INSTRUCTIONS_500 && prevEngineState <= CONST.INSTRUCTIONS_509;
			if ((engineState == CONST.CORNER_104 || engineState == CONST.CORNER_110) && prevEngineState != CONST.CORNER_104 && !fromInstructions)
			{
				matchStats.teams[teamInPlay].corner++;
			}

			// run it
			nextStateSet = false;
			// Core states set their own next state; any other goes to the teams.
			bool coreState = runCoreState();
			if (!coreState)
			{
				runTeams();
			}
			afterRun();
		}

		private void runTeams()
		{
			// A state with no handler is logged and play restarts with a free kick, so the match
			// never stalls.
			if (!isRouted(engineState))
			{
				Debug.LogError("engine state " + engineState + " has no handler: play restarts");
				restartPlay();
				return;
			}
			if (inShootout)
			{
				holdShootoutPlayers();
			}
			try
			{
				// The side in play runs first, so the other side's handler sees what it set.
				teams[teamInPlay].runState();
				teams[soccerEngine.otherTeam(teamInPlay)].runState();
			}
			catch (Exception e)
			{
				Debug.LogError("engine state " + engineState + " failed: " + e);
				restartPlay();
				return;
			}
			// If neither handler set nextStateTime, the match restarts rather than repeating the
			// state.
			if (!nextStateSet)
			{
				// nobody took the state on
				restartPlay();
				return;
			}
			// Referee running and stats are only done for a state that ran through.
			moveReferee();
			recordFromState();
		}

		private void afterRun()
		{
			if (nextEngineStateInfo == null)
			{
				nextEngineStateInfo = new Dictionary<string, object>();
			}
			if (!teams.ContainsKey(nextTeamInPlay))
			{
				nextTeamInPlay = teamInPlay;
			}
			// The next state starts at least 0.01 s later, NaN included, so time always moves on.
			if (float.IsNaN(nextStateTime) || nextStateTime < time + 0.01f)
			{
				nextStateTime = time + 0.01f;
			}
			// no single step of play lasts longer than this
			if (!isCoreState(engineState) && nextStateTime > time + MAX_STATE_TIME)
			{
				nextStateTime = time + MAX_STATE_TIME;
			}
			// a chain of instant states that never lets time move on is broken off
			if (nextStateTime - time < 0.05f)
			{
				quickStates++;
				if (quickStates > 200)
				{
					quickStates = 0;
					restartPlay();
				}
			}
			else
			{
				quickStates = 0;
			}
			// Only the latest 200 animations are kept.
			if (playerAnimations.Count > 200)
			{
				playerAnimations.RemoveRange(0, playerAnimations.Count - 200);
			}
			// Ratings and cards are refreshed once per match minute.
			int minute = (int)(simTimeToMatchTime(time) / 60f);
			if (minute != lastStatsMinute)
			{
				lastStatsMinute = minute;
				updatePlayerStats();
			}
		}

		/// <summary>
		/// Play resumes with an indirect free kick to the side in play where the ball is.
		/// </summary>
		private void restartPlay()
		{
			// The ball is grounded, kept 1 m inside the lines and freed; the same side takes a
			// free kick there one second later.
			v3d pos = ball.getPosition(0f);
			pos.vz = 0f;
			clampToPitch(pos, 1f);
			ball.player = null;
			ball.move(pos);
			nextEngineState = CONST.FREE_KICK_205;
			nextEngineStateInfo = new Dictionary<string, object>
			{
				{ "type", "freeKick" },
				{ "t", time },
				{ "foulPos", pos }
			};
			nextTeamInPlay = teams.ContainsKey(teamInPlay) ? teamInPlay : "home";
			nextPlayerOnBall = 0;
			nextStateTime = time + 1f;
			action = CONST.NONE;
		}

		#endregion

		#region CORE STATES
		/// <summary>
		/// Returns true when the state is handled here, so runTeams is skipped.
		/// </summary>
		private bool runCoreState()
		{
			switch (engineState)
			{
				case CONST.GOAL_700:
					runGoal();
					return true;
				case KICKOFF_RESET_212:
					runKickOffReset();
					return true;
				case CONST.PERIOD_END_701:
					runPeriodEnd();
					return true;
				case PERIOD_BREAK_703:
					runPeriodBreak();
					return true;
				case CONST.FULL_TIME_702:
					runFullTime();
					return true;
				case CONST.SHOOTOUT_600:
					runShootoutStart();
					return true;
				case SHOOTOUT_KICK_601:
					runShootoutKick();
					return true;
				case SHOOTOUT_RESULT_602:
					runShootoutResult();
					return true;
			}
			return false;
		}

		/// <summary>
		/// t is relative to the current time; a null info becomes an empty one.
		/// </summary>
		private void setNext(int state, Dictionary<string, object> info, string team, int player, float t)
		{
			nextEngineState = state;
			nextEngineStateInfo = info == null ? new Dictionary<string, object>() : info;
			nextTeamInPlay = team;
			nextPlayerOnBall = player;
			nextStateTime = time + t;
		}

		private void runGoal()
		{
			Dictionary<string, object> esi = engineStateInfo;
			// The info's "team" names the scoring side, defaulting to the side in play.
			string scoring = esi.ContainsKey("team") ? (string)esi["team"] : teamInPlay;
			if (!teams.ContainsKey(scoring))
			{
				scoring = teamInPlay;
			}
			string conceding = soccerEngine.otherTeam(scoring);
			cTeam scoringTeam = teams[scoring];

			// The scorer comes from "playerNum", then "ownGoalNum" for an own goal, then the last
			// touch: if the conceding side touched last, it becomes an own goal by that player;
			// otherwise a scoring-side last toucher is credited.
			bool ownGoal = esi.ContainsKey("ownGoal") && esi["ownGoal"] is bool && (bool)esi["ownGoal"];
			int scorer = esi.ContainsKey("playerNum") && esi["playerNum"] is int ? (int)esi["playerNum"] : 0;
			if (scorer == 0 && ownGoal && esi.ContainsKey("ownGoalNum") && esi["ownGoalNum"] is int)
			{
				scorer = (int)esi["ownGoalNum"];
			}
			cTouch last = lastTouch();
			if (scorer == 0 && !ownGoal && last != null && last.team == conceding)
			{
				ownGoal = true;
			}
			if (scorer == 0 && last != null)
			{
				if (ownGoal && last.team == conceding)
				{
					scorer = last.playerNum;
				}
				else if (!ownGoal && last.team == scoring)
				{
					scorer = last.playerNum;
				}
			}
			// An own goal is listed under the conceding side's scorers, while the score still goes
			// to the scoring side.
			string scorerSide = ownGoal ? conceding : scoring;
			// 300 marks an own goal, 2 a penalty scored by the last toucher from a PENALTY_11
			// state, 0 anything else.
			int goalType = 0;
			if (ownGoal)
			{
				goalType = 300;
			}
			else if (last != null && last.state == CONST.PENALTY_11 && last.playerNum == scorer)
			{
				goalType = 2;
			}
			// Rating changes: +1.2 to the scorer, -1 for an own goal, +0.6 to the assister, and
			// -0.4 to the conceding keeper below.
			int assister = ownGoal ? 0 : findAssister(scoring, scorer);

			cTeamStats stats = matchStats.teams[scoring];
			stats.score++;
			homeScore = matchStats.teams["home"].score;
			awayScore = matchStats.teams["away"].score;

			float clock = simTimeToMatchTime(time);
			if (scorer > 0)
			{
				cTeamStats scorerStats = matchStats.teams[scorerSide];
				if (!scorerStats.scorerIDs.Contains(scorer))
				{
					scorerStats.scorerIDs.Add(scorer);
					scorerStats.scorerInfo[scorer] = new List<cScorerInfo>();
				}
				cScorerInfo info = new cScorerInfo();
				info.time = clock;
				info.goalType = goalType;
				info.assister = assister;
				scorerStats.scorerInfo[scorer].Add(info);
				addRating(scorerSide, scorer, ownGoal ? -1f : 1.2f);
				if (assister > 0)
				{
					addRating(scoring, assister, 0.6f);
				}
			}
			// keeperNum gives 0 when no one fills slot 1, and addRating ignores 0.
			addRating(conceding, keeperNum(conceding), -0.4f);
			referee.recordStoppage(time, soccerEngine.matchSetup.timings.goalStoppageTime, currentPeriod);

			string text = "GOAL! " + teamName(scoring);
			if (scorer > 0)
			{
				text += " - " + playerName(scorerSide, scorer) + (ownGoal ? " (own goal)" : (goalType == 2 ? " (pen)" : ""));
			}
			text += " " + minuteText(clock) + "  " + homeScore + "-" + awayScore;
			commentary.add(text, scoring, true);

			// celebrations; the other side walks back for the kick-off
			if (!esi.ContainsKey("goalDirection"))
			{
				esi["goalDirection"] = scoringTeam.goalDirection;
			}
			if (!esi.ContainsKey("celebrator") && !ownGoal && scorer > 0)
			{
				esi["celebrator"] = scorer;
			}
			afterGoalmouthDeadball = 0;
			afterDirectFreekick = false;
			// until the kick-off the scoring side applauds and the other side is upset
			foreach (cPlayer p in scoringTeam.players.Values)
			{
				p.isClapping = true;
			}
			foreach (cPlayer p in teams[conceding].players.Values)
			{
				p.isUpset = true;
			}
			// Celebrations last at least 5 s; setNext caps the wait before the reset at 20 s.
			float celebTime = 5f;
			try
			{
				celebTime = Mathf.Max(celebTime, scoringTeam.celebrateGoal(esi));
				teams[conceding].returnPlayersToKickOffPositions(1, conceding, null, false);
			}
			catch (Exception e)
			{
				Debug.LogError("goal celebration failed: " + e);
			}
			referee.runTo(new v3d(-3f, -10f, 0f), soccerEngine.movement.jogSpeed);
			// The conceding side kicks off after the reset.
			setNext(KICKOFF_RESET_212, new Dictionary<string, object> { { "type", "kickOff" } }, conceding, 0, Mathf.Min(celebTime, 20f));
		}

		/// <summary>
		/// Clears the celebration flags, puts the ball on the centre spot and starts the team talk
		/// 0.1 s later, with the side already in play kicking off.
		/// </summary>
		private void runKickOffReset()
		{
			foreach (cTeam team in teams.Values)
			{
				foreach (cPlayer p in team.players.Values)
				{
					p.isClapping = false;
					p.isUpset = false;
				}
			}
			ball.player = null;
			ball.move(new v3d(0f, 0f, 0f));
			afterGoalmouthDeadball = 0;
			afterDirectFreekick = false;
			setNext(CONST.TEAM_TALK_101, new Dictionary<string, object> { { "type", "kickOff" } }, teamInPlay, 0, 0.1f);
		}

		private void runPeriodEnd()
		{
			ball.player = null;
			ball.stop();
			referee.standStill();
			float clock = simTimeToMatchTime(time);
			string score = homeScore + "-" + awayScore;

			// Level is judged on aggregate in a second leg.
			bool level = isLevel();
			bool needsWinner = fixtureInfo.extraTime || fixtureInfo.penalties;
			int next;
			string text;
			// Branches in order: first half leads to a break; a level 90 minutes with extra time
			// to a break; the first extra half to a break; level with penalties after the second
			// half or extra time to the shoot-out; anything else to full time.
			if (currentPeriod == 0)
			{
				text = "Half time";
				next = PERIOD_BREAK_703;
			}
			else if (currentPeriod == 1 && level && needsWinner && fixtureInfo.extraTime)
			{
				text = "Full time: extra time to come";
				next = PERIOD_BREAK_703;
			}
			else if (currentPeriod == 2)
			{
				text = "Half time in extra time";
				next = PERIOD_BREAK_703;
			}
			else if (currentPeriod >= 1 && level && fixtureInfo.penalties)
			{
				text = "Penalties to decide it";
				next = CONST.SHOOTOUT_600;
			}
			else
			{
				text = "Full time";
				next = CONST.FULL_TIME_702;
			}
			commentary.add(text + "  " + teamName("home") + " " + score + " " + teamName("away"), "", false);
			finalClock = clock;

			float walkTime = 3f;
			if (next != CONST.FULL_TIME_702)
			{
				// Advancing the period here makes runPeriodBreak see the half to come; halfStart
				// makes the clock hold at its start and checkPeriodEnd wait.
				currentPeriod++;
				halfStart = true;
			}
			// Reads as (break and now period 1) or full time: players walk to the tunnel only at
			// half time and at the end, for at least 3 s.
			if (next == PERIOD_BREAK_703 && currentPeriod == 1 || next == CONST.FULL_TIME_702)
			{
				// off to the dressing rooms
				try
				{
					foreach (KeyValuePair<string, cTeam> kv in teams)
					{
						walkTime = Mathf.Max(walkTime, kv.Value.returnPlayersToTunnel(soccerEngine.movement.jogSpeed));
					}
				}
				catch (Exception e)
				{
					Debug.LogError("players' walk off failed: " + e);
				}
				// The walk caps the wait at 20 s.
				walkTime = Mathf.Min(walkTime, 20f);
			}
			setNext(next, new Dictionary<string, object> { { "type", "periodEnd" } }, teamInPlay, 0, walkTime);
		}

		private void runPeriodBreak()
		{
			// change ends; the changes waiting on each side are made now
			foreach (KeyValuePair<string, cTeam> kv in teams)
			{
				// Ends change before any side's changes are made.
				kv.Value.changeEnds();
			}
			foreach (string ha in new string[] { "home", "away" })
			{
				cSquad squad = squads[ha];
				try
				{
					if (squad.isAI)
					{
						teams[ha].manageAITactics(ha, PERIOD_BREAK_703);
					}
					if (squad.hasPendingInstructions())
					{
						// Changes that pass the test are made at once; an AI side's failed changes
						// are dropped, a human side's stay waiting.
						cSquad.cPendingRes res = squad.testPendingInstructions();
						if (res != null && res.success)
						{
							teams[ha].halftimeInstructions(res);
							// subs[0] lists players going off and subs[1] those coming on, paired
							// by index.
							for (int i = 0; i < res.subs[0].Count && i < res.subs[1].Count; i++)
							{
								commentary.add("Substitution: " + playerName(ha, res.subs[1][i]) + " on for " + playerName(ha, res.subs[0][i]), ha, false);
							}
						}
						else if (squad.isAI)
						{
							// Only AI sides lose their waiting changes here.
							squad.clearPendingChanges();
						}
					}
				}
				catch (Exception e)
				{
					Debug.LogError("half-time changes failed: " + e);
				}
			}
			ball.player = null;
			ball.move(new v3d(0f, 0f, 0f));
			referee.movement = cMovement.standStill(new v3d(-3f, -12f, 0f), 0f);
			physio.movement = cMovement.standStill(physio.benchPos, 0f);

			// the other side kicks off the second half of each pair
			string kickOff = firstKickOff;
			// currentPeriod was already advanced, so 1 and 3 are second halves (the other side
			// kicks off) and 2 is the first extra half (the first kicker again).
			if (currentPeriod == 1 || currentPeriod == 3)
			{
				kickOff = soccerEngine.otherTeam(firstKickOff);
			}
			setNext(KICKOFF_RESET_212, new Dictionary<string, object> { { "type", "kickOff" } }, kickOff, 0, 2f);
		}

		private void runFullTime()
		{
			// With over set, runNextState returns at once, so this state is the last one run.
			over = true;
			halfStart = false;
			ball.player = null;
			ball.stop();
			if (finalClock < 0f)
			{
				finalClock = simTimeToMatchTime(time);
			}
			updatePlayerStats();
			// The next state is full time again, far in the future.
			setNext(CONST.FULL_TIME_702, new Dictionary<string, object> { { "type", "fullTime" } }, teamInPlay, 0, 1000000f);
		}
		#endregion

		#region SHOOT-OUT
		private void runShootoutStart()
		{
			// The clock stops at the shoot-out's start, and everyone faces +1 so all kicks go to
			// the same goal.
			inShootout = true;
			currentPeriod = 4;
			halfStart = false;
			periods[4][2] = time;
			shootoutKicks = new int[2];
			shootoutGoals = new int[2];
			shootoutFirst = soccerEngine.rand.Toss() > 0 ? "home" : "away";
			shootoutKicker = shootoutFirst;
			ball.player = null;
			ball.move(new v3d(soccerEngine.places.penaltySpot[1].vx, 0f, 0f));

			float t = 2f;
			try
			{
				foreach (KeyValuePair<string, cTeam> kv in teams)
				{
					// Each player jogs to his shoot-out spot; the state waits for the slowest, at
					// least 2 s and at most 20 s.
					kv.Value.setGoalDirection(1);
					Dictionary<int, v3d> spots = kv.Value.getShootoutPositions(1);
					foreach (KeyValuePair<int, v3d> spot in spots)
					{
						if (kv.Value.players.ContainsKey(spot.Key))
						{
							t = Mathf.Max(t, kv.Value.players[spot.Key].move(spot.Value, CONST.RUNNING, soccerEngine.movement.jogSpeed));
						}
					}
				}
			}
			catch (Exception e)
			{
				Debug.LogError("shoot-out line-up failed: " + e);
			}
			referee.runTo(new v3d(soccerEngine.places.penaltySpot[1].vx - 6f, -12f, 0f), soccerEngine.movement.jogSpeed);
			commentary.add("Penalty shoot-out", "", false);
			// The side that won the shoot-out toss goes first.
			setNext(SHOOTOUT_KICK_601, new Dictionary<string, object> { { "type", "shootout" } }, shootoutKicker, 0, Mathf.Min(t, 20f));
		}

		private void runShootoutKick()
		{
			string kicking = shootoutKicker;
			string keeping = soccerEngine.otherTeam(kicking);
			cTeam team = teams[kicking];
			// The kicking side attacks +1 and the keeping side defends it from -1.
			team.setGoalDirection(1);
			teams[keeping].setGoalDirection(-1);
			int idx = kicking == "home" ? 0 : 1;
			int taker = 0;
			try
			{
				// The count of kicks already taken picks this kicker.
				taker = team.getShootoutTakerNum(shootoutKicks[idx]);
			}
			catch (Exception e)
			{
				Debug.LogError("shoot-out taker failed: " + e);
			}
			// If the taker is not on the pitch, the last player the dictionary enumerates takes
			// it.
			if (!team.players.ContainsKey(taker))
			{
				foreach (int num in team.players.Keys)
				{
					taker = num;
				}
			}
			ball.player = null;
			v3d spot = v3d.clone(soccerEngine.places.penaltySpot[1]);
			ball.move(spot);
			Dictionary<string, object> esi = new Dictionary<string, object>
			{
				{ "type", "pen" },
				{ "kickPos", spot },
				{ "takerNum", taker },
				{ "shootout", true }
			};
			// Handed to the team code as a penalty with "shootout" set; when a PENALTY_11 state
			// ends in the shoot-out, runNextState calls shootoutKickOutcome.
			setNext(CONST.PENALTY_63, esi, kicking, taker, 1f);
		}

		// in a shoot-out everyone but the taker and the keeper in goal stays where he is
		private void holdShootoutPlayers()
		{
			// Run before each team state in the shoot-out: everyone but the taker and the keeping
			// side's slot-1 player is made to stand still.
			cTeam keeping = teams[soccerEngine.otherTeam(teamInPlay)];
			cPlayer goalie = keeping.teamPos.ContainsKey(1) ? keeping.teamPos[1] : null;
			foreach (KeyValuePair<string, cTeam> kv in teams)
			{
				foreach (KeyValuePair<int, cPlayer> p in kv.Value.players)
				{
					if ((kv.Key == teamInPlay && p.Key == playerOnBall) || p.Value == goalie)
					{
						continue;
					}
					p.Value.standStill();
				}
			}
		}

		// after the kick: a goal if the ball crosses the line inside the goal before anyone stops it
		private void shootoutKickOutcome(float interval)
		{
			// A goal either comes from the team code choosing GOAL_700 or from the ball crossing
			// the goal line inside the goal mouth before the state ends.
			bool scored = nextEngineState == CONST.GOAL_700;
			if (!scored)
			{
				float tCross;
				v3d cross;
				// On a crossing, the state is cut short at that moment.
				if (findBallExit(interval, out tCross, out cross) && Mathf.Abs(cross.vx) >= 52f && isInGoalMouth(cross))
				{
					scored = true;
					nextStateTime = time + tCross;
				}
			}
			string kicking = teamInPlay;
			Dictionary<string, object> esi = new Dictionary<string, object>
			{
				{ "type", "shootout" },
				{ "team", kicking },
				{ "scored", scored },
				{ "playerNum", playerOnBall }
			};
			// The result state replaces any goal state, so shoot-out goals never reach the match
			// score, only shootoutGoals and the side's shootout stat.
			nextEngineState = SHOOTOUT_RESULT_602;
			nextEngineStateInfo = esi;
			nextTeamInPlay = kicking;
			nextPlayerOnBall = playerOnBall;
		}

		private void runShootoutResult()
		{
			Dictionary<string, object> esi = engineStateInfo;
			// Taken from the info that shootoutKickOutcome built.
			string kicking = (string)esi["team"];
			bool scored = (bool)esi["scored"];
			int idx = kicking == "home" ? 0 : 1;
			shootoutKicks[idx]++;
			if (scored)
			{
				shootoutGoals[idx]++;
				matchStats.teams[kicking].shootout++;
			}
			int taker = (int)esi["playerNum"];
			commentary.add(playerName(kicking, taker) + (scored ? " scores" : " misses") + "  (" + shootoutGoals[0] + "-" + shootoutGoals[1] + ")", kicking, scored);

			if (shootoutDecided())
			{
				// Reached only when shootoutDecided has seen unequal goals, so the side with more
				// wins.
				string winner = shootoutGoals[0] > shootoutGoals[1] ? "home" : "away";
				commentary.add(teamName(winner) + " win " + shootoutGoals[0] + "-" + shootoutGoals[1] + " on penalties", winner, true);
				setNext(CONST.FULL_TIME_702, new Dictionary<string, object> { { "type", "fullTime" } }, teamInPlay, 0, 3f);
				return;
			}
			// Sides alternate kicks, three seconds apart.
			shootoutKicker = soccerEngine.otherTeam(kicking);
			ball.player = null;
			ball.stop();
			setNext(SHOOTOUT_KICK_601, new Dictionary<string, object> { { "type", "shootout" } }, shootoutKicker, 0, 3f);
		}

		private bool shootoutDecided()
		{
			// Indices 0 and 1 are home and away; first and second follow the shoot-out toss.
			int first = shootoutFirst == "home" ? 0 : 1;
			int second = 1 - first;
			int kicksFirst = shootoutKicks[first];
			int kicksSecond = shootoutKicks[second];
			// Within five kicks each it ends when one side's goals exceed the other's plus its
			// kicks left: 3 from 3 against 0 from 3 ends it, as 3 > 0 + 2.
			if (kicksFirst <= 5 && kicksSecond <= 5)
			{
				int leftFirst = 5 - kicksFirst;
				int leftSecond = 5 - kicksSecond;
				if (shootoutGoals[first] > shootoutGoals[second] + leftSecond)
				{
					return true;
				}
				if (shootoutGoals[second] > shootoutGoals[first] + leftFirst)
				{
					return true;
				}
				if (kicksFirst < 5 || kicksSecond < 5)
				{
					return false;
				}
			}
			if (kicksFirst == kicksSecond && shootoutGoals[first] != shootoutGoals[second])
			{
				return true;
			}
			// After 30 kicks each and still level, a toss adds a goal to one side so the shoot-out
			// ends.
			if (kicksFirst == kicksSecond && kicksFirst >= 30)
			{
				// no end in sight: the toss decides
				shootoutGoals[soccerEngine.rand.Toss() > 0 ? 0 : 1]++;
				return true;
			}
			return false;
		}
		#endregion

		#region REFEREE DECISIONS
		/// <summary>
		/// If the free or carried ball leaves the pitch before the next state while play should
		/// go on, the state ends where it crossed: a goal, a throw-in, a goal kick or a corner.
		/// </summary>
		private void refereeBallCheck(float interval)
		{
			// Only checked when the ball was live in the ending state and the teams plan open play
			// next; otherwise play has already stopped.
			if (!isBallLive(engineState) || !isOpenPlay(nextEngineState))
			{
				return;
			}
			float tCross;
			v3d cross;
			if (!findBallExit(interval, out tCross, out cross))
			{
				return;
			}
			// The side in play is taken as the last to touch the ball.
			string lastTeam = teams.ContainsKey(teamInPlay) ? teamInPlay : "home";
			string other = soccerEngine.otherTeam(lastTeam);
			int xSign = cross.vx >= 0f ? 1 : -1;
			int ySign = cross.vy >= 0f ? 1 : -1;
			Dictionary<string, object> info = new Dictionary<string, object>();
			info["t"] = time + tCross;
			// Goal lines are at |x| = 52 and touchlines at |y| = 39.
			if (Mathf.Abs(cross.vx) >= 52f)
			{
				// The attacking side is the one whose goal direction points to the end where the
				// ball crossed.
				string attacking = teams["home"].goalDirection == xSign ? "home" : "away";
				string defending = soccerEngine.otherTeam(attacking);
				if (isInGoalMouth(cross))
				{
					// The defending side touching last makes it an own goal; playerNum 0 lets
					// runGoal credit the last toucher.
					bool own = lastTeam == defending;
					info["type"] = "goal";
					info["team"] = attacking;
					info["playerNum"] = own ? 0 : playerOnBall;
					info["ownGoal"] = own;
					if (!own)
					{
						info["celebrator"] = playerOnBall;
					}
					info["goalDirection"] = teams[attacking].goalDirection;
					info["pPos"] = new v3d(cross.vx, cross.vy, 0f);
					setOverride(CONST.GOAL_700, info, attacking, own ? 0 : playerOnBall, tCross);
					return;
				}
				// The restart spot sits on the goal line, within the touchlines; boundaryInfo
				// holds 2 for a goal line or 1 for a touchline, then the x and y signs.
				v3d pPos = new v3d(xSign * 52f, Mathf.Clamp(cross.vy, -39f, 39f), 0f);
				info["pPos"] = pPos;
				info["boundaryInfo"] = new int[] { 2, xSign, ySign };
				// Attackers putting it out give a goal kick to the defenders; otherwise a corner
				// to the attackers.
				if (lastTeam == attacking)
				{
					info["type"] = "goalKick";
					setOverride(CONST.GOAL_KICK_103, info, defending, 0, tCross);
				}
				else
				{
					info["type"] = "corner";
					setOverride(CONST.CORNER_104, info, attacking, 0, tCross);
				}
				return;
			}
			// A throw-in always goes to the side that did not touch it last.
			info["type"] = "throwIn";
			info["pPos"] = new v3d(Mathf.Clamp(cross.vx, -52f, 52f), ySign * 39f, 0f);
			info["boundaryInfo"] = new int[] { 1, xSign, ySign };
			setOverride(CONST.THROW_IN_107, info, other, 0, tCross);
		}

		private void setOverride(int state, Dictionary<string, object> info, string team, int player, float t)
		{
			nextEngineState = state;
			nextEngineStateInfo = info;
			nextTeamInPlay = team;
			nextPlayerOnBall = player;
			// The replacement state starts at least 0.01 s later.
			nextStateTime = time + Mathf.Max(0.01f, t);
		}

		// the first moment in [0, interval] the whole ball is over a line, coming from inside
		private bool findBallExit(float interval, out float tCross, out v3d cross)
		{
			tCross = 0f;
			cross = null;
			// Samples the ball every 1/60 s, at most 6000 samples (100 s), and reports the first
			// sample outside after one inside.
			float step = 1f / 60f;
			v3d prev = ball.getPosition(0f);
			bool prevInside = isBallInside(prev);
			int steps = Mathf.CeilToInt(interval / step);
			if (steps > 6000)
			{
				steps = 6000;
			}
			for (int i = 1; i <= steps; i++)
			{
				float t = Mathf.Min(interval, i * step);
				v3d pos = ball.getPosition(t);
				bool inside = isBallInside(pos);
				// A ball that starts outside must come back in before a crossing counts.
				if (prevInside && !inside)
				{
					// where it crossed, between the two samples
					float lineX = 52f + BALL_RADIUS;
					float lineY = 39f + BALL_RADIUS;
					// f is the fraction of the last step at which the ball reached line plus
					// radius; the smaller fraction is the line crossed first, e.g. x going from
					// 52.0 to 52.3 gives f = 0.11 / 0.3 ≈ 0.37.
					float f = 1f;
					if (Mathf.Abs(pos.vx) > lineX && Mathf.Abs(pos.vx - prev.vx) > 0.0001f)
					{
						f = Mathf.Min(f, (lineX - Mathf.Abs(prev.vx)) / (Mathf.Abs(pos.vx) - Mathf.Abs(prev.vx)));
					}
					if (Mathf.Abs(pos.vy) > lineY && Mathf.Abs(pos.vy - prev.vy) > 0.0001f)
					{
						f = Mathf.Min(f, (lineY - Mathf.Abs(prev.vy)) / (Mathf.Abs(pos.vy) - Mathf.Abs(prev.vy)));
					}
					f = Mathf.Clamp01(f);
					cross = new v3d(prev.vx + (pos.vx - prev.vx) * f, prev.vy + (pos.vy - prev.vy) * f, prev.vz + (pos.vz - prev.vz) * f);
					// which line it went over first
					if (Mathf.Abs(cross.vx) >= lineX - 0.001f)
					{
						cross.vx = Mathf.Sign(cross.vx) * 52f;
					}
					else
					{
						cross.vy = Mathf.Sign(cross.vy) * 39f;
					}
					// Crossing time is the previous sample's time plus f of a step, never below 0.
					tCross = t - step + step * f;
					if (tCross < 0f)
					{
						tCross = 0f;
					}
					return true;
				}
				prev = pos;
				prevInside = inside;
			}
			return false;
		}

		private bool isBallInside(v3d pos)
		{
			// The ball is out only once its centre is a radius beyond a line, so the whole ball
			// has crossed.
			return Mathf.Abs(pos.vx) <= 52f + BALL_RADIUS && Mathf.Abs(pos.vy) <= 39f + BALL_RADIUS;
		}

		private bool isInGoalMouth(v3d cross)
		{
			cMatchSetup.cDimensions dims = soccerEngine.matchSetup.dimensions;
			// Inside the posts and under the bar, each narrowed by the ball radius: dims.goal.vy
			// is the goal's width and vz its height.
			return Mathf.Abs(cross.vy) < dims.goal.vy * 0.5f - BALL_RADIUS && cross.vz < dims.goal.vz - BALL_RADIUS;
		}

		// an offside ends in an indirect free kick to the defending side
		private void offsideToFreeKick()
		{
			Dictionary<string, object> esi = nextEngineStateInfo;
			// Keeps the offence spot and time, falling back on the ball's position and now.
			v3d foulPos = esi.ContainsKey("foulPos") ? (v3d)esi["foulPos"] : ball.getPosition(0f);
			nextEngineState = CONST.FREE_KICK_205;
			nextEngineStateInfo = new Dictionary<string, object>
			{
				{ "type", "offside" },
				{ "t", esi.ContainsKey("t") ? esi["t"] : (object)time },
				{ "foulPos", foulPos }
			};
			// The free kick goes to the opposite side from the one planned to have the ball.
			nextTeamInPlay = soccerEngine.otherTeam(nextTeamInPlay);
			nextPlayerOnBall = 0;
		}

		/// <summary>
		/// Once the period's time and its stoppage are up, the referee blows at the next moment
		/// play can stop.
		/// </summary>
		private void checkPeriodEnd()
		{
			// Skipped while a period waits for its kick-off, in the shoot-out, and when the next
			// state is a core state other than the kick-off reset.
			if (halfStart || currentPeriod > 3 || isCoreState(nextEngineState) && nextEngineState != KICKOFF_RESET_212)
			{
				return;
			}
			// Judged at the moment the next state would start.
			float clock = simTimeToMatchTime(nextStateTime);
			float end = periods[currentPeriod][1];
			if (clock < end)
			{
				return;
			}
			// Added time is fixed when the period's time is up: stoppage seconds rounded up to
			// minutes, at most 8, with at least 1 in the second half of each pair; e.g. 130 s
			// gives 3 minutes.
			if (addedTime[currentPeriod] < 0f)
			{
				float stop = referee.stoppage[currentPeriod];
				float minutes = Mathf.Min(Mathf.Ceil(stop / 60f), 8f);
				if (currentPeriod % 2 == 1 && minutes < 1f)
				{
					minutes = 1f;
				}
				addedTime[currentPeriod] = minutes * 60f;
				if (minutes > 0f)
				{
					commentary.add("Added time: " + (int)minutes + " minute" + (minutes > 1f ? "s" : ""), "", false);
				}
			}
			end += addedTime[currentPeriod];
			if (clock < end)
			{
				return;
			}
			// The whistle waits for a calm restart or open play; once more than 90 s overdue, any
			// next state ends the period except a penalty or the states numbered 300 to 599.
			int n = nextEngineState;
			bool penalty = n == CONST.PENALTY_106 || n == CONST.PENALTY_112 || n == CONST.PENALTY_63 || n == CONST.PENALTY_64 || n == CONST.PENALTY_11;
			bool calm = n == CONST.POSSESSION_1 || n == kEngineState.RESTART_KICK || n == CONST.KEEPER_KICK_60
				|| n == CONST.THROW_IN_107 || n == CONST.GOAL_KICK_103 || n == CONST.CORNER_104 || n == CONST.CORNER_110
				|| n == CONST.FREE_KICK_205 || n == KICKOFF_RESET_212 || n == CONST.TEAM_TALK_101;
			bool overdue = clock > end + 90f && !penalty && !(n >= 300 && n < 600);
			if (!calm && !overdue)
			{
				return;
			}
			// nextStateTime and nextTeamInPlay are kept, so the period ends when the planned state
			// would have started.
			nextEngineState = CONST.PERIOD_END_701;
			nextEngineStateInfo = new Dictionary<string, object> { { "type", "periodEnd" } };
			nextPlayerOnBall = 0;
		}

		/// <summary>
		/// At a restart, the AI managers may make changes, and waiting changes of either side are
		/// made through the instruction states before play restarts.
		/// </summary>
		private void checkInstructions()
		{
			// Acts only at restarts; other states pass straight through.
			int n = nextEngineState;
			if (n != CONST.THROW_IN_107 && n != CONST.GOAL_KICK_103 && n != CONST.CORNER_104 && n != CONST.CORNER_110
				&& n != CONST.FREE_KICK_205 && n != KICKOFF_RESET_212)
			{
				return;
			}
			Dictionary<string, object> restartInfo = nextEngineStateInfo;
			// "instDone" marks a restart already seen, so it is not handled again when the
			// instruction states hand it back.
			if (restartInfo.ContainsKey("instDone"))
			{
				return;
			}
			restartInfo["instDone"] = true;

			float clock = simTimeToMatchTime(nextStateTime);
			foreach (string ha in new string[] { "home", "away" })
			{
				if (!squads.ContainsKey(ha) || !squads[ha].isAI)
				{
					continue;
				}
				try
				{
					// AI tactics are reviewed at most once per 300 s of match clock (one timer for
					// both sides); late substitutions are tried at every restart.
					if (clock - lastAIManage >= 300f)
					{
						teams[ha].manageAITactics(ha, n);
					}
					teams[ha].DoLateMatchSubs(ha);
				}
				catch (Exception e)
				{
					Debug.LogError("AI manager failed: " + e);
				}
			}
			if (clock - lastAIManage >= 300f)
			{
				lastAIManage = clock;
			}

			string serving;
			// Home's waiting changes are checked first; the instruction info then names the other
			// side in "team".
			if (squads["home"].hasPendingInstructions())
			{
				serving = "away";
			}
			else if (squads["away"].hasPendingInstructions())
			{
				serving = "home";
			}
			else
			{
				return;
			}
			// The restart's state and info are kept in "preInstEs" and "preInstEsi" so play can
			// resume with it after the changes.
			nextEngineStateInfo = new Dictionary<string, object>
			{
				{ "type", "inst" },
				{ "team", serving },
				{ "doneTeam", "" },
				{ "playersOff", new List<int>() },
				{ "playersOn", new List<int>() },
				{ "swapsOff", new List<int>() },
				{ "swapsOn", new List<int>() },
				{ "lineUp", new List<int>() },
				{ "instChanges", -1 },
				{ "preInstEs", n },
				{ "preInstEsi", restartInfo }
			};
			nextEngineState = CONST.INSTRUCTIONS_502;
		}
		#endregion

		#region AFTER A STATE
		// moves the referee to keep up with play
		private void moveReferee()
		{
			if (!isOpenPlay(nextEngineState) && !isBallLive(engineState))
			{
				return;
			}
			// Aims where the ball will be when the next state starts, at least 0.1 s ahead.
			float dt = Mathf.Max(0.1f, nextStateTime - time);
			v3d target = ball.getPosition(dt);
			target.vz = 0f;
			// Offset 12 m towards the centre line, with x scaled by 0.3 so he keeps mostly to the
			// side of play: ball at (30, 20) gives about (25.1, 9.1).
			v3d toCentre = new v3d(-target.vx * 0.3f, -target.vy, 0f);
			if (v3d.length(toCentre) < 0.1f)
			{
				toCentre = new v3d(0f, -1f, 0f);
			}
			v3d.setLengthXY(toCentre, 12f);
			v3d.add(target, toCentre, false);
			clampToPitch(target, 2f);
			v3d now = referee.getPosition(0f);
			// Moves under 3 m are not worth a run.
			if (v3d.dist(now, target) < 3f)
			{
				return;
			}
			// Sprints at 80% over more than 15 m, else jogs.
			float speed = v3d.dist(now, target) > 15f ? soccerEngine.movement.sprintSpeed * 0.8f : soccerEngine.movement.jogSpeed;
			referee.runTo(target, speed);
		}

		// the stats the state just run produced
		private void recordFromState()
		{
			int es = engineState;
			float clock = simTimeToMatchTime(time);
			Dictionary<string, object> esi = engineStateInfo;

			// Only live states with a player on the ball count as touches; the last 12 are kept.
			if (isBallLive(es) && teams.ContainsKey(teamInPlay) && playerOnBall > 0)
			{
				cTouch touch = new cTouch();
				touch.team = teamInPlay;
				touch.playerNum = playerOnBall;
				touch.state = es;
				touches.Add(touch);
				if (touches.Count > 12)
				{
					touches.RemoveAt(0);
				}
				int states;
				onBall[teamInPlay].TryGetValue(playerOnBall, out states);
				onBall[teamInPlay][playerOnBall] = states + 1;
				if (es == kEngineState.SAVE_COMP)
				{
					addRating(teamInPlay, playerOnBall, 0.15f);
				}
			}

			if (es == CONST.CARD_301 || es == CONST.CARD_302 || es == CONST.CARD_307)
			{
				// A card goes to the side not in play, named by the info's "playerNum".
				string side = soccerEngine.otherTeam(teamInPlay);
				int num = esi.ContainsKey("playerNum") ? (int)esi["playerNum"] : 0;
				cTeamStats stats = matchStats.teams[side];
				if (num > 0)
				{
					// Yellow for CARD_301 and CARD_307, red for CARD_302 and CARD_307, and for
					// CARD_301 when it is the player's second yellow.
					if (es != CONST.CARD_302)
					{
						if (!stats.ycIDs.Contains(num))
						{
							stats.ycIDs.Add(num);
							stats.ycInfo[num] = new List<float>();
						}
						stats.ycInfo[num].Add(clock);
						addRating(side, num, -0.4f);
					}
					// Only checked for CARD_301, the one case whose yellow list was just filled.
					bool secondYellow = es == CONST.CARD_301 && stats.ycInfo[num].Count >= 2;
					if ((es != CONST.CARD_301 || secondYellow) && !stats.rcIDs.Contains(num))
					{
						stats.rcIDs.Add(num);
						stats.rcInfo[num] = clock;
						addRating(side, num, -1.5f);
					}
					string card = es == CONST.CARD_302 ? "Red card" : (es == CONST.CARD_307 || secondYellow ? "Second yellow, sent off" : "Yellow card");
					commentary.add(card + ": " + playerName(side, num) + " " + minuteText(clock), side, es != CONST.CARD_301 || secondYellow);
				}
				manageAIEvent(side, es);
			}
			else if (es == CONST.SENDING_OFF_303)
			{
				string side = esi.ContainsKey("team") ? (string)esi["team"] : soccerEngine.otherTeam(teamInPlay);
				manageAIEvent(side, es);
			}

			// An injury is recorded against the side in play when its path ends; only being
			// carried off (406) triggers an AI reaction.
			if (soccerEngine.injuries.isInjuryRecordState(es) && esi.ContainsKey("playerNum") && esi.ContainsKey("injID"))
			{
				int num = (int)esi["playerNum"];
				int injID = (int)esi["injID"];
				cTeamStats stats = matchStats.teams[teamInPlay];
				if (!stats.injIDs.Contains(num))
				{
					stats.injIDs.Add(num);
					stats.injInfo[num] = new List<cInjInfo>();
				}
				cInjInfo info = new cInjInfo();
				info.time = clock;
				info.injLen = esi.ContainsKey("injLen") ? (int)esi["injLen"] : 0;
				info.injType = injID;
				stats.injInfo[num].Add(info);
				string part = soccerEngine.injuries.data.ContainsKey(injID) ? soccerEngine.injuries.data[injID].name : "injury";
				commentary.add("Injury: " + playerName(teamInPlay, num) + " (" + part + ")", teamInPlay, false);
				if (es == CONST.INJURY_406)
				{
					manageAIEvent(teamInPlay, es);
				}
			}

			if (es == CONST.INSTRUCTIONS_504 && esi.ContainsKey("team") && esi.ContainsKey("playersOff") && esi.ContainsKey("playersOn"))
			{
				string side = (string)esi["team"];
				List<int> off = (List<int>)esi["playersOff"];
				List<int> on = (List<int>)esi["playersOn"];
				// Off and on players are paired by index; a longer list's extra entries are
				// ignored.
				for (int i = 0; i < off.Count && i < on.Count; i++)
				{
					matchStats.registerSub(side, on[i], off[i], Mathf.Floor(clock));
					commentary.add("Substitution: " + playerName(side, on[i]) + " on for " + playerName(side, off[i]), side, false);
				}
			}
		}

		private void manageAIEvent(string side, int eventType)
		{
			if (!squads.ContainsKey(side) || !squads[side].isAI)
			{
				return;
			}
			try
			{
				teams[side].manageAITactics(side, eventType);
			}
			catch (Exception e)
			{
				Debug.LogError("AI manager failed: " + e);
			}
		}

		private cTouch lastTouch()
		{
			return touches.Count == 0 ? null : touches[touches.Count - 1];
		}

		// the team-mate who played the ball to the scorer
		private int findAssister(string side, int scorer)
		{
			// Skips the scorer's own last touches, then credits the touch before them if it was a
			// team-mate's: touches 7, 9, 9 with scorer 9 give 7; an opponent's touch in between
			// gives 0.
			int i = touches.Count - 1;
			while (i >= 0 && touches[i].team == side && touches[i].playerNum == scorer)
			{
				i--;
			}
			if (i >= 0 && touches[i].team == side && touches[i].playerNum != scorer)
			{
				return touches[i].playerNum;
			}
			return 0;
		}

		private void addRating(string side, int num, float amount)
		{
			// Player 0 (nobody) and unknown sides are ignored.
			if (num <= 0 || !rating.ContainsKey(side))
			{
				return;
			}
			float value;
			rating[side].TryGetValue(num, out value);
			rating[side][num] = value + amount;
		}

		private int keeperNum(string side)
		{
			cTeam team = teams[side];
			return team.teamPos.ContainsKey(1) ? team.teamPos[1].playerNum : 0;
		}

		// performance ratings and cards of everyone who has played: from 6, one up for a win and
		// one down for a defeat, as the quick result engine rates, the match's events, and up to
		// one either way for an outfielder's time on the ball against his side's average
		private void updatePlayerStats()
		{
			foreach (string ha in new string[] { "home", "away" })
			{
				if (!teams.ContainsKey(ha))
				{
					continue;
				}
				cTeamStats stats = matchStats.teams[ha];
				cTeamStats other = matchStats.teams[soccerEngine.otherTeam(ha)];
				// +1 for a side ahead, -1 for a side behind, 0 when level.
				float result = Math.Sign(stats.score - other.score);
				int keeper = keeperNum(ha);
				// Average touches over outfielders who have any; the keeper is left out.
				List<int> outfield = onBall[ha].Where(kv => kv.Key != keeper).Select(kv => kv.Value).ToList();
				float average = outfield.Count > 0 ? (float)outfield.Average() : 0f;
				for (int n = 1; n < stats.playerStats.Length; n++)
				{
					cPlayerStats ps = stats.playerStats[n];
					if (ps == null)
					{
						continue;
					}
					ps.yc = stats.ycInfo.ContainsKey(n) ? stats.ycInfo[n].Count : 0;
					ps.rc = stats.rcIDs.Contains(n) ? 1 : 0;
					float extra;
					rating[ha].TryGetValue(n, out extra);
					int states;
					if (n != keeper && average > 0f && onBall[ha].TryGetValue(n, out states))
					{
						// A win, a goal (+1.2) and 30 touches against an average of 20 (+0.5) give
						// 6 + 1 + 1.7 = 8.7, rounded to 9.
						extra += Mathf.Clamp(states / average - 1f, -1f, 1f);
					}
					// A whole number, as the match report shows it.
					ps.perf = Mathf.Round(Mathf.Clamp(6f + result + extra, 1f, 10f));
				}
			}
		}
		#endregion

		#region WHAT THE TEAMS ASK
		public cTactics getTeamTactics(string team, bool live = true)
		{
			return squads[team].getTactics(live);
		}

		public cSquad.cChanges setTeamTactics(cTactics tactics, string team)
		{
			return squads[team].setTactics(tactics);
		}

		public void clearPendingTactics(string team)
		{
			squads[team].clearPendingChanges();
		}

		/// <summary>
		/// The match clock in seconds (0 at the kick-off, 45:00 at the second half's) for an
		/// engine time: it stands still between the end of a period and the next kick-off.
		/// </summary>
		public float simTimeToMatchTime(float simTime)
		{
			// Frozen at the final clock once the match is over.
			if (over && finalClock >= 0f)
			{
				return finalClock;
			}
			int p = Mathf.Clamp(currentPeriod, 0, periods.Length - 1);
			// While a period waits for its kick-off and during the shoot-out, the clock shows the
			// period's start.
			if (halfStart || inShootout)
			{
				return periods[p][0];
			}
			// Otherwise period start plus engine time since the period's kick-off: second half
			// kicked off at engine time 3000, engine time 3090 reads 2790 s (46:30).
			return periods[p][0] + Mathf.Max(0f, simTime - periods[p][2]);
		}

		// in place, and returned
		public v3d clampToPitch(v3d v, float margin)
		{
			// A negative margin lets the point lie that far beyond the lines.
			float maxX = 52f - margin;
			float maxY = 39f - margin;
			v.vx = Mathf.Clamp(v.vx, -maxX, maxX);
			v.vy = Mathf.Clamp(v.vy, -maxY, maxY);
			return v;
		}

		/// <summary>
		/// Runs that would end before time t are slowed so the players arrive at t (up to four
		/// times slower).
		/// </summary>
		public void adjustRunSpeeds(float t)
		{
			foreach (KeyValuePair<string, cTeam> kv in teams)
			{
				foreach (KeyValuePair<int, cPlayer> p in kv.Value.players)
				{
					cPlayer player = p.Value;
					cRun run = player.run;
					// Independent players, runs ending by 0.05 s and runs already lasting to t are
					// left as they are.
					if (player.independent || run == null || run.stop <= 0.05f || run.stop >= t)
					{
						continue;
					}
					// A run ending at 2 s with t = 5 is stretched 2.5 times; with t = 10 the
					// factor is capped at 4, so it ends at 8 s.
					cRun.scale(run, Mathf.Min(t / run.stop, 4f));
				}
			}
		}

		/// <summary>
		/// "direct" within shooting range of the goal attacked, "wide" for a crossing spot beyond
		/// the width of the area, else "indirect".
		/// </summary>
		public string getFreeKickType(v3d foulPos, cPlayer taker, int goalDirection)
		{
			// relX is the distance towards the goal attacked; areaEdge is the x of the front line
			// of that penalty area.
			float relX = foulPos.vx * goalDirection;
			float absY = Mathf.Abs(foulPos.vy);
			cMatchSetup.cDimensions dims = soccerEngine.matchSetup.dimensions;
			float areaEdge = 52f - dims.penaltyarea.x;
			float goalDist = v3d.dist(new v3d(foulPos.vx, foulPos.vy, 0f), new v3d(52f * goalDirection, 0f, 0f));
			float skill = taker == null || taker.attributes == null ? 0.5f : taker.attributes.freekicks;
			// Level with or beyond 6 m short of the area's front line, and outside the area's
			// width less 2 m.
			if (relX > areaEdge - 6f && absY > dims.penaltyarea.y * 0.5f - 2f)
			{
				return "wide";
			}
			// Shooting range grows with the taker's free-kick skill: 29 m from the goal centre at
			// the default 0.5.
			if (goalDist < 24f + 10f * skill && absY < 24f)
			{
				return "direct";
			}
			return "indirect";
		}

		/// <summary>
		/// Where a taker waits dist behind the ball on the line from the goal attacked, off to the
		/// side of his kicking foot.
		/// </summary>
		public v3d getKickerPos(v3d ballPos, int goalDirection, cPlayer taker, float dist)
		{
			// Points from the centre of the goal attacked to the ball, so the taker stands behind
			// the ball facing goal.
			v3d back = new v3d(ballPos.vx - 52f * goalDirection, ballPos.vy, 0f);
			if (v3d.length(back) < 0.01f)
			{
				back = new v3d(-goalDirection, 0f, 0f);
			}
			v3d.normalize(back, false);
			string foot = taker == null || taker.attributes == null ? "r" : taker.attributes.foot;
			if (foot != "r" && foot != "l")
			{
				foot = soccerEngine.rand.Toss() > 0 ? "r" : "l";
			}
			float angle = 20f * Mathf.Deg2Rad;
			// Turned 20°, clockwise for a right-footed taker and anticlockwise otherwise; an
			// unknown foot is tossed.
			v3d.rotateXY(back, foot == "r" ? -angle : angle, false);
			v3d.scale(back, dist, false);
			v3d pos = v3d.add(new v3d(ballPos.vx, ballPos.vy, 0f), back, true);
			// Up to 3 m beyond the lines is allowed, so takers at corners and throw-ins can stand
			// off the pitch.
			return clampToPitch(pos, -3f);
		}

		// "topLeft" .. "bottomRight": left = -x, top = -y
		public string getCorner(v3d pos)
		{
			// Combines the y half (top is negative) with the x half (left is negative).
			string vertical = pos.vy < 0f ? "top" : "bottom";
			string horizontal = pos.vx < 0f ? "Left" : "Right";
			return vertical + horizontal;
		}

		public void AddPlayerAnimation(cPlayer player, PlayerAnimation anim, float animTime)
		{
			playerAnimations.Add(new cPlayerAnimation(player, anim, animTime));
		}

		public void AddPlayerAnimation(cPlayerAnimation animation)
		{
			playerAnimations.Add(animation);
		}
		#endregion

		#region SAVE AND LOAD
		public cState saveState()
		{
			// Holds the ball, the teams and the state-machine fields.
			cState state = new cState();
			state.ball = ball.saveState();
			foreach (KeyValuePair<string, cTeam> kv in teams)
			{
				state.teams[kv.Key] = kv.Value.saveState();
			}
			state.engineState = engineState;
			state.engineStateInfo = engineStateInfo;
			state.nextEngineState = nextEngineState;
			state.nextEngineStateInfo = nextEngineStateInfo;
			state.time = time;
			state.nextStateTime = nextStateTime;
			state.teamInPlay = teamInPlay;
			state.nextTeamInPlay = nextTeamInPlay;
			state.playerOnBall = playerOnBall;
			state.nextPlayerOnBall = nextPlayerOnBall;
			state.action = action;
			return state;
		}

		public void loadState(cState state)
		{
			foreach (KeyValuePair<string, cTeamState> kv in state.teams)
			{
				teams[kv.Key].loadState(kv.Value);
			}
			ball.loadState(state.ball);
			engineState = state.engineState;
			engineStateInfo = state.engineStateInfo;
			nextEngineState = state.nextEngineState;
			nextEngineStateInfo = state.nextEngineStateInfo;
			time = state.time;
			// Goes through the setter, so the loaded state counts as taken on.
			nextStateTime = state.nextStateTime;
			teamInPlay = state.teamInPlay;
			nextTeamInPlay = state.nextTeamInPlay;
			playerOnBall = state.playerOnBall;
			nextPlayerOnBall = state.nextPlayerOnBall;
			action = state.action;
		}
		#endregion

		#region HELPERS
		private static string infoType(Dictionary<string, object> info)
		{
			if (info == null || !info.ContainsKey("type"))
			{
				return "";
			}
			// No info, no "type" key or a non-string value gives "".
			return info["type"] as string ?? "";
		}

		// play goes on through these
		private static bool isOpenPlay(int state)
		{
			return state == kEngineState.POSSESSION || state == kEngineState.RESTART_KICK || state == kEngineState.SAVE_COMP;
		}

		// the ball is in play during these (open play and the moments restarts are taken)
		private static bool isBallLive(int state)
		{
			// Adds the moments restarts are taken to open play.
			return isOpenPlay(state) || state == CONST.TEAM_TALK_6 || state == CONST.THROW_IN_7 || state == CONST.GOAL_KICK_8
				|| state == CONST.CORNER_9 || state == CONST.FREE_KICK_10 || state == CONST.PENALTY_11 || state == CONST.KEEPER_KICK_12;
		}

		private static bool isCoreState(int state)
		{
			return state == CONST.GOAL_700 || state == CONST.PERIOD_END_701 || state == CONST.FULL_TIME_702 || state == PERIOD_BREAK_703
				|| state == KICKOFF_RESET_212 || state == CONST.SHOOTOUT_600 || state == SHOOTOUT_KICK_601 || state == SHOOTOUT_RESULT_602;
		}

		// the states cTeam.runState takes
		private static bool isRouted(int state)
		{
			switch (state)
			{
				// Each listed state is passed to cTeam.runState; runTeams restarts play for any
				// other.
				case 72: case 73: case 104: case 110: case 9: case 204:
				case 68: case 69: case 70: case 103: case 108: case 8:
				case 60: case 61: case 71: case 74: case 12:
				case 102: case 107: case 7:
				case 101: case 6:
				case 250: case 251: case 252:
				case 62: case 13: case 1:
				case 65: case 66: case 67: case 10: case 205: case 206:
				case 63: case 64: case 106: case 112: case 11:
				case 301: case 302: case 305: case 306: case 307:
				case 401: case 402: case 403: case 404: case 405: case 406: case 407:
				case 303:
				case 500: case 502: case 503: case 504: case 505: case 506: case 507: case 508: case 509:
					return true;
			}
			return false;
		}

		private bool isLevel()
		{
			int home = homeScore;
			int away = awayScore;
			// In a second leg, each side's first-leg goals come from the opposite venue: leg 1 won
			// 2-1 at home, then leg 2 won 1-0 by its home side, gives 2-2.
			if (fixtureInfo.isLeg2)
			{
				// the sides swapped venues since the first leg
				home += fixtureInfo.leg1AwayScore;
				away += fixtureInfo.leg1HomeScore;
			}
			return home == away;
		}

		private string teamName(string ha)
		{
			SeFixtureInfo.SeFixtureInfoTeamData team = ha == "home" ? fixtureInfo.home : fixtureInfo.away;
			// Falls back to "home" or "away" when there is no name.
			return team == null || string.IsNullOrEmpty(team.name) ? ha : team.name;
		}

		private string playerName(string ha, int num)
		{
			SeFixtureInfo.SeFixtureInfoTeamData team = ha == "home" ? fixtureInfo.home : fixtureInfo.away;
			// A missing or unnamed player is shown as "#" and his number.
			if (team == null || team.players == null || num <= 0 || num >= team.players.Length || team.players[num] == null)
			{
				return "#" + num;
			}
			SeFixtureInfo.SePlayerInfo p = team.players[num];
			return string.IsNullOrEmpty(p.surName) ? "#" + num : p.surName;
		}

		private static string minuteText(float clock)
		{
			// Whole minutes rounded up, at least 1: 90 seconds gives 2' and 0 gives 1'.
			return Mathf.CeilToInt(Mathf.Max(1f, clock / 60f)) + "'";
		}
		#endregion
	}
}
