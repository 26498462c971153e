/*
 * PlayFirstMatchDay drives the UI through a new career's first match day once per run and keeps
 * screen dumps and match data in static fields. Each fact calls it first and asserts only on what
 * it kept, so the facts pass in any order. Tap and RunUntil step the player loop 30 frames at a
 * time, and other test files reuse them through internal access. SaveTests and MatchSeedTests,
 * also here, start from the same career: one saves a slot and loads it back, the other plays the
 * fixture twice with one seed and compares the results.
 */
using System.Linq;
using System.Text.RegularExpressions;
using cyberio;
using UnityEngine;
using Xunit;

// A new career's first match day, as a player plays it: the name, the data packs that the settings offer
// (the "Default" pack tried, then the first one taken again), New Game, the first slot, a club, Continue
// until the match preview, Play Match, the match scene to full time, back to the menu.
[Collection("started game")]
public class MatchDayTests
{
	const string Modal = "OverlayCanvas/ModalPanel(Clone)/";
	/// <summary>
	/// Set before any step runs, so a later call returns at once even if an earlier one threw
	/// partway.
	/// </summary>
	static bool played;
	/// <summary>
	/// Screen dumps taken at fixed points of the match day, each asserted by a later fact.
	/// </summary>
	static string dataPackScreen, defaultPackNames, managerScreen, substitutionScreen, fullTimeScreen, reportScreen;
	/// <summary>
	/// Player numbers read from the tactics screen's button paths.
	/// </summary>
	static int substitute, replaced;
	static Fixture fixture;
	static cMatchStats stats;

	internal static void Tap(string path)
	{
		TestScreen.Tap(path);
		// 30 frames after every tap, so the UI has settled before the next dump.
		PlayerLoop.Run(30);
	}

	// Runs frames, looking at the screen every second, until it shows what is awaited.
	internal static void RunUntil(string shown, int seconds)
	{
		// Checks once per 30 frames and gives up silently after seconds checks, so a caller must
		// assert on the screen itself; RunUntil(x, 20) runs at most 600 frames.
		for (int i = 0; i < seconds && !TestScreen.Dump().Contains(shown); i++)
			PlayerLoop.Run(30);
	}

	internal static void PlayFirstMatchDay()
	{
		if (played) return;
		played = true;
		TestScreen.Type(Modal + "UsernameModal(Clone)/BottomPanel/InfoPanel/NameInputField", "Alex Morgan");
		Tap(Modal + "UsernameModal(Clone)/BottomPanel/InfoPanel/Confirm");
		Tap("GameCanvas/startScreen/SettingsBtn");
		Tap(Modal + "SettingsModal/BottomPanel/SettingsContents/DataPack/Button");
		dataPackScreen = TestScreen.Dump(Modal + "DataPackModal");
		// The "Default" button takes that pack; the names are read right away, before pack 16
		// below replaces them.
		Tap(Modal + "DataPackModal/BottomPanel/RandomPack");
		defaultPackNames = Club.GetName(1) + ", " + Player.GetName(Club.GetPlayers(1)[0], false);
		Tap("GameCanvas/startScreen/SettingsBtn");
		Tap(Modal + "SettingsModal/BottomPanel/SettingsContents/DataPack/Button");
		// Item 16 is the pack listed as "Ultra World Pack" in the dump taken above.
		Tap(Modal + "DataPackModal/BottomPanel/ScrollView/Content/16");
		Tap("GameCanvas/startScreen/NewGameBtn");
		Tap(Modal + "SaveLoadModal(Clone)/BottomPanel/ScrollView/Content/Slot0");
		Tap(Modal + "SaveLoadModal(Clone)/BottomPanel/ScrollView/Content/Club3");
		// Extra frames for the manager screen of the new career to build before it is dumped.
		PlayerLoop.Run(60);
		managerScreen = TestScreen.Dump();
		ContinueToThePreview();

		// The first tap shows the interstitial advert, the second plays the match.
		Tap("GameCanvas/matchPreviewScreen/TopPanel/PlayMatch");
		Tap("GameCanvas/matchPreviewScreen/TopPanel/PlayMatch");

		// A few minutes in, from the match's tactics: a substitute (not the keeper, the bench's
		// first) for the last outfield player of the line-up, and the second formation offered.
		PlayerAnimationTests.Watch(600);
		Tap("OverlayCanvasMatch/MatchOverlay/tacticsBtn");
		const string tactics = "OverlayCanvasMatch/TacticsScreen/";
		var lineUp = TestScreen.Dump(tactics);
		// Only lines ending right after SwapBtn match, so shown texts are left out; each match
		// gives the number in the PlayerN part of the path.
		var bench = Regex.Matches(lineUp, @"SubBench/Player(\d+)/SwapBtn\n").Cast<Match>().Select(m => int.Parse(m.Groups[1].Value)).ToList();
		var pitch = Regex.Matches(lineUp, @"TacticPitch/Formation/Player(\d+)/SwapBtn\n").Cast<Match>().Select(m => int.Parse(m.Groups[1].Value)).ToList();
		// Index 1 skips the first bench entry, taken here to be the keeper.
		substitute = bench[1];
		replaced = pitch.Last();
		// A bench button then a pitch button swaps the two players.
		Tap(tactics + "SubBench/Player" + substitute + "/SwapBtn");
		Tap(tactics + "TacticPitch/Formation/Player" + replaced + "/SwapBtn");
		Tap(tactics + "FormationName");
		const string formations = Modal + "TacticsFormationsModal(Clone)/BottomPanel/FormationOptions/";
		// The second formation, listed as "Formation 1"; a later fact expects it to be "4-3-3 A".
		Tap(formations + "FormationContent/ScrollView/FormationPanel/Formation 1");
		Tap(formations + "Title/CloseBtn");
		Tap("OverlayCanvasMatch/MatchOverlay/MatchDayTopPanel/TacticsControls/ConfirmBtn");
		// Confirming only queues the change, so the test waits up to 120 checks for the
		// substitution commentary.
		RunUntil("CommentryBox/Text = Substitution", 120);
		substitutionScreen = TestScreen.Dump("OverlayCanvasMatch");

		// Up to 900 checks, 27000 frames, for the match to reach full time.
		RunUntil("ScorePanel/FullTimeString = FT", 900);
		fullTimeScreen = TestScreen.Dump("OverlayCanvasMatch");
		// Read while the match scene is still up, before EndContinueButton leaves it.
		fixture = Game.instance.g_matchday_nextfix;
		stats = cMatch.instance.matchStats;

		Tap("OverlayCanvasMatch/MatchOverlay/EndContinueButton");
		RunUntil("GameCanvas/matchReportScreen/TopPanel/ScorePanel", 20);
		reportScreen = TestScreen.Dump("GameCanvas");
		// The side bar's Squad button has to be shown before the report's Continue is tapped.
		RunUntil("Button OverlayCanvas/SideBar/Squad", 20);
		Tap("GameCanvas/matchReportScreen/TopPanel/ContinueBtn");
	}

	[Fact]
	public void TheSettingsOpenTheDataPackChooserWithThePacksOnOffer()
	{
		PlayFirstMatchDay();

		Assert.Contains("DataPackModal/TopPanel = Choose Data Pack", dataPackScreen);
		Assert.Contains("ScrollView/Content/16/Text = Ultra World Pack", dataPackScreen);
		Assert.Contains("NoDataPack/Text = No Data Pack", dataPackScreen);
		Assert.Contains("RandomPack/Text = Default", dataPackScreen);
	}

	[Fact]
	public void AChosenDataPackIsDownloadedAndRenamesTheClubsAndPlayers()
	{
		PlayFirstMatchDay();

		// The names under the Default pack, unlike club 1's name under pack 16 on the next line.
		Assert.Equal("Northport Athletic, Gary Baker", defaultPackNames);
		Assert.Equal("Northport City", Club.GetName(1));
	}

	[Fact]
	public void ASubstitutionAndAFormationConfirmedInTheMatchAreMadeAndStandInTheReport()
	{
		PlayFirstMatchDay();

		Assert.Contains("CommentryBox/Text = Substitution: " + Player.GetShortName(substitute) + " on for " + Player.GetShortName(replaced), substitutionScreen);
		// The predicate must match exactly one entry in the fixture's substitutions.
		var sub = Assert.Single(fixture.sub, s => s.playeronid == substitute && s.playeroffid == replaced);
		// The report's incident time must equal the recorded sub time, with the substitute's full
		// name in the same event.
		Assert.Matches("IncedentTime = " + sub.time + "\nText [^\n]*EventDetail/NAME = " + Player.GetName(substitute, false) + "\n", reportScreen);
		var side = fixture.clubid[0] == Game.GetCurrentUserClubID() ? 0 : 1;
		// The managed club may be home or away, so its side index picks its formation.
		Assert.Equal("4-3-3 A", FormationData.GetName(fixture.formation[side].formationid));
	}

	[Fact]
	public void ANewCareerStartsAtTheChosenClub()
	{
		PlayFirstMatchDay();

		var club = Club.GetName(Game.GetCurrentUserClubID());
		Assert.Contains("= " + club, managerScreen);
		Assert.Contains("Button OverlayCanvas/BottomBar/ContinueBtn", managerScreen);
	}

	[Fact]
	public void AMatchPlayedFromTheGameReachesFullTimeAndItsResultStandsInTheFixture()
	{
		PlayFirstMatchDay();

		Assert.Contains("ScorePanel/FullTimeString = FT", fullTimeScreen);
		// The fixture must keep the score that the engine's stats hold.
		Assert.Equal(stats.teams["home"].score, fixture.score[0]);
		Assert.Equal(stats.teams["away"].score, fixture.score[1]);
		Assert.Contains("hometeamscore = " + fixture.score[0], reportScreen);
		Assert.Contains("awayteamscore = " + fixture.score[1], reportScreen);
	}

	[Fact]
	public void AQuickPlayedMatchDayGoesThroughTheMatchScenesQuickModeToItsReport()
	{
		PlayFirstMatchDay();
		var first = Game.instance.g_matchday_nextfix;
		var gamesPlayed = Game.NumGamePlayed;
		QuickPlayToFullTime();
		var quickMatch = TestScreen.Dump("OverlayCanvasMatch/QuickMatchScreen");
		Tap("OverlayCanvasMatch/QuickMatchScreen/EndContinueButton");
		RunUntil("GameCanvas/matchReportScreen/TopPanel/ScorePanel", 20);

		var played = Game.instance.g_matchday_nextfix;
		// After a quick play, the next fixture is a new object.
		Assert.NotSame(first, played);
		Assert.Contains("Scores/HomeScore = " + played.score[0], quickMatch);
		// A quick-played match counts as exactly one more game played.
		Assert.Equal(gamesPlayed + 1, Game.NumGamePlayed);
		var report = TestScreen.Dump("GameCanvas/matchReportScreen");
		Assert.Contains("hometeamscore = " + played.score[0], report);
		Assert.Contains("awayteamscore = " + played.score[1], report);
		Assert.Contains("teamname = " + Club.GetName(Game.GetCurrentUserClubID()), report);

		// The next match day's preview shows its advert again before the match.
		RunUntil("Button OverlayCanvas/SideBar/Squad", 20);
		Tap("GameCanvas/matchReportScreen/TopPanel/ContinueBtn");
		ContinueToThePreview();
		Tap("GameCanvas/matchPreviewScreen/TopPanel/PlayMatch");
		// After one tap the preview is still shown, because that tap showed the advert.
		Assert.Contains("Button GameCanvas/matchPreviewScreen/TopPanel/PlayMatch", TestScreen.Dump());
	}

	// Quick Play from the next match day's preview (its first tap may show the advert) to the
	// quick match's full time.
	internal static void QuickPlayToFullTime()
	{
		ContinueToThePreview();
		// At most two taps: the first may only show the advert.
		for (int i = 0; i < 2 && TestScreen.Dump().Contains("Button GameCanvas/matchPreviewScreen/MiddlePanel/SkipMatch"); i++)
			Tap("GameCanvas/matchPreviewScreen/MiddlePanel/SkipMatch");
		RunUntil("Button OverlayCanvasMatch/QuickMatchScreen/EndContinueButton", 60);
	}

	static void ContinueToThePreview()
	{
		// At most 30 Continue taps to reach the next preview.
		for (int i = 0; i < 30 && !TestScreen.Dump().Contains("Button GameCanvas/matchPreviewScreen/TopPanel/PlayMatch"); i++)
			Tap("OverlayCanvas/BottomBar/ContinueBtn");
	}

	[Fact]
	public void TheSideBarShowsTheSquadAndTheLeagueTable()
	{
		PlayFirstMatchDay();
		var club = Game.GetCurrentUserClubID();

		Tap("OverlayCanvas/SideBar/Squad");
		Assert.Contains("= " + Player.GetName(ClubPlayer.GetPlayers(club)[0], false), TestScreen.Dump("GameCanvas"));

		Tap("OverlayCanvas/SideBar/Tables");
		var table = TestScreen.Dump("GameCanvas");
		Assert.Contains("= " + Club.GetName(club), table);
		// Every club of the managed club's league must appear in the table.
		foreach (var other in Game.instance.g_LeagueData[Club.GetLeagueDataId(club)].ClubIDs)
			Assert.Contains("= " + Club.GetName(other), table);
	}

	// The reserve is one whom the squad's top-up to 22 brought in.
	[Fact]
	public void AReserveTakesThePlaceOfTheFirstTeamPlayerPickedInTheSquadPopUp()
	{
		PlayFirstMatchDay();
		var club = Game.GetCurrentUserClubID();
		var players = ClubPlayer.GetPlayers(club);
		// The first reserve and the first first-team player in the squad's list order.
		int reserve = players.First(p => !Player.GetFirstTeam(p)), picked = players.First(p => Player.GetFirstTeam(p));

		Tap("OverlayCanvas/SideBar/Squad");
		const string row = "GameCanvas/squadScreen/SquadContainer/ScrollView/SquadPanel/Player";
		Assert.Contains(row + reserve + "/PlayerContent/Button/Text = Move to First Team", TestScreen.Dump("GameCanvas"));
		Tap(row + reserve + "/PlayerContent/Button");
		const string rows = Modal + "SquadModal(Clone)/BottomPanel/SquadContainer/ScrollView/SquadPanel/";
		var popUp = TestScreen.Dump(Modal + "SquadModal(Clone)");
		foreach (var player in players)
			Assert.Equal(Player.GetFirstTeam(player), popUp.Contains(rows + "Player" + player + "/PlayerContent/PlayerName = " + Player.GetName(player, false)));

		// Picking a first-team player in the pop-up swaps him with the reserve.
		Tap(rows + "Player" + picked + "/PlayerContent/Button");
		Assert.True(Player.GetFirstTeam(reserve));
		Assert.False(Player.GetFirstTeam(picked));
	}
}

[Collection("started game")]
public class SaveTests
{
	[Fact]
	public void ASavedCareerLoadsBackItsDateAndClub()
	{
		MatchDayTests.PlayFirstMatchDay();
		var game = Game.instance;
		var mc = game.ManagedClub[game.g_currUser];
		var date = game.CurrentDate;
		var club = mc.ClubID;
		Save.SaveData(Save.currentSlot, false);

		// The date is moved after saving, so a matching date after loading can only have come from
		// the slot.
		game.CurrentDate = date.AddDays(30);
		Assert.True(Save.LoadData(Save.currentSlot));

		mc = game.ManagedClub[game.g_currUser];
		Assert.Equal(date, game.CurrentDate);
		Assert.Equal(club, mc.ClubID);
	}
}

[Collection("started game")]
public class MatchSeedTests
{
	// The first match day's fixture played by a new engine with the seed from the sides' given formations,
	// which a match leaves at the ones played last; the score and who scored when.
	static string Play(int seed, byte[] formations)
	{
		// Formations are set on every call because a match leaves them at the ones last played.
		var fixture = Game.instance.g_fixInfo.fixtureInfo;
		fixture.home.inst.formationid = formations[0];
		fixture.away.inst.formationid = formations[1];
		var pitch = new GameObject("PitchHolder");
		pitch.SetActive(false);
		var controller = pitch.AddComponent<SeController>();
		controller.seFixInfo = Game.instance.g_fixInfo;
		controller.g_matchday_nextfix = Game.instance.g_matchday_nextfix;
		SeController.instance = controller;
		var engine = new cSoccerEngine(seed, controller);
		// Steps of 60 are run until step returns true, at most 1000 times.
		for (int i = 0; i < 1000 && !engine.step(60f); i++) { }
		var result = "";
		foreach (var side in new[] { "home", "away" })
		{
			var stats = engine.match.matchStats.teams[side];
			// Builds lines such as "home 2: 9@23 9@71", the score then each scorer's number and
			// the goal's whole minute.
			result += side + " " + stats.score + ":";
			foreach (var scorer in stats.scorerIDs)
				foreach (var goal in stats.scorerInfo[scorer]) result += " " + scorer + "@" + (int)goal.time;
			result += "\n";
		}
		UnityEngine.Object.DestroyImmediate(pitch);
		return result;
	}

	[Fact]
	public void TheSameSeedPlaysTheSameMatch()
	{
		MatchDayTests.PlayFirstMatchDay();

		var fixture = Game.instance.g_fixInfo.fixtureInfo;
		var formations = new[] { fixture.home.inst.formationid, fixture.away.inst.formationid };
		// The same seed and the same formations must give identical strings.
		Assert.Equal(Play(7, formations), Play(7, formations));
	}
}
