using System.Collections.Generic;

namespace cyberio
{
	/// <summary>
	/// A trophy of the cabinet: the winning club of each listed season, the display name and the
	/// identifier of the competition.
	/// </summary>
	public class Trophy
	{
		public List<int> ClubIDs;
		public List<int> Years;
		public string Name;
		public string ID;

		public Trophy(List<int> clubIDs, List<int> years, string name, string id)
		{
			ClubIDs = clubIDs;
			Years = years;
			Name = name;
			ID = id;
		}
	}
}
