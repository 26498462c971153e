namespace cyberio
{
	/// <summary>
	/// The player who fetches or takes a dead ball, the time he needs, and his state (0 = still
	/// on his way, CONST.NEW_PLAYER = on the ball and ready).
	/// </summary>
	public class cDeadballPlayerNum
	{
		public int playerNum;
		public float time;
		public int state;

		public cDeadballPlayerNum(int playerNum, float time, int state)
		{
			this.playerNum = playerNum;
			this.time = time;
			this.state = state;
		}
	}
}
