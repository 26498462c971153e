/*
 * Records one player's match data: an id, a performance value, two time fields and event lists for
 * goals, assists, injuries, cards and substitutions.
 */
using System.Collections.Generic;


namespace cyberio
{
	public class MatchReportPlayer
	{
		public int playerID;
		public int performance;
		/// <summary>
		/// Each list starts empty rather than null, so callers can add to it at once.
		/// </summary>
		public List<Goal> goals = new List<Goal>();
		public List<Assist> assists = new List<Assist>();
		public List<Injury> injuries = new List<Injury>();
		public List<GameEvent> yellow = new List<GameEvent>();
		public List<GameEvent> red = new List<GameEvent>();
		public List<Sub> sub = new List<Sub>();

		public int timeStarted;
		public int timeFinished;
	}
}
