using System;

namespace cyberio
{
	/// <summary>
	/// A player whose attributes a scout has reported on.
	/// </summary>
	public class ScoutedAttributesPlayer
	{
		public DateTime DateScouted;
	}
}
