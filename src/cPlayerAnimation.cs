namespace cyberio
{
	/// <summary>
	/// An animation queued for a player at a match time, with the spot it is aimed at and its
	/// power (0 = short pass, other = long).
	/// </summary>
	public class cPlayerAnimation
	{
		public cPlayer player;
		public PlayerAnimation anim;
		public float time;
		public v3d targetPos;
		public float power;

		public cPlayerAnimation(cPlayer player, PlayerAnimation anim, float time)
		{
			this.player = player;
			this.anim = anim;
			this.time = time;
		}
	}
}
