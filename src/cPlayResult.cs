using System.Collections.Generic;

namespace cyberio
{
	/// <summary>
	/// The outcome of a decision: the state the engine moves to, when (t, seconds from now), who
	/// has the ball next and what was done.
	/// </summary>
	public class cPlayResult
	{
		public float t;
		public int engineState;
		public Dictionary<string, object> engineStateInfo;
		public string teamInPlay;
		public int playerOnBall;
		public int action;
		public bool backpass;
	}
}
