using System;

namespace cyberio
{
	/// <summary>
	/// One entry of a club's season schedule, as listed by Club.GetSchedule.
	/// </summary>
	[Serializable]
	public class ClubScheduleInfo
	{
		public short HomeClubID;
	}
}
