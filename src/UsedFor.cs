namespace cyberio
{
	/// <summary>
	/// Where a TacticsPlayer is drawn.
	/// </summary>
	public enum UsedFor
	{
		Pitch,
		Bench,
		Reserves
	}
}
