namespace cyberio
{
	/// <summary>
	/// An assist in a fixture, with its minute, the player id and the type.
	/// </summary>
	public class Assist
	{
		public int time;
		public int playerid;
		public int type;
	}
}
