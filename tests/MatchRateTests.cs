using System;
using System.Collections.Generic;
using System.Linq;
using cyberio;
using UnityEngine;
using Xunit;

// The match engine's rates over a fixed set of seeded matches between the data file's clubs as the
// game starts with them, whatever the tests before have played. Per match, both sides together:
// goals 1.5 to 4 (top leagues average about 2.7), shots 8 to 35 (about 25), corners 1.5 to 14 (about
// 10), injuries, knocks included, 0.1 to 2.5 (about one a match), red cards at most 0.5 (about one
// match in six). The bounds are wide because eight matches are few; the faults they catch gave 4 to
// 5.5 goals, over 40 shots, under one corner, one injury in 60 matches and a red card nearly every
// match.
[Collection("started game")]
public class MatchRateTests
{
	const int matches = 8;
	static List<cMatchStats> played;
	readonly StartedGame game;

	public MatchRateTests(StartedGame game)
	{
		this.game = game;
	}

	// The seeded matches, played once for the tests of this class: club n at home to club 9 - n.
	List<cMatchStats> Played()
	{
		if (played != null) return played;
		played = new List<cMatchStats>();
		for (int seed = 1; seed <= matches; seed++)
		{
			var pitch = new GameObject("PitchHolder");
			pitch.SetActive(false);
			var controller = pitch.AddComponent<SeController>();
			var info = new SeFixtureInfo();
			info.fixtureInfo.seed = seed;
			info.fixtureInfo.home = game.homeSides[seed];
			info.fixtureInfo.away = game.awaySides[9 - seed];
			controller.seFixInfo = info;
			controller.g_matchday_nextfix = LeagueFixture(seed);
			SeController.instance = controller;
			var engine = new cSoccerEngine(seed, controller);
			for (int i = 0; i < 1000 && !engine.step(60f); i++) { }
			played.Add(engine.match.matchStats);
			UnityEngine.Object.DestroyImmediate(pitch);
		}
		return played;
	}

	static Fixture LeagueFixture(int seed)
	{
		return new Fixture { competitiontype = (int)Fixture.CompetitionTypes.LeagueFixture, clubid = new short[] { (short)seed, (short)(9 - seed) } };
	}

	[Fact]
	public void SeededMatchesHaveTheGoalsShotsCornersInjuriesAndCardsOfFootball()
	{
		double goals = 0, shots = 0, corners = 0, injuries = 0, reds = 0;
		foreach (var side in Played().SelectMany(m => m.teams.Values))
		{
			goals += side.score;
			shots += side.shot;
			corners += side.corner;
			injuries += side.injIDs.Count;
			reds += side.rcIDs.Count;
		}

		Assert.InRange(goals / matches, 1.5, 4);
		Assert.InRange(shots / matches, 8, 35);
		Assert.InRange(corners / matches, 1.5, 14);
		Assert.InRange(injuries / matches, 0.1, 2.5);
		Assert.InRange(reds / matches, 0, 0.5);
	}

	// The AI's late substitutions come one in each of its three windows, from about minutes 60, 70
	// and 80: the second not before minute 65, the third not before 76 (a hurt player's aside). The
	// fault this catches made them in consecutive stoppages once the second window had opened.
	[Fact]
	public void SeededMatchesSpreadTheAIsLateSubstitutionsOverTheirWindows()
	{
		foreach (var side in Played().SelectMany(m => m.teams.Values))
		{
			var minutes = side.sub.Where(s => !side.injIDs.Contains(s.playerOff)).Select(s => s.time / 60f).ToArray();
			if (minutes.Length > 1) Assert.True(minutes[1] >= 65, "second substitution at minute " + minutes[1]);
			if (minutes.Length > 2) Assert.True(minutes[2] >= 76, "third substitution at minute " + minutes[2]);
		}
	}

	// The starters' ratings spread around 6 to 7 with a 10 rare, a match's winners above its losers,
	// and the quick result engine rates the same fixtures on the same scale. The fault this catches
	// rated nearly half of a match's starters 10, losers among them.
	[Fact]
	public void SeededMatchesRateTheirPlayersAsTheQuickResultEngineDoes()
	{
		var ratings = new List<float>();
		foreach (var match in Played())
		{
			var home = match.teams["home"];
			var away = match.teams["away"];
			Func<cTeamStats, float[]> starters = side => side.playerStats.Skip(1).Take(11).Select(p => p.perf).ToArray();
			if (home.score != away.score)
			{
				var winners = home.score > away.score ? home : away;
				var losers = home.score > away.score ? away : home;
				Assert.True(starters(winners).Average() > starters(losers).Average());
			}
			ratings.AddRange(starters(home).Concat(starters(away)));
		}
		var quick = new List<float>();
		for (int seed = 1; seed <= matches; seed++)
		{
			var fixture = LeagueFixture(seed);
			EngineQuick.PlayFixture(fixture);
			quick.AddRange(fixture.tm1_performance.Take(11).Concat(fixture.tm2_performance.Take(11)).Select(p => (float)p));
		}

		Assert.InRange(ratings.Average(), 5.5, 7);
		Assert.InRange(ratings.Count(r => r == 10) / (double)ratings.Count, 0, 0.05);
		Assert.InRange(ratings.Average() - quick.Average(), -0.75, 0.75);
	}
}
