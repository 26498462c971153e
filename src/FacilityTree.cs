using System.Collections.Generic;

namespace cyberio
{
	/// <summary>
	/// One facility tech tree: its unlockables, grouped in branches and tiers.
	/// </summary>
	public class FacilityTree
	{
		public List<FacilityUnlockable> Unlockables = new List<FacilityUnlockable>();
	}
}
