namespace cyberio
{
	/// <summary>
	/// A formation a club used in a fixture, with the minute it was set.
	/// </summary>
	public class Formation
	{
		public byte formationid;
		public int clubid;
		public int time;
	}
}
