using System;
using System.Collections.Generic;

namespace cyberio
{
	/// <summary>
	/// The outcome of the last training day: its date and the players who improved.
	/// </summary>
	public class LastTrainingReport
	{
		public DateTime Date = DateTime.MinValue;
		public List<int> ImprovedPlayers = new List<int>();
	}
}
