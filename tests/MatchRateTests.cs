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
	readonly StartedGame game;

	public MatchRateTests(StartedGame game)
	{
		this.game = game;
	}

	[Fact]
	public void SeededMatchesHaveTheGoalsShotsCornersInjuriesAndCardsOfFootball()
	{
		double goals = 0, shots = 0, corners = 0, injuries = 0, reds = 0;
		const int matches = 8;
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
			controller.g_matchday_nextfix = new Fixture { competitiontype = (int)Fixture.CompetitionTypes.LeagueFixture, clubid = new short[] { (short)seed, (short)(9 - seed) } };
			SeController.instance = controller;
			var engine = new cSoccerEngine(seed, controller);
			for (int i = 0; i < 1000 && !engine.step(60f); i++) { }
			foreach (var side in engine.match.matchStats.teams.Values)
			{
				goals += side.score;
				shots += side.shot;
				corners += side.corner;
				injuries += side.injIDs.Count;
				reds += side.rcIDs.Count;
			}
			Object.DestroyImmediate(pitch);
		}

		Assert.InRange(goals / matches, 1.5, 4);
		Assert.InRange(shots / matches, 8, 35);
		Assert.InRange(corners / matches, 1.5, 14);
		Assert.InRange(injuries / matches, 0.1, 2.5);
		Assert.InRange(reds / matches, 0, 0.5);
	}
}
