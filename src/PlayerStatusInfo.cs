using System;

namespace cyberio
{
	/// <summary>
	/// The changing state of one player: fitness (0 to 100), morale (1 to 10), whether he is in
	/// the first team, and his contract.
	/// </summary>
	public class PlayerStatusInfo
	{
		public byte fitness = 100;
		public byte morale = 7;
		public bool firstTeam = true;
		public DateTime contractExpiry = DateTime.MinValue;
		public int wage;
	}
}
