namespace cyberio
{
	/// <summary>
	/// An offer by a club for a player (or a member of staff), waiting to be processed.
	/// </summary>
	public class TransferBid
	{
		public int playerID;
		public short clubID;
		public bool processed;
	}
}
