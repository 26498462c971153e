namespace cyberio
{
	/// <summary>
	/// Per formation slot facts: backRow marks the slots of the back line.
	/// </summary>
	public class cTeamposInfo
	{
		public bool backRow;
	}
}
