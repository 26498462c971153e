using System;
using System.Collections.Generic;

namespace cyberio
{
	/// <summary>
	/// Every injury recorded after a match, per player. The three dictionaries gain the same keys
	/// and grow together, so one index gives the start, end and type of one injury.
	/// </summary>
	public class InjuredPlayers
	{
		public Dictionary<int, ListDate> InjuryStart = new Dictionary<int, ListDate>();
		public Dictionary<int, ListDate> InjuryEnd = new Dictionary<int, ListDate>();
		public Dictionary<int, ListInt> InjuryType = new Dictionary<int, ListInt>();

		/// <summary>
		/// The end of the injury the player is carrying on the given date, or DateTime.MinValue
		/// when he is fit.
		/// </summary>
		public DateTime GetInjuryEnd(int playerID, DateTime date)
		{
			if (!InjuryStart.ContainsKey(playerID) || !InjuryEnd.ContainsKey(playerID))
			{
				return DateTime.MinValue;
			}
			List<DateTime> starts = InjuryStart[playerID].List;
			List<DateTime> ends = InjuryEnd[playerID].List;
			for (int i = 0; i < starts.Count && i < ends.Count; i++)
			{
				if (starts[i] <= date && date < ends[i])
				{
					return ends[i];
				}
			}
			return DateTime.MinValue;
		}
	}
}
