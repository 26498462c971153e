namespace cyberio
{
	/// <summary>
	/// A goal in a fixture, with its minute, the scorer id and the goal type.
	/// </summary>
	public class Goal
	{
		public int time;
		public int playerid;
		public int type;
	}
}
