namespace cyberio
{
	/// <summary>
	/// What the match report modal is opened with.
	/// </summary>
	public class MatchReportScreenStackOpts
	{
		public Fixture fixture;
	}
}
