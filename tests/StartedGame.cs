using System;
using System.IO;
using UnityEngine;
using Xunit;

// The game started as a player starts it: a new data folder, the host's start (server stand-in, boot
// scene, menu scene), then frames until the start screen is up. Shared by the tests of one collection.
public class StartedGame
{
	// The stored session and the screen as the start left them (later tests change both).
	public readonly string session;
	public readonly string screen;

	public StartedGame()
	{
		Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
		UnityEngine.Debug.toConsole = false;
		Host.Program.Start();
		PlayerLoop.Run(90);
		session = PlayerPrefs.GetString("prefssessionid");
		screen = TestScreen.Dump();
	}
}

[CollectionDefinition("started game")]
public class StartedGameCollection : ICollectionFixture<StartedGame> { }
