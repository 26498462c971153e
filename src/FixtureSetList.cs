using System;
using System.Collections.Generic;

namespace cyberio
{
	/// <summary>
	/// A season's fixture sets, kept in date order.
	/// </summary>
	[Serializable]
	public class FixtureSetList : List<FixtureSet>
	{
	}
}
