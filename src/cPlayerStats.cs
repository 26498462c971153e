namespace cyberio
{
	/// <summary>
	/// A player's running match figures: performance rating (0-10), fitness in percent and cards.
	/// </summary>
	public class cPlayerStats
	{
		public float perf;
		public float fitness;
		public int yc;
		public int rc;
	}
}
