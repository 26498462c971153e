namespace cyberio
{
	/// <summary>
	/// A rule for a team's charge (a committed attacking push); the team keeps a list of them.
	/// </summary>
	public class cChargeRule
	{
	}
}
