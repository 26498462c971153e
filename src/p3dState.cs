namespace cyberio
{
	// saved form of a ball path (p3d.serialize / deserialize): its start and which barriers stop it
	public class p3dState
	{
		public v3d vInitPosition;
		public v3d vInitVelocity;
		public bool checkGoal;
		public bool checkSides;
	}
}
