namespace cyberio
{
	/// <summary>
	/// A side's tactics: the instructions the match engine plays it by.
	/// </summary>
	public class cTactics
	{
		public cInstructions inst;
	}
}
