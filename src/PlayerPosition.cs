namespace cyberio
{
	/// <summary>
	/// Position bits of the player position mask.
	/// </summary>
	public enum PlayerPosition
	{
		GoalKeeper = 1
	}
}
