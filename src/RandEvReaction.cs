using System;

namespace cyberio
{
	/// <summary>
	/// A media question waiting for the manager's answer.
	/// </summary>
	public class RandEvReaction
	{
		public RandomEvent.QuestionType Type;
		public DateTime Date;
	}
}
