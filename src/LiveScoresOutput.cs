namespace cyberio
{
	/// <summary>
	/// One entry of the match scene's latest-scores feed and of its other-games board. Scores are
	/// those after the event; eventTime is in match minutes. type 1 is a penalty, 4 an own goal.
	/// </summary>
	public class LiveScoresOutput
	{
		public short homeClubID;
		public short awayClubID;
		public string homeClubName;
		public string awayClubName;
		public int homeScore;
		public int awayScore;
		public bool goalEvent;
		public bool HomeEvent;
		public string playerName;
		public int eventTime;
		public int type;
	}
}
