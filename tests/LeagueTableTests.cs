using System.Linq;
using cyberio;
using Xunit;

public class LeagueTableTests
{
	static Fixture Result(short home, short away, byte homeGoals, byte awayGoals)
	{
		var fixture = new Fixture();
		fixture.clubid[0] = home;
		fixture.clubid[1] = away;
		fixture.score[0] = homeGoals;
		fixture.score[1] = awayGoals;
		return fixture;
	}

	// The clubs in table order after the results are posted and the table sorted.
	static short[] Table(params Fixture[] results)
	{
		var league = new League { NumClubs = 5 };
		for (byte i = 0; i < 5; i++)
		{
			league.ClubID[i] = (short)(i + 1);
			league.ClubIX[i] = i;
		}
		foreach (var result in results) Helpers.AddFixtureToTable(league, result);
		League.SortLeagueTables(league);
		return league.ClubIX.Take(5).Select(ix => league.ClubID[ix]).ToArray();
	}

	[Fact]
	public void PointsRankTheTableThenGoalDifferenceThenGoals()
	{
		// A win (3 points) above a draw (1) above no game above a defeat.
		Assert.Equal(new short[] { 1, 3, 4, 5, 2 }, Table(Result(1, 2, 2, 0), Result(3, 4, 2, 2)));
		// Level on points, the better goal difference goes first (3 +3 over 1 +1, 2 -1 over 4 -3).
		Assert.Equal(new short[] { 3, 1, 2, 4, 5 }, Table(Result(1, 2, 1, 0), Result(3, 4, 3, 0), Result(1, 4, 0, 0), Result(3, 2, 0, 0)));
		// Level on both, more goals scored goes first (3 over 1; 4 over 2, both below 5's 0).
		Assert.Equal(new short[] { 3, 1, 5, 4, 2 }, Table(Result(1, 2, 1, 0), Result(3, 4, 2, 1)));
	}
}
