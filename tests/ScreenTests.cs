using System.Linq;
using cyberio;
using UnityEngine;
using Xunit;

// Screens a career leads to: the draw a Continue stops for, a message's button, the search's world list.
[Collection("started game")]
public class ScreenTests
{
	const string Modal = "OverlayCanvas/ModalPanel(Clone)/";

	[Fact]
	public void ACupDrawStopShowsTheDrawOfTheCompetitionAndTheNextStopLeavesIt()
	{
		MatchDayTests.PlayFirstMatchDay();
		var game = Game.instance;
		var competition = game.g_continentalCompetitions.Values.First(c => c.groups.Count > 0);

		// Continue ends by showing the screen it stopped for, with the competition it set.
		game.nextScreen = (int)UI.SCREEN.CUP_DRAW;
		game.competition = competition;
		UI.GetInstance().ChangeScreen();
		var draw = TestScreen.Dump("GameCanvas/cupDrawScreen");
		game.nextScreen = -1;
		game.competition = null;
		UI.GetInstance().ChangeScreen();

		Assert.Contains("cupDrawScreen/Title = " + competition.name, draw);
		foreach (var club in competition.groups.SelectMany(g => g))
			Assert.Contains("/Club" + club + "/ClubName = " + Club.GetName(club), draw);
		Assert.Equal((int)UI.SCREEN.MANAGER, UI.GetInstance().g_currentscreen);
	}

	[Fact]
	public void TheMatchDayMessageOpensTheOppositionReport()
	{
		MatchDayTests.PlayFirstMatchDay();
		var club = Game.GetCurrentUserClubID();
		var fixture = Game.instance.GetNextFixture(club).fixture;
		var opponent = fixture.clubid[0] == club ? fixture.clubid[1] : fixture.clubid[0];
		var messages = Game.GetCurrentUserClub(0).messages;
		Club.CreatePreviewMatchMessage(fixture);
		var message = messages.Last();
		ModalController.Instance().CloseAllModals();

		MatchDayTests.Tap("OverlayCanvas/SideBar/Inbox");
		MatchDayTests.Tap("GameCanvas/inboxScreen/BottomPanel/Buttons/ViewBtn");
		var report = TestScreen.Dump(Modal + "Opposition_Report_Modal(Clone)");
		messages.Remove(message);
		ModalController.Instance().CloseAllModals();

		Assert.Contains("BottomPanel/Club/Name = " + Club.GetName(opponent), report);
	}

	[Fact]
	public void TheSearchsCountryFilterListsTheContinentsAndAContinentsCountries()
	{
		MatchDayTests.PlayFirstMatchDay();
		ModalController.Instance().CloseAllModals();

		MatchDayTests.Tap("OverlayCanvas/SideBar/Search");
		MatchDayTests.Tap("GameCanvas/searchScreen/Container/Panel/PanelRight/CountrySearch/Button");
		var continents = TestScreen.Dump(Modal + "CustomDropdownGridModal(Clone)");
		MatchDayTests.Tap(Modal + "CustomDropdownGridModal(Clone)/BottomPanel/ScrollView/Content/Continent1");
		var countries = TestScreen.Dump(Modal + "WorldSearchlModal(Clone)");
		ModalController.Instance().CloseAllModals();

		Assert.Contains("Content/Continent1/Text = Europe", continents);
		foreach (var id in Game.instance.g_CountryData.Keys.Where(id => CountryData.GetContinent(id) == 1 && Game.instance.g_CountryData[id].Popular))
			Assert.Contains("/Country " + CountryData.GetCode(id) + "/RowContent/Name = " + CountryData.GetName(id), countries);
		Assert.Contains("/RowContent/Name = Northland", countries);
	}
}
