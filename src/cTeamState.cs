using System.Collections.Generic;

namespace cyberio
{
	/// <summary>
	/// A team's saved state: its players on the pitch, its direction and charge.
	/// </summary>
	public class cTeamState
	{
		public List<cPlayerState> players = new List<cPlayerState>();
		public int goalDirection;
		public int charge;
	}
}
