using System;
using System.Linq;
using cyberio;
using UnityEngine;
using Xunit;

// A career after its first match day: the squad's state, the divisions and the manager's rewards.
[Collection("started game")]
public class CareerTests
{
	[Fact]
	public void TheSquadKeepsItsContractsAndWagesAfterAManagedMatch()
	{
		MatchDayTests.PlayFirstMatchDay();
		var game = Game.instance;

		Assert.All(Club.GetPlayers(Game.GetCurrentUserClubID()), p =>
		{
			Assert.True(Player.GetStatus(p).wage > 0);
			Assert.True(Player.GetStatus(p).contractExpiry > game.CurrentDate);
		});
	}

	[Fact]
	public void TheTopDivisionCountsFromZeroSoItsClubsAreListedByValue()
	{
		MatchDayTests.PlayFirstMatchDay();
		var club = Game.GetCurrentUserClubID();
		var league = Club.GetLeagueDataId(club);

		Assert.Equal(1, Game.instance.g_LeagueData[league].Division);
		Assert.Equal(0, Club.GetDivision(club));
		Assert.Equal(Game.instance.g_LeagueData[league].ClubIDs.OrderBy(c => c), League.GetClubsByValue(league).OrderBy(c => c));
	}

	// The career is played on to the first of the next month (each match day quick-played), then
	// loaded back as it was saved. A month's matches count up to those of its last day.
	[Fact]
	public void TheFirstOfAMonthNamesThePlayersOfTheMonthGoneBy()
	{
		MatchDayTests.PlayFirstMatchDay();
		var game = Game.instance;
		Save.SaveData(Save.currentSlot, false);
		var first = new DateTime(game.CurrentDate.Year, game.CurrentDate.Month, 1).AddMonths(1);
		for (int i = 0; i < 100 && game.CurrentDate < first; i++)
		{
			if (!TestScreen.Dump().Contains("Button GameCanvas/matchPreviewScreen/MiddlePanel/SkipMatch"))
			{
				MatchDayTests.Tap("OverlayCanvas/BottomBar/ContinueBtn");
				continue;
			}
			MatchDayTests.QuickPlayToFullTime();
			MatchDayTests.Tap("OverlayCanvasMatch/QuickMatchScreen/EndContinueButton");
			MatchDayTests.RunUntil("Button OverlayCanvas/SideBar/Squad", 20);
			ModalController.Instance().CloseAllModals();
			MatchDayTests.Tap("GameCanvas/matchReportScreen/TopPanel/ContinueBtn");
		}
		var messages = Game.GetCurrentUserClub(0).messages.Where(m => m.Type == 905 && m.Date.Date == first).ToList();
		var awards = game.g_playersOfTheMonth[first.AddDays(-1).Month];
		Assert.True(Save.LoadData(Save.currentSlot));

		var message = Assert.Single(messages);
		Assert.Equal("The Players of the Month have been chosen.", message.Text);
		Assert.NotEmpty(awards.List);
	}

	[Fact]
	public void AManagedWinGivesManagerPointsAndEnoughOfThemTheNextLevel()
	{
		MatchDayTests.PlayFirstMatchDay();
		var game = Game.instance;
		var level = game.ManagerLevel;
		game.ManagerPoints = Constants.CONST_MANAGER_LEVEL_POINTS[level] - 10;

		// A quick-played match day, its result (saved at full time) made a win for the managed club.
		MatchDayTests.QuickPlayToFullTime();
		var fixture = game.g_matchday_nextfix;
		var side = fixture.clubid[0] == Game.GetCurrentUserClubID() ? 0 : 1;
		fixture.score[side] = 2;
		fixture.score[1 - side] = 0;
		MatchDayTests.Tap("OverlayCanvasMatch/QuickMatchScreen/EndContinueButton");
		MatchDayTests.RunUntil("XpRewardModal(Clone)/BottomPanel/RewardsPanel/ManagerPointsAmount = 25", 20);

		Assert.Equal(level + 1, game.ManagerLevel);
		Assert.Equal(15, game.ManagerPoints);
		Assert.True(game.showLevelUpModalOnContinue);
		Assert.Contains("XpRewardModal(Clone)/BottomPanel/RewardsPanel/ManagerPointsAmount = 25", TestScreen.Dump("OverlayCanvas"));
	}

	// An injury longer than the fitness a player has left takes him down to 40 to 49, not round
	// past 0 to over 200.
	[Fact]
	public void ALongInjuryInAManagedMatchLeavesThePlayerAtLowFitness()
	{
		MatchDayTests.PlayFirstMatchDay();
		MatchDayTests.QuickPlayToFullTime();
		var fixture = Game.instance.g_matchday_nextfix;
		var pid = fixture.clubid[0] == Game.GetCurrentUserClubID() ? fixture.tm1_playerid[0] : fixture.tm2_playerid[0];
		fixture.injury.Add(new Injury { playerid = pid, length = 70, time = 60 });
		Player.GetStatus(pid).fitness = 60;
		MatchDayTests.Tap("OverlayCanvasMatch/QuickMatchScreen/EndContinueButton");
		var fitness = Player.GetStatus(pid).fitness;
		MatchDayTests.RunUntil("Button OverlayCanvas/SideBar/Squad", 20);
		ModalController.Instance().CloseAllModals();
		MatchDayTests.Tap("GameCanvas/matchReportScreen/TopPanel/ContinueBtn");

		Assert.InRange(fitness, 40, 49);
	}
}
