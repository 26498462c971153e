using System.Collections.Generic;
using System.Linq;

namespace cyberio
{
	public class Scout
	{
		/// <summary>
		/// Drops the coach reports whose fixture date has passed.
		/// </summary>
		public static void DeleteCoachReports()
		{
			Game game = Game.instance;
			List<int> oldReports = game.g_coachReports.Where(r => r.Value == null || r.Value.Date < game.CurrentDate.Date).Select(r => r.Key).ToList();
			foreach (int key in oldReports)
			{
				game.g_coachReports.Remove(key);
			}
		}
	}
}
