using System;

namespace cyberio
{
	/// <summary>
	/// The coach's report on a coming opponent, kept until the fixture it was made for.
	/// </summary>
	public class CoachReport
	{
		public DateTime Date;
	}
}
