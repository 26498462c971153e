using System;
using System.Collections.Generic;

namespace cyberio
{
	/// <summary>
	/// One completed move in the transfer history. A fee of -1 marks a move taken from the
	/// database rather than made in the game.
	/// </summary>
	public class Transfer
	{
		public List<int> PlayersIn = new List<int>();
		public short ClubIDOld;
		public short ClubIDNew;
		public double Fee;
		public DateTime Date;
	}
}
