using System;

namespace cyberio
{
	/// <summary>
	/// A career entry's record of one season, keyed by season id in CareerEntry.seasonHistory.
	/// </summary>
	[Serializable]
	public class SeasonHistory
	{
	}
}
