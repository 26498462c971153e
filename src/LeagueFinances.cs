using System.Collections.Generic;

namespace cyberio
{
	/// <summary>
	/// A league's clubs with their season profits, highest first.
	/// </summary>
	public class LeagueFinances
	{
		public Dictionary<short, double> keyValues = new Dictionary<short, double>();
	}
}
