using System.Collections.Generic;
using System.Linq;

namespace cyberio
{
	/// <summary>
	/// The scouting department: the scouts, their searches (Game.g_ScoutingSearch), the players
	/// they have reported on (Game.g_PlayersScouted) and the coach's reports.
	/// </summary>
	public static class Scouting
	{
		/// <summary>
		/// A new career starts with no scouts, searches or reports.
		/// </summary>
		public static void Init()
		{
			ResetScouts(true);
		}

		/// <summary>
		/// Drops the scouts, their searches and the coach reports; with clearScoutedPlayers also
		/// what they have found out about players.
		/// </summary>
		public static void ResetScouts(bool clearScoutedPlayers)
		{
			Game game = Game.instance;
			game.g_Scouts.Clear();
			game.g_ScoutingSearch.Clear();
			game.g_coachReports.Clear();
			if (clearScoutedPlayers)
			{
				game.g_PlayersScouted.Clear();
			}
		}

		/// <summary>
		/// Daily: finishes the searches that are due. True when a report is ready, so that the
		/// game stops to show it.
		/// </summary>
		public static bool Process()
		{
			Game game = Game.instance;
			bool reportReady = false;
			foreach (ScoutSearch search in game.g_ScoutingSearch)
			{
				if (search.Finished || search.EndDate > game.CurrentDate)
				{
					continue;
				}
				FinishSearch(search);
				reportReady = true;
			}
			return reportReady;
		}

		/// <summary>
		/// The purchase of an early finish did not reach the server: the report goes back to
		/// running until its own end date.
		/// </summary>
		public static void HandleBuyFinishReportError(string reportid)
		{
			int id;
			if (!int.TryParse(reportid, out id))
			{
				return;
			}
			Game game = Game.instance;
			ScoutSearch search = game.g_ScoutingSearch.FirstOrDefault(s => s.ID == id);
			if (search == null || !search.BoughtFinish)
			{
				return;
			}
			search.BoughtFinish = false;
			if (search.Finished && search.EndDate > game.CurrentDate)
			{
				search.Finished = false;
				foreach (int pid in search.PlayerIDs)
				{
					game.g_PlayersScouted.Remove(pid);
				}
			}
		}

		static void FinishSearch(ScoutSearch search)
		{
			Game game = Game.instance;
			search.Finished = true;
			foreach (int pid in search.PlayerIDs)
			{
				ScoutedAttributesPlayer scouted = new ScoutedAttributesPlayer();
				scouted.DateScouted = game.CurrentDate;
				game.g_PlayersScouted[pid] = scouted;
			}
			Messages.Add(Messages.SCOUT_REPORT_READY, new object[] { search.ID });
		}
	}
}
