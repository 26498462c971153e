using System.Collections.Generic;

namespace cyberio
{
	/// <summary>
	/// A continental competition's season logs, keyed by season id.
	/// </summary>
	public class ContinentalSeasonLogDictionary : Dictionary<string, SeasonLog>
	{
	}
}
