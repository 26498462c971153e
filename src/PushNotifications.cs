using System.Collections.Generic;

namespace cyberio
{
	/// <summary>
	/// Push notifications to other players (e.g. a gift sent to a friend). No service is reached;
	/// started state and the queued notifications are kept.
	/// </summary>
	public class PushNotifications
	{
		private bool started;
		private readonly List<KeyValuePair<int, int>> queue = new List<KeyValuePair<int, int>>();

		public void Startup()
		{
			started = true;
		}

		/// <summary>
		/// Queues a notification of the given type for a customer.
		/// </summary>
		public void SendPsuhNotificationToQue(int notificationType, int customerID)
		{
			queue.Add(new KeyValuePair<int, int>(notificationType, customerID));
		}
	}
}
