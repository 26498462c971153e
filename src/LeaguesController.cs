namespace cyberio
{
	public static class LeaguesController
	{
		/// <summary>
		/// League ids (LeagueData.LeagueID) that the fixture rules single out.
		/// </summary>
		public enum Leagues
		{
			FRA2 = 1002
		}
	}
}
