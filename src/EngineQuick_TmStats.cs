namespace cyberio
{
	/// <summary>
	/// One side's working figures in the quick result engine.
	/// </summary>
	public class EngineQuick_TmStats
	{
		public float rating;
		public float expectedGoals;
		public int goals;
		public int shots;
		public int shotsOnTarget;
		public int corners;
		public int possession;

		public void Reset()
		{
			rating = 0;
			expectedGoals = 0;
			goals = 0;
			shots = 0;
			shotsOnTarget = 0;
			corners = 0;
			possession = 0;
		}
	}
}
