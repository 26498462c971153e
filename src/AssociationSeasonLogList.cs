using System;
using System.Collections.Generic;

namespace cyberio
{
	/// <summary>
	/// One association's season logs, oldest first.
	/// </summary>
	[Serializable]
	public class AssociationSeasonLogList
	{
		public List<SeasonLog> List = new List<SeasonLog>();

		public SeasonLog Find(string seasonid)
		{
			foreach (SeasonLog log in List)
			{
				if (log.SeasonID == seasonid)
				{
					return log;
				}
			}
			return null;
		}
	}
}
