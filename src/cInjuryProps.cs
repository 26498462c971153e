namespace cyberio
{
	/// <summary>
	/// What a challenge puts at risk: its danger (0..100), the contact height and the player's
	/// height in metres, and the player's team position.
	/// </summary>
	public class cInjuryProps
	{
		public float danger;
		public float height;
		public float playerHeight;
		public int teamPos;
	}
}
