using System;
using System.Collections.Generic;

namespace cyberio
{
	/// <summary>
	/// A message to send on a later date: typeAndParams[0] is the message type (a boxed short),
	/// the rest are its parameters.
	/// </summary>
	public class ScheduledMessage
	{
		public List<object> typeAndParams;
		public DateTime date;

		public ScheduledMessage(object[] typeAndParams, DateTime date)
		{
			this.typeAndParams = new List<object>(typeAndParams);
			this.date = date;
		}
	}
}
