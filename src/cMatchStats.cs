/*
 * registerSub records a substitution (player on, player off and its time) by adding it to the
 * named side's stats.
 */
using System.Collections.Generic;

namespace cyberio
{
	/// <summary>
	/// Both sides' match statistics, keyed "home" and "away".
	/// </summary>
	public class cMatchStats
	{
		public Dictionary<string, cTeamStats> teams = new Dictionary<string, cTeamStats>
		{
			{ "home", new cTeamStats() },
			{ "away", new cTeamStats() }
		};

		public void registerSub(string team, int playerOn, int playerOff, float time)
		{
			cTeamStats.cSubInfo info = new cTeamStats.cSubInfo();
			info.playerOn = playerOn;
			info.playerOff = playerOff;
			info.time = time;
			// Any team key other than "home" or "away" throws KeyNotFoundException, since the
			// dictionary holds only those two.
			teams[team].sub.Add(info);
		}
	}
}
