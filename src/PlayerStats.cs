using System.Collections.Generic;

namespace cyberio
{
	/// <summary>
	/// One player's figures over a date range (a season or a month): appearances, goals, cards,
	/// average performance and the performance of each game in date order.
	/// </summary>
	public class PlayerStats
	{
		public int App;
		public int SubApp;
		public int GS;
		public int Ass;
		public int YC;
		public int RC;
		public int MoM;
		public float AvP;
		public List<byte> form = new List<byte>();
	}
}
