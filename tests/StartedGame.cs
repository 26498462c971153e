using System;
using System.IO;
using cyberio;
using UnityEngine;
using Xunit;

// The game started as a player starts it: a new data folder, the host's start (server stand-in, boot
// scene, menu scene), then frames until the start screen is up. Shared by the tests of one collection.
public class StartedGame
{
	// The stored session and the screen as the start left them (later tests change both).
	public readonly string session;
	public readonly string screen;
	// The data file's first eight clubs as the engine gets them at the start, at home and away, by club id.
	public readonly SeFixtureInfo.SeFixtureInfoTeamData[] homeSides = new SeFixtureInfo.SeFixtureInfoTeamData[9];
	public readonly SeFixtureInfo.SeFixtureInfoTeamData[] awaySides = new SeFixtureInfo.SeFixtureInfoTeamData[9];

	public StartedGame()
	{
		Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
		UnityEngine.Debug.toConsole = false;
		Host.Program.Start();
		PlayerLoop.Run(90);
		session = PlayerPrefs.GetString("prefssessionid");
		screen = TestScreen.Dump();
		int seed = Game.instance.Random.GetSeed();
		Game.instance.Random.SetSeed(1);
		for (short club = 1; club <= 8; club++)
		{
			homeSides[club] = EngineRuleTests.LoadSide(club, "home");
			awaySides[club] = EngineRuleTests.LoadSide(club, "away");
		}
		Game.instance.Random.SetSeed(seed);
	}
}

[CollectionDefinition("started game")]
public class StartedGameCollection : ICollectionFixture<StartedGame> { }
