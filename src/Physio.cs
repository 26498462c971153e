using System;

namespace cyberio
{
	public static class Physio
	{
		public static bool Process()
		{
			throw new NotImplementedException();
		}
	}
}
