namespace cyberio
{
	/// <summary>
	/// One injury as the match engine records it: time in seconds, length in days and type.
	/// </summary>
	public class cInjInfo
	{
		public float time;
		public int injLen;
		public int injType;
	}
}
