namespace cyberio
{
	/// <summary>
	/// Fixed spots of the pitch. Arrays of the two ends: index 0 = the -x end, 1 = the +x end.
	/// subEntrance and bench are indexed by a team's cGameutil.convertGoalDir(goalDirection, 0, 1):
	/// index 0 belongs to the side attacking +x, whose bench is on the -x half.
	/// </summary>
	public class cPlaces
	{
		public v3d[] goal;
		// front post: the -y post, back post: the +y post
		public v3d[] frontPost;
		public v3d[] backPost;
		public v3d[] penaltySpot;
		public cRect[] penaltyArea;
		public v3d corner;
		public v3d[] subEntrance;
		public v3d[] bench;
		public v3d tunnel;

		public cPlaces(cMatchSetup.cDimensions dims)
		{
			float halfLength = 52f;
			float halfWidth = 39f;
			float halfGoal = dims.goal.vy * 0.5f;
			float spotX = halfLength - dims.penaltyspot;
			float areaX = halfLength - dims.penaltyarea.x;
			float areaY = dims.penaltyarea.y * 0.5f;

			goal = new v3d[] { new v3d(-halfLength, 0f, 0f), new v3d(halfLength, 0f, 0f) };
			frontPost = new v3d[] { new v3d(-halfLength, -halfGoal, 0f), new v3d(halfLength, -halfGoal, 0f) };
			backPost = new v3d[] { new v3d(-halfLength, halfGoal, 0f), new v3d(halfLength, halfGoal, 0f) };
			penaltySpot = new v3d[] { new v3d(-spotX, 0f, 0f), new v3d(spotX, 0f, 0f) };
			penaltyArea = new cRect[]
			{
				new cRect(new v3d(-halfLength, -areaY, 0f), new v3d(-areaX, areaY, 0f)),
				new cRect(new v3d(areaX, -areaY, 0f), new v3d(halfLength, areaY, 0f))
			};
			corner = new v3d(halfLength, halfWidth, 0f);
			subEntrance = new v3d[] { new v3d(-3f, -halfWidth - 0.5f, 0f), new v3d(3f, -halfWidth - 0.5f, 0f) };
			bench = new v3d[] { new v3d(-8f, -halfWidth - 3f, 0f), new v3d(8f, -halfWidth - 3f, 0f) };
			tunnel = v3d.clone(dims.tunnel);
		}
	}
}
