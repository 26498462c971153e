using System;

namespace cyberio
{
	/// <summary>
	/// A youth player asked of the academy: he joins the squad on Date. PositionIndex picks from
	/// Constants.outfieldPos; -1 lets the academy choose.
	/// </summary>
	public class RequiredYouthPlayer
	{
		public DateTime Date;
		public int PositionIndex = -1;
	}
}
