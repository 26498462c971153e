using System.Collections.Generic;

namespace cyberio
{
	/// <summary>
	/// One side's match statistics. Player numbers are the engine's 1-based numbers; every time is
	/// in match seconds.
	/// </summary>
	public class cTeamStats
	{
		public class cSubInfo
		{
			public int playerOff;
			public int playerOn;
			public float time;
		}

		/// <summary>
		/// These are bytes, so each count is limited to 0–255.
		/// </summary>
		public byte score;
		public byte shootout;
		public float poss;
		public byte shot;
		public byte shotot;
		public byte corner;

		/// <summary>
		/// Starts empty rather than null, so loops need no null check.
		/// </summary>
		public cPlayerStats[] playerStats = new cPlayerStats[0];

		public List<int> scorerIDs = new List<int>();
		public Dictionary<int, List<cScorerInfo>> scorerInfo = new Dictionary<int, List<cScorerInfo>>();
		public List<int> ycIDs = new List<int>();
		public Dictionary<int, List<float>> ycInfo = new Dictionary<int, List<float>>();
		public List<int> rcIDs = new List<int>();
		/// <summary>
		/// Keeps one time per key, where ycInfo keeps a list of times.
		/// </summary>
		public Dictionary<int, float> rcInfo = new Dictionary<int, float>();
		public List<int> injIDs = new List<int>();
		public Dictionary<int, List<cInjInfo>> injInfo = new Dictionary<int, List<cInjInfo>>();
		public List<cSubInfo> sub = new List<cSubInfo>();
	}
}
