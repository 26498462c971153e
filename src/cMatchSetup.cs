namespace cyberio
{
	/// <summary>
	/// The match engine's set-up. This piece holds the squad shape; the pitch geometry, kick
	/// ranges, timings and corner tables belong to the engine core.
	/// </summary>
	public partial class cMatchSetup
	{
		public class cPlayerSetup
		{
			public int starting = 11;
			public int subs = 7;
		}

		public cPlayerSetup playerSetup = new cPlayerSetup();
	}
}
