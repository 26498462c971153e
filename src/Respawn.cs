using System;

namespace cyberio
{
	/// <summary>
	/// One retired player replaced by a newly generated one.
	/// </summary>
	public class Respawn
	{
		public int oldPlayerID;
		public int newPlayerID;
		public DateTime date;

		public Respawn(int oldPlayerID, int newPlayerID, DateTime date)
		{
			this.oldPlayerID = oldPlayerID;
			this.newPlayerID = newPlayerID;
			this.date = date;
		}
	}
}
