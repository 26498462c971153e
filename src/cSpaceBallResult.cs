namespace cyberio
{
	/// <summary>
	/// A pass into space: the target player, the landing point (pitch frame), its score, the
	/// error radius and whether it is a dinked (low, placed) ball.
	/// </summary>
	public class cSpaceBallResult
	{
		public float score;
		public cPlayer player;
		public v3d pos;
		public float errRadius;
		public bool isDink;

		public cSpaceBallResult(float score, cPlayer player, v3d pos, float errRadius, bool isDink)
		{
			this.score = score;
			this.player = player;
			this.pos = pos;
			this.errRadius = errRadius;
			this.isDink = isDink;
		}
	}
}
