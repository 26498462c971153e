namespace cyberio
{
	/// <summary>
	/// A substitution in a fixture, with its minute and the ids of the players on and off.
	/// </summary>
	public class Sub
	{
		public int time;
		public int playeronid;
		public int playeroffid;
	}
}
