namespace cyberio
{
	/// <summary>
	/// A player's saved state (cPlayer.saveState / loadState).
	/// </summary>
	public class cPlayerState
	{
		public int playerNum;
		public int teamPos;
		public bool onPitch;
		public v3d startPosition;
		public v3d startVelocity;
		public cRun run;
		public bool independent;
		public cTeam.indyTypes indyType;
		public float indyUntil;
		public float freshness;
		public float workdone;
	}
}
