namespace cyberio
{
	// a span of values, e.g. kick speeds in m/s
	public class cRange
	{
		public float min;
		public float max;

		public cRange(float min, float max)
		{
			this.min = min;
			this.max = max;
		}
	}
}
