namespace cyberio
{
	/// <summary>
	/// A side's tactics: the instructions the match engine plays it by and the line-up
	/// (lineUp[slot] = 0-based squad index; slots 0..10 start, the rest are the bench).
	/// pending is set while changes wait for a stoppage. The managed club's saved tactics
	/// (ManagedClub.currentTactics) hold player ids instead: slots 0..10 start, 11..17 are the
	/// bench and the rest of the squad follows.
	/// </summary>
	public class cTactics
	{
		public cInstructions inst;
		public int[] lineUp;
		public bool pending;

		public cTactics()
		{
		}

		/// <summary>
		/// pending: 0 = not pending, anything else = pending (the engine's numeric flag).
		/// </summary>
		public cTactics(int pending, cInstructions inst, int[] lineUp)
		{
			this.pending = pending != 0;
			this.inst = inst;
			this.lineUp = lineUp;
		}
	}
}
