/*
 * Each test first brings the shared started game to its first match day, then drives the UI by
 * setting game state or tapping object paths under the canvases. It captures a screen subtree with
 * TestScreen.Dump, whose lines read "path = text". It then undoes what it changed to messages,
 * modals, the server URL, the search or the news feed, and only after that asserts. Undoing before
 * asserting keeps the collection's shared game fit for later tests even when an assertion fails.
 */
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using cyberio;
using UnityEngine;
using UnityEngine.Networking;
using Xunit;

// Screens a career leads to: the draw a Continue stops for, a message's button, the search's world list,
// the promo pop-up of a sync reply, the News Feed.
[Collection("started game")]
public class ScreenTests
{
	/// <summary>
	/// Path prefix of the modal panel clone that every pop-up path in these tests is built on.
	/// </summary>
	const string Modal = "OverlayCanvas/ModalPanel(Clone)/";

	[Fact]
	public void ACupDrawStopShowsTheDrawOfTheCompetitionAndTheNextStopLeavesIt()
	{
		MatchDayTests.PlayFirstMatchDay();
		var game = Game.instance;
		// Takes the first continental competition that has groups, so the loop over its group
		// clubs has clubs to check; First throws if no competition has any.
		var competition = game.g_continentalCompetitions.Values.First(c => c.groups.Count > 0);

		// Continue ends by showing the screen it stopped for, with the competition it set.
		game.nextScreen = (int)UI.SCREEN.CUP_DRAW;
		game.competition = competition;
		UI.GetInstance().ChangeScreen();
		var draw = TestScreen.Dump("GameCanvas/cupDrawScreen");
		// Clearing nextScreen and competition before the second ChangeScreen is what the final
		// assertion checks: with nothing pending, the change returns to the manager screen.
		game.nextScreen = -1;
		game.competition = null;
		UI.GetInstance().ChangeScreen();

		// Matching the path's tail together with its text checks both where the title sits and
		// what it says.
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
		// The preview message is appended to the club's messages, so Last() is this one; it is
		// removed after the dump so the inbox is left as it was.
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

	// A server stand-in over the running one's store, with the second game's promo set in it.
	[Fact]
	public void ThePromoPopUpShowsTheSecondGamesNameAndTextAndGetOpensItsLink()
	{
		MatchDayTests.PlayFirstMatchDay();
		// Starts from the running server's stored JSON, so everything but the four promo keys
		// stays as the game already knows it.
		var store = JsonNode.Parse(File.ReadAllText(Path.Combine(Application.persistentDataPath, "server-store.json")));
		store["SM20Promo"] = 1;
		store["SM20GameName"] = "Club Boss 20";
		store["SM20Text"] = "coming-soon";
		store["SM20Link"] = "https://store.example/clubboss20";
		var path = Path.Combine(Application.persistentDataPath, "promo-store.json");
		File.WriteAllText(path, store.ToJsonString());
		const string promo = Modal + "SM20PromoModal(Clone)/";
		string shown;
		var gameServer = Http.serverUrl;
		using (var server = new GameServer.Server(path, null).Start())
		{
			Http.serverUrl = server.Url;
			try
			{
				Game.instance.StartBackendSync();
				MatchDayTests.RunUntil(promo, 10);
				shown = TestScreen.Dump(promo);
				// Tapping the buy button is what opens the link that the last assertion reads from
				// Application.openedUrls.
				MatchDayTests.Tap(promo + "BottomPanel/Container/PromoContainer/Panel/GoogleBuyButton");
			}
			finally
			{
				Http.serverUrl = gameServer;
			}
		}
		ModalController.Instance().CloseAllModals();

		// The trailing newline makes the top panel's text match in full rather than as a prefix of
		// a longer name.
		Assert.Contains(promo + "TopPanel = Club Boss 20\n", shown);
		Assert.Contains(promo + "BottomPanel/Container/PromoContainer/Panel/Text = Club Boss 20 Coming Soon", shown);
		Assert.Equal("https://store.example/clubboss20", Application.openedUrls.Last());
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
		// Every popular country of continent 1 must have a row, found by the country's code and
		// showing its name.
		foreach (var id in Game.instance.g_CountryData.Keys.Where(id => CountryData.GetContinent(id) == 1 && Game.instance.g_CountryData[id].Popular))
			Assert.Contains("/Country " + CountryData.GetCode(id) + "/RowContent/Name = " + CountryData.GetName(id), countries);
		Assert.Contains("/RowContent/Name = Northland", countries);
	}

	// A search for one club's players in a rating range lists only those, and each of them.
	[Fact]
	public void TheSearchListsTheChosenClubsPlayersInTheChosenRatingRange()
	{
		MatchDayTests.PlayFirstMatchDay();
		ModalController.Instance().CloseAllModals();
		const short club = 2;
		var ratings = Club.GetPlayers(club).Select(p => (int)Player.GetRating(p)).OrderBy(r => r).ToArray();
		// With ratings 60, 62, 65, 70, 74 this gives min 65 (index 5 / 2 = 2) and max 73, so the
		// range cuts off both the lower half and the best player, testing both bounds.
		int min = ratings[ratings.Length / 2], max = ratings.Last() - 1;
		var listed = Club.GetPlayers(club).Where(p => Player.GetRating(p) >= min && Player.GetRating(p) <= max).Select(p => Player.GetName(p, false));

		MatchDayTests.Tap("OverlayCanvas/SideBar/Search");
		// Clears filters left by earlier tests before this club and range are set; the second
		// reset after the dump leaves none behind.
		ClubSearchScreen.resetSearch();
		ClubSearchScreen.SetClubIdToSearch(club, Club.GetName(club));
		ClubSearchScreen.SetRatingToSearch(min, max);
		MatchDayTests.Tap("GameCanvas/searchScreen/SearchBtn");
		var rows = TestScreen.Dump("GameCanvas/searchScreen/SearchResults/ResultsContainer/ScrollView/Panel");
		ClubSearchScreen.resetSearch();

		// Each result row has one PlayerClub line, so counting those lines counts the listed
		// players.
		var clubs = rows.Split('\n').Where(l => l.Contains("/PlayerClub = ")).ToArray();
		Assert.Equal(listed.Count(), clubs.Length);
		Assert.All(clubs, l => Assert.EndsWith("/PlayerClub = " + Club.GetName(club), l));
		foreach (var name in listed)
			Assert.Contains("/PlayerName = " + name + "\n", rows);
	}

	// A text article (box type 4) loads its picture into its own row.
	[Fact]
	public void ANewsArticlesPictureLoadsIntoItsOwnRow()
	{
		MatchDayTests.PlayFirstMatchDay();
		ModalController.Instance().CloseAllModals();
		var news = Game.instance.NewsFeedData;
		// The feed is copied and then cleared so this article is its only row, making the
		// InfoTextPanel(Clone) path below match one object; the copy is put back afterwards.
		var kept = news.ToList();
		news.Clear();
		news.Add(new InfoData { BoxType = 4, InfoTitle = "Season preview", Category = "News", ImageURL = "https://www.game-server.example/preview.png" });
		ModalController.Instance().showNewsFeedModal();
		PlayerLoop.Run(60);
		var row = GameObject.Find(Modal + "NewsFeedModal_19(Clone)/BottomPanel/NewsFeedContainer/ScrollView/InfoPanel/InfoTextPanel(Clone)/InfoHeading").transform;
		var picture = row.Find("Image").GetComponent<UnityEngine.UI.Image>().sprite;
		// The loader image still being active would mean the picture had not yet replaced it.
		var loading = row.Find("LoaderImage").gameObject.activeSelf;
		ModalController.Instance().CloseAllModals();
		news.Clear();
		news.AddRange(kept);

		Assert.NotNull(picture);
		Assert.False(loading);
	}
}
