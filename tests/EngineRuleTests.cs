using System;
using System.Collections.Generic;
using System.Linq;
using cyberio;
using UnityEngine;
using Xunit;

// The rules the match engine rests on, played through the engine's own code: a match between the
// data file's first two clubs, built as the game builds it (Team.LoadTeam, Game.LoadTeamToSE; the
// home club managed, the away club the AI's), driven one engine state at a time.
[Collection("started game")]
public class EngineRuleTests : IDisposable
{
	readonly List<string> engineErrors = new List<string>();
	readonly Application.LogCallback onLog;
	GameObject pitchHolder;
	int gameSeed;

	public EngineRuleTests(StartedGame game)
	{
		// the engine catches a state that throws, logs it and restarts play: that must not happen
		onLog = (message, stack, type) =>
		{
			if (type == LogType.Error && (message.StartsWith("engine state") || message.Contains(" failed: ")))
			{
				engineErrors.Add(message);
			}
		};
		Application.logMessageReceived += onLog;
	}

	public void Dispose()
	{
		Application.logMessageReceived -= onLog;
		if (pitchHolder != null)
		{
			Game.instance.Random.SetSeed(gameSeed);
			if (SeController.instance == pitchHolder.GetComponent<SeController>())
			{
				SeController.instance = null;
			}
			UnityEngine.Object.DestroyImmediate(pitchHolder);
		}
	}

	[Theory]
	[InlineData(33f, 0f, true)]   // beyond the second-last defender
	[InlineData(30f, 0f, false)]  // level with him
	[InlineData(26f, 0f, false)]  // behind him
	[InlineData(33f, 36f, false)] // beyond him, but behind the ball
	public void OffsideIsCalledOnAReceiverBeyondTheSecondLastDefenderAndTheBall(float receiverX, float ballX, bool offside)
	{
		cSoccerEngine engine = NewMatch();
		cMatch match = engine.match;
		cTeam home = match.teams["home"];
		cTeam away = match.teams["away"];
		int dir = home.goalDirection;

		// the defenders: the keeper on his line, the second-last defender at x 30, the others higher up
		foreach (cPlayer p in away.players.Values)
		{
			float x = p.teamPos == 1 ? 50f : (p.teamPos == 2 ? 30f : 24f - p.teamPos);
			p.move(new v3d(x * dir, 6f * p.teamPos - 36f, 0f), 0, 0f);
		}
		foreach (cPlayer p in home.players.Values)
		{
			p.move(new v3d(-10f * dir, 6f * p.teamPos - 36f, 0f), 0, 0f);
		}
		cPlayer kicker = home.teamPos[8];
		cPlayer receiver = home.teamPos[10];
		kicker.move(new v3d(ballX * dir, 0f, 0f), 0, 0f);
		receiver.move(new v3d(receiverX * dir, 5f, 0f), 0, 0f);
		match.ball.player = null;
		match.ball.move(new v3d(ballX * dir, 0f, 0f));

		cPlayResult result = home.checkOffsideNew(kicker, receiver.playerNum, "home", 1f);

		if (!offside)
		{
			Assert.Null(result);
			return;
		}
		Assert.NotNull(result);
		Assert.Equal(CONST.POSSESSION_1, result.engineState);
		Assert.Equal("offside", result.engineStateInfo["type"]);
		v3d foulPos = (v3d)result.engineStateInfo["foulPos"];
		Assert.True(v3d.dist(foulPos, new v3d(receiverX * dir, 5f, 0f)) < 0.01f, "the offside is given where the receiver is");

		// handed to the engine, the call becomes a free kick to the defending side from there
		home.setMatchState(result);
		Next(engine);
		Assert.Equal(CONST.FREE_KICK_205, match.engineState);
		Assert.Equal("away", match.teamInPlay);
		Assert.True(v3d.dist((v3d)match.engineStateInfo["foulPos"], foulPos) < 0.01f);
		Assert.Empty(engineErrors);
	}

	// the side fouled while on the ball, and (x, y) of the foul, x towards the goal that side attacks
	[Theory]
	[InlineData("away", -10f, 20f)] // own half: indirect
	[InlineData("home", -38f, 5f)]  // near its own goal: the keeper takes it
	[InlineData("away", 28f, 3f)]   // in front of goal: direct, against a wall
	[InlineData("home", 40f, -30f)] // out wide near the corner flag: wide
	public void AFoulIsRestartedByTheFouledSideWithAFreeKickFromTheFoulPosition(string fouled, float x, float y)
	{
		cSoccerEngine engine = NewMatch();
		cMatch match = engine.match;
		RunTo(engine, m => m.engineState == CONST.POSSESSION_1 && m.teamInPlay == fouled);

		// the player on the ball is brought down (the result a tackle's foul gives)
		v3d foulPos = new v3d(x * match.teams[fouled].goalDirection, y, 0f);
		match.teams[fouled].setMatchState(new cPlayResult
		{
			t = 0.5f,
			engineState = CONST.FREE_KICK_205,
			teamInPlay = fouled,
			playerOnBall = match.playerOnBall,
			engineStateInfo = new Dictionary<string, object> { { "type", "foul" }, { "foulPos", foulPos }, { "t", match.time + 0.5f } }
		});

		List<int> chain = new List<int>();
		while (match.engineState != CONST.FREE_KICK_10 && chain.Count < 30)
		{
			Next(engine);
			chain.Add(match.engineState);
			Assert.Equal(fouled, match.teamInPlay);
		}
		Assert.Equal(new[] { 205, 206, 66, 65, 10 }, chain.Where((s, i) => i == 0 || s != chain[i - 1]));

		// the kick: taken by one of the fouled side, standing at the ball, which leaves the foul spot
		Assert.True(match.teams[fouled].players.ContainsKey(match.playerOnBall), "the taker is one of the fouled side on the pitch");
		cPlayer taker = match.teams[fouled].players[match.playerOnBall];
		Assert.True(v3d.dist(match.ball.getPosition(0f), foulPos) < 0.01f, "kicked from the foul position, not " + match.ball.getPosition(0f));
		Assert.True(v3d.xyDistanceTo(taker.getPosition(0f), foulPos) < 1f, "the taker is at the ball");
		Assert.True(v3d.length(match.ball.getVelocity(0f)) > 1f, "the ball is kicked");
		Assert.Empty(engineErrors);
	}

	[Theory]
	[InlineData(CONST.POSSESSION_1)]   // queued in play: made at the next stoppage
	[InlineData(CONST.PERIOD_END_701)] // queued as the half ends: made at half time
	public void AQueuedSubstitutionIsMadeAtTheNextStoppageAndRecorded(int queuedIn)
	{
		cSoccerEngine engine = NewMatch();
		cMatch match = engine.match;
		RunTo(engine, m => m.engineState == queuedIn);
		cTeam home = match.teams["home"];

		// as the tactics screen confirms a change: player 13 from the bench into the place of the last
		// outfield player of the line-up still on the pitch (one may have been sent off or hurt)
		cTactics tactics = match.getTeamTactics("home", true);
		// (the line-up holds squad indices, a player's number is his index plus one)
		int slot = Enumerable.Range(1, 10).Last(i => home.players.ContainsKey(tactics.lineUp[i] + 1));
		int off = tactics.lineUp[slot] + 1, on = tactics.lineUp[12] + 1;
		tactics.lineUp[12] = tactics.lineUp[slot];
		tactics.lineUp[slot] = on - 1;
		Assert.True(match.setTeamTactics(tactics, "home").pending);

		List<cTeamStats.cSubInfo> subs = match.matchStats.teams["home"].sub;
		for (int i = 0; i < 500 && subs.Count == 0; i++)
		{
			// not before the stoppage, and play does not restart before it is made
			Assert.True(home.players.ContainsKey(off) && !home.players.ContainsKey(on), "no change before the stoppage");
			Assert.DoesNotContain(match.engineState, new[] { CONST.TEAM_TALK_6, CONST.THROW_IN_7, CONST.GOAL_KICK_8, CONST.CORNER_9, CONST.FREE_KICK_10 });
			Next(engine);
		}
		cTeamStats.cSubInfo sub = Assert.Single(subs);
		Assert.Equal(off, sub.playerOff);
		Assert.Equal(on, sub.playerOn);
		Assert.Equal(Mathf.Floor(match.simTimeToMatchTime(match.time)), sub.time);

		RunTo(engine, m => InPlay(m.engineState));
		Assert.True(home.players.ContainsKey(on), "the substitute is on");
		Assert.False(home.players.ContainsKey(off), "the player replaced is off");
		Assert.Same(home.playerCache[on], home.teamPos[slot + 1]);
		Assert.Empty(engineErrors);
	}

	// a match between clubs 1 (home, the managed club) and 2 (away), seeded
	cSoccerEngine NewMatch()
	{
		const int seed = 7;
		// the game's random source picks the sides (morale) and drives the AI manager (put back after)
		gameSeed = Game.instance.Random.GetSeed();
		Game.instance.Random.SetSeed(seed);
		SeFixtureInfo info = new SeFixtureInfo();
		info.fixtureInfo.seed = seed;
		info.fixtureInfo.home = LoadSide(1, "home");
		info.fixtureInfo.away = LoadSide(2, "away");

		// the match scene's controller, inactive so that its Start does not run; set up as its
		// Awake and the scene's start set it
		pitchHolder = new GameObject("PitchHolder");
		pitchHolder.SetActive(false);
		SeController ctrl = pitchHolder.AddComponent<SeController>();
		ctrl.seFixInfo = info;
		ctrl.g_matchday_nextfix = new Fixture { competitiontype = (int)Fixture.CompetitionTypes.LeagueFixture, clubid = new short[] { 1, 2 } };
		SeController.instance = ctrl;
		return new cSoccerEngine(seed, ctrl);
	}

	// the side as the game picks it and hands it to the engine; LoadTeamToSE asks which club is
	// managed: club 1, whether or not a career is under way
	internal static SeFixtureInfo.SeFixtureInfoTeamData LoadSide(short clubID, string homeAway)
	{
		Game game = Game.instance;
		Team team = new Team();
		Team.LoadTeam(team, homeAway == "home" ? 0 : 1, clubID, game.CurrentDate, false, 1, 1, (int)Fixture.CompetitionTypes.LeagueFixture, 0, 0);
		ManagedClub[] managed = game.ManagedClub;
		game.ManagedClub = new ManagedClub[game.g_currUser + 1];
		game.ManagedClub[game.g_currUser] = new ManagedClub { ClubID = 1 };
		try
		{
			return Game.LoadTeamToSE(team, homeAway, null);
		}
		finally
		{
			game.ManagedClub = managed;
		}
	}

	// runs the next engine state, and only that one
	static void Next(cSoccerEngine engine)
	{
		engine.step(engine.match.nextStateTime - engine.seController.time + 0.001f);
	}

	static void RunTo(cSoccerEngine engine, Func<cMatch, bool> reached)
	{
		for (int i = 0; i < 5000 && !reached(engine.match); i++)
		{
			Next(engine);
		}
		Assert.True(reached(engine.match), "not reached; the match is in state " + engine.match.engineState);
	}

	// open play, or a restart being taken
	static bool InPlay(int state)
	{
		return state == CONST.POSSESSION_1 || state >= CONST.TEAM_TALK_6 && state <= CONST.KEEPER_KICK_12;
	}
}
