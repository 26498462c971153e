using System;

namespace cyberio
{
	/// <summary>
	/// A fixture picked out of the schedule for one club: when, against whom, and "home" or "away".
	/// </summary>
	public class FirstFixtureDetails
	{
		public DateTime Date;
		public short Opponent;
		public string Venue;
	}
}
