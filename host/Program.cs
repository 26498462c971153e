// The start: does the engine's part and no more. Loads the first scene and runs the player loop; standard
// input takes a player's touches as typed commands.
using System;
using System.IO;
using UnityEngine;
using UnityEngine.Networking;

namespace Host
{
	public static class Program
	{
		const string Help = "commands: run N | screen [PATH] | tap PATH | type PATH TEXT | quit";

		public static int Main(string[] args)
		{
			Start();
			Console.WriteLine(Help);
			string line;
			while (!Application.quitRequested && (line = Console.ReadLine()) != null)
			{
				try
				{
					if (!Command(line.Trim())) break;
				}
				catch (ArgumentException e)
				{
					Console.WriteLine(e.Message);
				}
			}
			PlayerLoop.Quit();
			return 0;
		}

		public static GameServer.Server server { get; private set; }

		// Sets the engine up as the player does at start-up: the game-server stand-in (unless
		// GAME_SERVER_URL names a server already), the scenes, the first one loaded.
		public static void Start()
		{
			PlayerLoop.Reset();
			if (Environment.GetEnvironmentVariable("GAME_SERVER_URL") == null)
			{
				server?.Dispose();
				server = new GameServer.Server(Path.Combine(Application.persistentDataPath, "server-store.json"), Path.Combine(AppContext.BaseDirectory, "Resources", "NamePack-2019-04")).Start();
				Http.serverUrl = server.Url;
			}
			Scenes.Register();
			Scenes.LoadFirst();
		}

		// One typed command; false to quit.
		public static bool Command(string line)
		{
			var parts = line.Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
			if (parts.Length == 0) return true;
			switch (parts[0])
			{
			case "run":
				PlayerLoop.Run(parts.Length > 1 ? int.Parse(parts[1]) : 1);
				break;
			case "screen":
				Console.Write(TestScreen.Dump(parts.Length > 1 ? line.Substring(line.IndexOf(' ') + 1) : null));
				break;
			case "tap":
				TestScreen.Tap(line.Substring(line.IndexOf(' ') + 1));
				PlayerLoop.Step();
				break;
			case "type":
				if (parts.Length < 3) throw new ArgumentException("type PATH TEXT");
				TestScreen.Type(parts[1], parts[2]);
				PlayerLoop.Step();
				break;
			case "quit":
				return false;
			default:
				Console.WriteLine(Help);
				break;
			}
			return true;
		}
	}
}
