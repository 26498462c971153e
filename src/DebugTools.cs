using System.Collections.Generic;

namespace cyberio
{
	/// <summary>
	/// Developer logs kept in memory for the debug screens.
	/// </summary>
	public static class DebugTools
	{
		private const int MAX_RESPAWN_LOG_MESSAGES = 500;

		private static readonly List<string> respawnLog = new List<string>();

		/// <summary>
		/// Keeps the latest MAX_RESPAWN_LOG_MESSAGES lines of the retirement and respawn log.
		/// </summary>
		public static void AddRespawnLogMessage(string message)
		{
			respawnLog.Add(message);
			if (respawnLog.Count > MAX_RESPAWN_LOG_MESSAGES)
			{
				respawnLog.RemoveAt(0);
			}
		}
	}
}
