using System;

namespace cyberio
{
	/// <summary>
	/// The "help" text asset, read with JsonUtility.
	/// </summary>
	[Serializable]
	public class helpData
	{
		public paragraph[] array;
	}
}
