using System;
using System.Collections.Generic;

namespace cyberio
{
	/// <summary>
	/// One spell of a manager at a club. An EndDate of DateTime.MinValue marks the open spell.
	/// </summary>
	public class CareerEntry
	{
		public short ClubID;
		public DateTime StartDate;
		public DateTime EndDate = DateTime.MinValue;
		public Dictionary<string, SeasonHistory> seasonHistory = new Dictionary<string, SeasonHistory>();

		public CareerEntry()
		{
		}

		public CareerEntry(short clubID, DateTime startDate, string seasonID)
		{
			ClubID = clubID;
			StartDate = startDate;
			EndDate = DateTime.MinValue;

			if (seasonID != null)
			{
				seasonHistory.Add(seasonID, new SeasonHistory());
			}
		}
	}
}
