using System;
using System.Collections.Generic;

namespace cyberio
{
	/// <summary>
	/// A scouting assignment. Its report is ready on EndDate; PlayerIDs are the players it reports on.
	/// BoughtFinish marks a report finished early with credits.
	/// </summary>
	public class ScoutSearch
	{
		public int ID;
		public DateTime EndDate;
		public List<int> PlayerIDs = new List<int>();
		public bool Finished;
		public bool BoughtFinish;
	}
}
