/*
 * Fills the bottom panel of the opposition report for one club: its name and logo, the match line,
 * and then three sections. The match line comes from the match-day message parameters. DrawStats
 * and DrawForm both take their games from GetPlayedFixtures, which pairs each played fixture with
 * the club's side index. That index lets score[side] be the club's goals and score[1 - side] the
 * opponent's. The form and key-player lists are rebuilt from a hidden template row after earlier
 * clones are cleared, so drawing the report again does not stack rows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace cyberio
{
	/// <summary>
	/// The scout report on the next opponent, shown in the opposition report modal: the club, the
	/// match, where the club stands (league place, rating, goals for and against this season), its
	/// last results and its best players.
	/// </summary>
	public class PreviewNextMatchModal : MonoBehaviour
	{
		/// <summary>
		/// Caps how many of the latest results the form list shows. NUM_KEY_PLAYERS is the number
		/// of players asked of Club.GetTopPlayers.
		/// </summary>
		const int NUM_RESULTS = 5;
		const int NUM_KEY_PLAYERS = 3;

		/// <summary>
		/// parameters are those of the match day message (Club.CreatePreviewMatchMessage): home
		/// club, away club, competition type and competition id; without them the match line is
		/// left empty.
		/// </summary>
		public void DrawNextMatchPreview(int oppositionClubID, object[] parameters)
		{
			// The club lookups below are keyed by short, so the id is narrowed once here.
			short clubID = (short)oppositionClubID;
			Transform panel = transform.Find("BottomPanel");

			panel.Find("Club/Name").GetComponent<Text>().text = Club.GetName(clubID);
			Club club;
			// The logo is only requested for a club found in g_ClubData; otherwise the image keeps
			// whatever it showed before. The coroutine runs on this component, so Unity stops it
			// if the modal's object is destroyed or turned off.
			if (Game.instance.g_ClubData.TryGetValue(clubID, out club))
			{
				string logo = club.LogoFilename;
				StartCoroutine(Game.instance.LoadImage(Helpers.GetClubImageUrl(logo), logo, panel.Find("Club/Image").GetComponent<Image>(), Game.instance.cachedClubImages, "SM2019_club_image_cache", "https://images.example/images/logos/clubs/"));
			}
			panel.Find("Match/Text").GetComponent<Text>().text = GetMatchText(parameters);

			DrawStats(panel.Find("Stats"), clubID);
			DrawForm(panel.Find("Form"), clubID);
			DrawKeyPlayers(panel.Find("KeyPlayers"), clubID);
		}

		/// <summary>
		/// "Home v Away" and the competition, from the message's parameters.
		/// </summary>
		static string GetMatchText(object[] parameters)
		{
			// With fewer than four parameters there is no home, away or competition to read, so
			// the match line is left empty.
			if (parameters == null || parameters.Length < 4)
			{
				return string.Empty;
			}
			short home = Convert.ToInt16(parameters[0]);
			short away = Convert.ToInt16(parameters[1]);
			// The competition name is looked up with the home club's association.
			string competition = Helpers.getCompetitionName(Convert.ToInt32(parameters[2]), Convert.ToInt32(parameters[3]), Club.GetAssociationID(home));
			return Club.GetName(home) + " v " + Club.GetName(away) + " - " + competition;
		}

		static void DrawStats(Transform stats, short clubID)
		{
			int goalsFor = 0;
			int goalsAgainst = 0;
			// Each game adds the club's own score to goalsFor and the opponent's to goalsAgainst.
			// For example, an away game (side 1) with score {2, 1} adds 1 for and 2 against.
			foreach (KeyValuePair<Fixture, int> game in GetPlayedFixtures(clubID))
			{
				goalsFor += game.Key.score[game.Value];
				goalsAgainst += game.Key.score[1 - game.Value];
			}

			byte position = Club.GetLeaguePosition(clubID);
			int leagueDataID = Club.GetLeagueDataId(clubID);
			stats.Find("LeaguePosition/Title").GetComponent<Text>().text = Translation.GetText("position");
			// A league position of 0 is shown as "-" rather than a place.
			stats.Find("LeaguePosition/Value").GetComponent<Text>().text = position > 0 ? position + " (" + LeagueData.GetName(leagueDataID) + ")" : "-";
			stats.Find("Rating/Title").GetComponent<Text>().text = Translation.GetText("Squad-Rating");
			stats.Find("Rating/Value").GetComponent<Text>().text = Club.GetAverageRating(clubID).ToString();
			stats.Find("Goals/Title").GetComponent<Text>().text = Translation.GetText("goals");
			stats.Find("Goals/Value").GetComponent<Text>().text = goalsFor.ToString();
			stats.Find("Conceded/Title").GetComponent<Text>().text = Translation.GetText("goals-conceded");
			stats.Find("Conceded/Value").GetComponent<Text>().text = goalsAgainst.ToString();
		}

		/// <summary>
		/// The last results, newest first: W/D/L, the score from the club's side and the opponent;
		/// each opens its match report.
		/// </summary>
		static void DrawForm(Transform form, short clubID)
		{
			form.Find("Title").GetComponent<Text>().text = Translation.GetText("Squad-Form");
			Transform results = form.Find("Results");
			GameObject template = results.Find("Result").gameObject;
			// Earlier clones are removed first, so drawing the report again does not add to the
			// old rows.
			ClearRows(results, template);

			List<KeyValuePair<Fixture, int>> played = GetPlayedFixtures(clubID);
			// GetPlayedFixtures returns games in schedule order, so reversing puts the newest
			// first. Take(NUM_RESULTS) then keeps the latest five.
			played.Reverse();
			// The template is active only while it is cloned and is turned off again afterwards,
			// so it never shows as a row itself.
			template.SetActive(true);
			foreach (KeyValuePair<Fixture, int> game in played.Take(NUM_RESULTS))
			{
				int scored = game.Key.score[game.Value];
				int conceded = game.Key.score[1 - game.Value];
				// For example, 2-2 gives "D", 3-1 "W" and 0-1 "L".
				string result = scored > conceded ? "W" : (scored == conceded ? "D" : "L");
				short opponent = game.Key.clubid[1 - game.Value];
				// Side 0 is home and side 1 is away, which matches the pairing in
				// GetPlayedFixtures.
				string venue = Translation.GetText(game.Value == 0 ? "home" : "away");

				GameObject row = Instantiate(template, results, false);
				// The clone's scale is set from the template so the row keeps the template's size
				// under the new parent.
				row.transform.localScale = template.transform.localScale;
				row.transform.Find("Result").GetComponent<Text>().text = result;
				row.transform.Find("Score").GetComponent<Text>().text = scored + "-" + conceded;
				row.transform.Find("Opponent").GetComponent<Text>().text = Club.GetName(opponent) + " (" + venue + ")";
				// A result opens the game's match report.
				MatchReportScreenStackOpts report = new MatchReportScreenStackOpts();
				// A new options object is made on each pass, so each button opens its own game's
				// report.
				report.fixture = game.Key;
				row.GetComponent<Button>().onClick.AddListener(() => ModalController.Instance().ShowMatchReportModal(report));
				row.SetActive(true);
			}
			template.SetActive(false);
			// The "no results" text shows only when the club has played no games this season.
			form.Find("NoResults").gameObject.SetActive(played.Count == 0);
			form.Find("NoResults").GetComponent<Text>().text = Translation.GetText("gn-No-Results");
		}

		static void DrawKeyPlayers(Transform keyPlayers, short clubID)
		{
			keyPlayers.Find("Title").GetComponent<Text>().text = Translation.GetText("key-players");
			Transform rows = keyPlayers.Find("Players");
			GameObject template = rows.Find("PlayerRow").gameObject;
			ClearRows(rows, template);

			template.SetActive(true);
			// Each top player gets a row that shows position, name and rating, and a button that
			// opens the player's page.
			foreach (int playerID in Club.GetTopPlayers(clubID, NUM_KEY_PLAYERS))
			{
				// The click handler captures this copy of the id.
				int pid = playerID;
				Color colour = Player.GetPositionColour(pid);
				GameObject row = Instantiate(template, rows, false);
				row.transform.localScale = template.transform.localScale;
				row.name = "Player" + pid;
				row.transform.Find("PlayerPos").GetComponent<Text>().color = colour;
				row.transform.Find("PlayerPos").GetComponent<Text>().text = Helpers.GetPlayerPositionString(Player.GetPosition(pid, true));
				row.transform.Find("PlayerName").GetComponent<Text>().text = Player.GetName(pid, false);
				// The first grouped attribute value is what the row shows as the player's rating.
				row.transform.Find("PlayerRating").GetComponent<Text>().text = Attributes.GetAttributesForDisplay(pid).groupedAttrs[0].ToString();
				row.GetComponent<Button>().onClick.AddListener(() =>
				{
					UI.GetInstance().ShowPlayerPage(pid);
				});
				row.SetActive(true);
			}
			template.SetActive(false);
		}

		/// <summary>
		/// The club's games played this season in date order, each with the club's side (0 home,
		/// 1 away).
		/// </summary>
		static List<KeyValuePair<Fixture, int>> GetPlayedFixtures(short clubID)
		{
			List<KeyValuePair<Fixture, int>> played = new List<KeyValuePair<Fixture, int>>();
			// With no season loaded the list is empty. Stats then show 0 goals, and the form list
			// shows its "no results" text.
			if (Game.instance.g_season == null)
			{
				return played;
			}
			foreach (FixtureSet set in Game.instance.g_season.Schedule.schedule)
			{
				foreach (Fixture fixture in set.Fixtures)
				{
					// Fixtures whose first possession figure is 0 are taken as not yet played and
					// skipped.
					if (fixture.possession[0] == 0)
					{
						continue;
					}
					// The club's side is recorded as 0 when it is the home club and 1 when it is
					// the away club; fixtures without the club are skipped.
					if (fixture.clubid[0] == clubID)
					{
						played.Add(new KeyValuePair<Fixture, int>(fixture, 0));
					}
					else if (fixture.clubid[1] == clubID)
					{
						played.Add(new KeyValuePair<Fixture, int>(fixture, 1));
					}
				}
			}
			return played;
		}

		static void ClearRows(Transform parent, GameObject template)
		{
			// Removes the previous clones under parent, with the template passed along to
			// Helpers.ClearRows.
			Helpers.ClearRows(parent, template);
		}
	}
}
