namespace cyberio
{
	/// <summary>
	/// One goal as the match engine records it: time in seconds, the engine's goal type (2 penalty,
	/// 300 own goal) and the 1-based player number of the assister (0 = none).
	/// </summary>
	public class cScorerInfo
	{
		public float time;
		public int goalType;
		public int assister;
	}
}
