/*
 * Two tests on the first match day's career. One assigns drill 0 to slot 1 and to one player, runs
 * ten days of training and expects his finishing up by exactly one, then taps assign again to take
 * him off. The other gives the club 10 points, upgrades facility 67 and expects 5 points left and
 * the raised level on the row and in the pop-up.
 */
using System.Linq;
using cyberio;
using UnityEngine;
using Xunit;

// The training and facilities screens, opened from the side bar of a running career.
[Collection("started game")]
public class TrainingTests
{
	const string Modal = "OverlayCanvas/ModalPanel(Clone)/";

	static int Finishing(int player)
	{
		return Attributes.GetAttributesForMatchEngine(player).attrs[Attributes.FINISHING];
	}

	[Fact]
	public void ADrillChosenOnTheTrainingScreenImprovesItsPlayerAfterTenTrainingDays()
	{
		MatchDayTests.PlayFirstMatchDay();
		var game = Game.instance;
		// The player must be fit, not a keeper and below Attributes.MAX_VALUE, so a rise of one
		// can show.
		int player = Club.GetPlayers(Game.GetCurrentUserClubID()).First(p => !Player.IsInjured(p, game.CurrentDate)
			&& !Attributes.GetAttributesForMatchEngine(p).isKeeper && Finishing(p) < Attributes.MAX_VALUE);
		int before = Finishing(player);
		const string screen = "GameCanvas/trainingScreen/";
		string row = screen + "Players/ScrollView/Content/Player" + player;

		MatchDayTests.Tap("OverlayCanvas/SideBar/Training");
		MatchDayTests.Tap(screen + "Slots/Slot1");
		MatchDayTests.Tap(screen + "Drills/ScrollView/Content/Drill0/ChooseBtn");
		MatchDayTests.Tap(row + "/AssignBtn");
		Assert.Contains(screen + "Slots/Slot1/Drill = " + TrainingDrills.getDrillName(0), TestScreen.Dump());
		Assert.Contains(row + "/Drill = " + TrainingDrills.getDrillName(0), TestScreen.Dump());

		// The game's daily processing trains once a day.
		for (int day = 0; day < 10; day++)
			Training.Process();

		Assert.Equal(before + 1, Finishing(player));
		Assert.Contains(player, game.g_LastTrainingReport.ImprovedPlayers);
		// A second tap on the same row's assign button takes him out of g_TrainingPlayer.
		MatchDayTests.Tap(row + "/AssignBtn");
		Assert.False(game.g_TrainingPlayer.ContainsKey(player));
	}

	[Fact]
	public void AnUpgradeFromTheFacilitiesScreenSpendsClubPointsAndRaisesTheLevel()
	{
		MatchDayTests.PlayFirstMatchDay();
		var game = Game.instance;
		game.SetClubPoints(10);
		int level = Facilities.GetFacilityLevel(67);
		const string row = "GameCanvas/facilitiesScreen/Facilities/ScrollView/Content/Facility67";

		MatchDayTests.Tap("OverlayCanvas/SideBar/Facilities");
		MatchDayTests.Tap(row);
		MatchDayTests.Tap(Modal + "FacilityUpgradeModal(Clone)/BottomPanel/UpgradeBtn");

		// Starting from 10 points and expecting 5 left means this upgrade costs 5.
		Assert.Equal(5, game.ClubPoints);
		Assert.Equal(level + 1, Facilities.GetFacilityLevel(67));
		Assert.Contains(row + "/Level = " + (level + 1) + "/3", TestScreen.Dump());
		Assert.Contains("FacilityUpgradeModal(Clone)/BottomPanel/Panel (3)/Text = Level " + (level + 1), TestScreen.Dump());
		MatchDayTests.Tap(Modal + "FacilityUpgradeModal(Clone)/TopPanel/CloseBtn");
	}
}
