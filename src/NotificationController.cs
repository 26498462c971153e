using System;

namespace cyberio
{
	/// <summary>
	/// Local notifications. No device service is reached; only the state is kept.
	/// </summary>
	public static class NotificationController
	{
		private static bool initialised;
		private static DateTime freePackScheduledAt = DateTime.MinValue;

		public static void InitialiseNotificationsPlugin()
		{
			initialised = true;
		}

		/// <summary>
		/// Asks for the "free pack ready" notification; called when a free pack has just been
		/// opened.
		/// </summary>
		public static void ScheduleFreePack()
		{
			freePackScheduledAt = DateTime.UtcNow;
		}
	}
}
