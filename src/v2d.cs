namespace cyberio
{
	// 2D point (formation positions: x depth, y width)
	public class v2d
	{
		public float x;
		public float y;

		public v2d(float x, float y)
		{
			this.x = x;
			this.y = y;
		}
	}
}
