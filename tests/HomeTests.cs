using cyberio;
using UnityEngine;
using Xunit;

// The manager screen (Home) of a running career and the screens it opens.
[Collection("started game")]
public class HomeTests
{
	const string Modal = "OverlayCanvas/ModalPanel(Clone)/";
	const string Home = "GameCanvas/managerScreen/";

	static void Tap(string path)
	{
		TestScreen.Tap(path);
		PlayerLoop.Run(30);
	}

	[Fact]
	public void HomeShowsTheManagerAndTheCabinetAndOpensSettingsTraitsTrainingAndFacilities()
	{
		MatchDayTests.PlayFirstMatchDay();
		var game = Game.instance;

		Tap("OverlayCanvas/SideBar/Home");
		var screen = TestScreen.Dump("GameCanvas/managerScreen");
		Assert.Contains(Home + "Manager/Name = " + ManagerData.GetName(0) + "\n", screen);
		Assert.Contains(Home + "Manager/Level = Manager Level " + game.ManagerLevel, screen);
		Assert.Contains(Home + "Manager/Points = Manager Points " + game.ManagerPoints, screen);
		Assert.NotEmpty(game.g_trophies);
		foreach (var trophy in game.g_trophies.Values)
			Assert.Contains(Home + "Trophies/ScrollView/Content/" + trophy.ID + "/Name = " + trophy.Name, screen);

		Tap(Home + "SettingsBtn");
		Assert.Contains("Button " + Modal + "SettingsModal/BottomPanel/SettingsContents/Save/Button", TestScreen.Dump());
		Tap(Modal + "SettingsModal/TopPanel/CloseBtn");

		Tap(Home + "TraitsBtn");
		var trait = ManagerTraitData.getName(ManagerTraits.getAvailableTraits()[0]);
		Assert.Contains("GameCanvas/managerTraitsScreen/Level2/Trait1/TraitName = " + trait, TestScreen.Dump("GameCanvas"));

		Tap("OverlayCanvas/SideBar/Home");
		Tap(Home + "TrainingBtn");
		Assert.Contains("GameCanvas/trainingScreen/Title = Training", TestScreen.Dump("GameCanvas"));

		Tap("OverlayCanvas/SideBar/Home");
		Tap(Home + "FacilitiesBtn");
		Assert.Contains("GameCanvas/facilitiesScreen/Title = Facilities", TestScreen.Dump("GameCanvas"));
		Tap("OverlayCanvas/SideBar/Home");
	}
}
