/*
 * Declares ManagedFixture, a memberless class marked Serializable, so its instances carry no data.
 */
using System;

namespace cyberio
{
	[Serializable]
	public class ManagedFixture
	{
	}
}
