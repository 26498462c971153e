using System;

namespace cyberio
{
	/// <summary>
	/// One inbox message of the managed club. Params keeps the values it was sent with, so that
	/// the text can be built again (language or currency change).
	/// </summary>
	public class Message
	{
		public int Type;
		public string Text = string.Empty;
		public DateTime Date;
		public object[] Params = new object[0];
	}
}
