/*
 * Checks on the start screen's dump that the age gate's day, month and year fields start empty,
 * then plays the first match day, reopens the name pop-up from Settings, types a name and birth
 * date, confirms, and checks the stored date, the over-18 flag and the Settings button's text.
 */
using cyberio;
using UnityEngine;
using Xunit;

// The name pop-up's age gate and the manager's name, changed from Settings.
[Collection("started game")]
public class NameAndAgeTests
{
	const string Modal = "OverlayCanvas/ModalPanel(Clone)/";
	const string Info = Modal + "UsernameModal(Clone)/BottomPanel/InfoPanel/";
	const string Name = Modal + "SettingsModal/BottomPanel/SettingsContents/ChangeName/Button";
	readonly StartedGame game;
	public NameAndAgeTests(StartedGame game) { this.game = game; }

	static void OpenSettings()
	{
		ModalController.Instance().CloseAllModals();
		PlayerLoop.Run(5);
		ModalController.Instance().ShowSettingsModal();
		PlayerLoop.Run(30);
	}

	[Fact]
	public void TheAgeGateStoresTheDateTypedAndAChangedNameIsTheManagersInSettings()
	{
		Assert.Contains("InputField " + Info + "DOB/Day = \n", game.screen);
		Assert.Contains("InputField " + Info + "DOB/Month = \n", game.screen);
		Assert.Contains("InputField " + Info + "DOB/Year = \n", game.screen);
		MatchDayTests.PlayFirstMatchDay();
		var name = ManagerData.GetName(0);

		OpenSettings();
		MatchDayTests.Tap(Name);
		TestScreen.Type(Info + "NameInputField", "Sam Taylor");
		TestScreen.Type(Info + "DOB/Day", "14");
		TestScreen.Type(Info + "DOB/Month", "3");
		TestScreen.Type(Info + "DOB/Year", "1990");
		// The name's text follows its field a frame later, as a player's typing gives it time to.
		PlayerLoop.Run(1);
		MatchDayTests.Tap(Info + "Confirm");
		// The typed 14, 3 and 1990 come back as 1990-03-14, with day and month padded to two
		// digits, and that date sets the flag to 1.
		Assert.Equal("1990-03-14", PlayerPrefs.GetString("dateofbirth"));
		Assert.Equal("1", PlayerPrefs.GetString("isover18"));

		OpenSettings();
		Assert.Contains(Name + "/Text = Sam Taylor\n", TestScreen.Dump());

		ModalController.Instance().CloseAllModals();
		// Puts back the name read before the change, so later tests in the shared game see the
		// manager's name unchanged.
		UsernameChange.ChangeUsername(name, false);
	}
}
