using System.Collections.Generic;

namespace cyberio
{
	/// <summary>
	/// A snapshot of the match (cMatch.saveState / loadState): the ball, both teams and the
	/// state machine.
	/// </summary>
	public class cState
	{
		public cBallState ball;
		public Dictionary<string, cTeamState> teams = new Dictionary<string, cTeamState>();

		public int engineState;
		public Dictionary<string, object> engineStateInfo;
		public int nextEngineState;
		public Dictionary<string, object> nextEngineStateInfo;
		public float time;
		public float nextStateTime;
		public string teamInPlay;
		public string nextTeamInPlay;
		public int playerOnBall;
		public int nextPlayerOnBall;
		public int action;
	}
}
