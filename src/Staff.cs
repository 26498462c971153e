using System;

namespace cyberio
{
	/// <summary>
	/// A member of the clubs' backroom staff; the statics run the staff pool.
	/// </summary>
	public class Staff
	{
		public static void GenerateStaff()
		{
			throw new NotImplementedException();
		}

		public static bool ProcessTransfers()
		{
			throw new NotImplementedException();
		}
	}
}
