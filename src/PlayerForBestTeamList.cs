using System.Collections.Generic;

namespace cyberio
{
	/// <summary>
	/// The players picked for one line (gk, def, mid, forward) of a team of the month or season.
	/// </summary>
	public class PlayerForBestTeamList
	{
		public List<PlayerForBestTeam> List = new List<PlayerForBestTeam>();

		public void Add(PlayerForBestTeam player)
		{
			List.Add(player);
		}

		public int Count()
		{
			return List.Count;
		}
	}
}
