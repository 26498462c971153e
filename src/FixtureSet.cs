using System;
using System.Collections.Generic;

namespace cyberio
{
	/// <summary>
	/// All fixtures that kick off at one date and time.
	/// </summary>
	[Serializable]
	public class FixtureSet
	{
		public DateTime Date;
		public List<Fixture> Fixtures = new List<Fixture>();

		public FixtureSet()
		{
		}

		public FixtureSet(DateTime date)
		{
			Date = date;
		}
	}
}
