namespace cyberio
{
	/// <summary>
	/// A player's attributes. attrs holds the match-engine values (1 to 20, 28 slots, see
	/// Attributes); groupedAttrs the eight figures shown on cards and screens (0 to 99), with -1
	/// for a figure that does not apply:
	/// [0] rating, [1] attacking, then for outfield players [2] tackling, [3] shooting,
	/// [4] passing, [5] dribbling, [6] strength, [7] pace, and for keepers [2] shot stopping,
	/// [3] distribution, [4] one on ones, [5] aerial ability, [6] and [7] -1.
	/// </summary>
	public class PlayerAttributes
	{
		public bool isKeeper;
		public int[] attrs;
		public int[] groupedAttrs;
	}
}
