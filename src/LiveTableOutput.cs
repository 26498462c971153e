namespace cyberio
{
	/// <summary>
	/// One row of the live league or cup-group table shown during a match. StartPosition is the
	/// 1-based place at kick-off; currentPosition is the 0-based place after the last redraw.
	/// </summary>
	public class LiveTableOutput
	{
		public short clubID;
		public string clubName;
		public int leagueID;
		public int played;
		public int currentPoints;
		public int currentGoalDifference;
		public int StartingGD;
		public int StartPosition;
		public int currentPosition;
		public bool redraw;
	}
}
