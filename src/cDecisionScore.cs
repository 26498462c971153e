using System.Collections.Generic;

namespace cyberio
{
	/// <summary>
	/// One option weighed by a player on the ball: its score and the event that carries it out
	/// ("action" plus the action's own keys).
	/// </summary>
	public class cDecisionScore
	{
		public float score;
		public Dictionary<string, object> event_;

		public cDecisionScore(float score, Dictionary<string, object> event_)
		{
			this.score = score;
			this.event_ = event_;
		}
	}
}
