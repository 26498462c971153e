using System;

namespace cyberio
{
	/// <summary>
	/// An offer by a club for a player (or a member of staff): the fee to his club, the weekly
	/// wage and signing-on fee to him, and the day it was made.
	/// </summary>
	public class TransferBid
	{
		public int playerID;
		public short clubID;
		public bool processed;
		public double fee;
		public int wage;
		public double signingFee;
		public DateTime date;
	}
}
