/*
 * Plays the shared first match day, opens Home from the side bar and checks the manager's name,
 * level, points and every trophy in the screen dump. It then opens settings, traits, training and
 * facilities in turn, tapping Home again between them. Dump lines read "path = text", so each
 * assert builds the expected path and shown text from game data. The test ends back on Home.
 */
using cyberio;
using UnityEngine;
using Xunit;

// The manager screen (Home) of a running career and the screens it opens.
[Collection("started game")]
public class HomeTests
{
	/// <summary>
	/// Path prefix of the modal panel that settings opens.
	/// </summary>
	const string Modal = "OverlayCanvas/ModalPanel(Clone)/";
	const string Home = "GameCanvas/managerScreen/";

	[Fact]
	public void HomeShowsTheManagerAndTheCabinetAndOpensSettingsTraitsTrainingAndFacilities()
	{
		MatchDayTests.PlayFirstMatchDay();
		var game = Game.instance;

		MatchDayTests.Tap("OverlayCanvas/SideBar/Home");
		var screen = TestScreen.Dump("GameCanvas/managerScreen");
		// The trailing newline makes the whole name match, not just a prefix of a longer one.
		Assert.Contains(Home + "Manager/Name = " + ManagerData.GetName(0) + "\n", screen);
		Assert.Contains(Home + "Manager/Level = Manager Level " + game.ManagerLevel, screen);
		Assert.Contains(Home + "Manager/Points = Manager Points " + game.ManagerPoints, screen);
		// Checked first so that the loop below cannot pass by having nothing to check.
		Assert.NotEmpty(game.g_trophies);
		foreach (var trophy in game.g_trophies.Values)
			Assert.Contains(Home + "Trophies/ScrollView/Content/" + trophy.ID + "/Name = " + trophy.Name, screen);

		MatchDayTests.Tap(Home + "SettingsBtn");
		Assert.Contains("Button " + Modal + "SettingsModal/BottomPanel/SettingsContents/Save/Button", TestScreen.Dump());
		MatchDayTests.Tap(Modal + "SettingsModal/TopPanel/CloseBtn");

		MatchDayTests.Tap(Home + "TraitsBtn");
		// The first trait on offer is expected in the first slot of the Level2 row.
		var trait = ManagerTraitData.getName(ManagerTraits.getAvailableTraits()[0]);
		Assert.Contains("GameCanvas/managerTraitsScreen/Level2/Trait1/TraitName = " + trait, TestScreen.Dump("GameCanvas"));

		// Home is tapped again because the traits screen has taken its place.
		MatchDayTests.Tap("OverlayCanvas/SideBar/Home");
		MatchDayTests.Tap(Home + "TrainingBtn");
		Assert.Contains("GameCanvas/trainingScreen/Title = Training", TestScreen.Dump("GameCanvas"));

		MatchDayTests.Tap("OverlayCanvas/SideBar/Home");
		MatchDayTests.Tap(Home + "FacilitiesBtn");
		Assert.Contains("GameCanvas/facilitiesScreen/Title = Facilities", TestScreen.Dump("GameCanvas"));
		MatchDayTests.Tap("OverlayCanvas/SideBar/Home");
	}
}
