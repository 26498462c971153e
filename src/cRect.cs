namespace cyberio
{
	// axis-aligned rectangle on the pitch (e.g. a penalty area), given by two corners
	public class cRect
	{
		public v3d topLeft;
		public v3d bottomRight;

		public cRect(v3d topLeft, v3d bottomRight)
		{
			this.topLeft = topLeft;
			this.bottomRight = bottomRight;
		}
	}
}
