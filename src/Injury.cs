namespace cyberio
{
	/// <summary>
	/// An injury in a fixture, with its minute, the player id, the length in days and the type.
	/// </summary>
	public class Injury
	{
		public int time;
		public int playerid;
		public int length;
		public int type;
	}
}
