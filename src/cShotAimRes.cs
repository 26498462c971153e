namespace cyberio
{
	/// <summary>
	/// A shot's aim: the point on the goal line (pos), the aim before error (aimPos), the power,
	/// the shot type, the errors applied and the opposition pressure (0..1).
	/// </summary>
	public class cShotAimRes
	{
		public v3d pos;
		public v3d aimPos;
		public float speed;
		public int shotType;
		public float errorH;
		public float errorV;
		public float pressure;
	}
}
