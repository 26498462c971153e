namespace cyberio
{
	/// <summary>
	/// What reaching a manager level gives.
	/// </summary>
	public class ManagerLevelReward
	{
		public int Credits;
		public int ClubPoints;
	}
}
