using System;
using System.Collections.Generic;

namespace cyberio
{
	/// <summary>
	/// The outcome of one association's season: per division (Leagues[Division - 1]) the final
	/// table, the clubs going up and down, and the domestic cup winners by competition id. A
	/// play-off place in PromotedClubs or RelegatedClubs stays 0 until its play-off is decided.
	/// </summary>
	[Serializable]
	public class SeasonLog
	{
		[Serializable]
		public class LeagueLog
		{
			public int LeagueDataID;
			public byte Division;
			public short[] FinalTable = new short[0];
			public short[] PromotedClubs = new short[0];
			public short[] RelegatedClubs = new short[0];
		}

		public int AssocID;
		public string SeasonID;
		public bool Processed;
		public List<LeagueLog> Leagues = new List<LeagueLog>();
		public Dictionary<int, short> CupWinners = new Dictionary<int, short>();
	}
}
