namespace cyberio
{
	/// <summary>
	/// A booking or other timed event of one player in a fixture, with its minute and the player id.
	/// </summary>
	public class GameEvent
	{
		public int time;
		public int playerid;
	}
}
