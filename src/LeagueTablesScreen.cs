using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace cyberio
{
	/// <summary>
	/// The league tables screen (UI.SCREEN.LEAGUE_TABLES): this season's table of one league, a
	/// row per club in table order (Table/ScrollView/Content holds the hidden "TableRow"
	/// template), with the column titles under Headings. The competition menu (CompMenu) names
	/// the league's country and the league; its league button opens the league choice.
	/// </summary>
	public class LeagueTablesScreen : MonoBehaviour
	{
		/// <summary>
		/// A league logo to load into a table row's image (Game.GetLeagueTableImages).
		/// </summary>
		public class LeagueImageRequest
		{
			public string filename;
			public string fileURL;
			public Image image;
		}

		private const string ROWS_PATH = "Table/ScrollView/Content";
		private const string TEMPLATE_NAME = "TableRow";

		private static readonly string[] HEADINGS =
		{
			"Pos", "table-pos",
			"ClubName", "club",
			"Played", "table-played",
			"Won", "table-won",
			"Drawn", "table-drawn",
			"Lost", "table-lost",
			"GoalsFor", "table-goals-for",
			"GoalsAgainst", "table-goals-against",
			"GoalDiff", "table-goal-difference",
			"Points", "table-points"
		};

		public void drawLeagueTablesScreen(int leagueDataID)
		{
			Transform rows = transform.Find(ROWS_PATH);
			GameObject template = rows.Find(TEMPLATE_NAME).gameObject;

			Helpers.ClearRows(rows, template);
			StopAllCoroutines();

			Transform headings = transform.Find("Headings");
			for (int i = 0; i < HEADINGS.Length; i += 2)
			{
				headings.Find(HEADINGS[i]).GetComponent<Text>().text = Translation.GetText(HEADINGS[i + 1]);
			}
			// The team of the month / season view is opened from its own modals.
			headings.Find("StatsViewsContent").gameObject.SetActive(false);

			DrawCompMenu(leagueDataID);

			League league = Game.instance.g_season != null ? Helpers.GetLeagueFromSeason(leagueDataID) : null;
			transform.Find("NoTable").gameObject.SetActive(league == null);
			if (league == null)
			{
				transform.Find("NoTable/Text").GetComponent<Text>().text = Translation.GetText("gn-No-Results");
				template.SetActive(false);
				return;
			}

			short managedClubID = Game.GetCurrentUserClubID();
			List<LeagueImageRequest> imageRequests = new List<LeagueImageRequest>();

			// Clones copy the template's active state, so it is active while they are made.
			template.SetActive(true);
			for (int pos = 0; pos < league.NumClubs; pos++)
			{
				int slot = league.ClubIX[pos];
				short clubID = league.ClubID[slot];
				int won = league.GamesWon[slot];
				int drawn = league.GamesDrawn[slot];
				int lost = league.GamesPld[slot] - won - drawn;

				GameObject row = Instantiate(template, rows, false);
				row.transform.localScale = template.transform.localScale;
				row.name = "Club" + clubID;

				row.transform.Find("Pos").GetComponent<Text>().text = (pos + 1).ToString();
				row.transform.Find("ClubName").GetComponent<Text>().text = Club.GetName(clubID);
				row.transform.Find("Played").GetComponent<Text>().text = league.GamesPld[slot].ToString();
				row.transform.Find("Won").GetComponent<Text>().text = won.ToString();
				row.transform.Find("Drawn").GetComponent<Text>().text = drawn.ToString();
				row.transform.Find("Lost").GetComponent<Text>().text = lost.ToString();
				row.transform.Find("GoalsFor").GetComponent<Text>().text = league.GoalsFor[slot].ToString();
				row.transform.Find("GoalsAgainst").GetComponent<Text>().text = league.GoalsAgainst[slot].ToString();
				row.transform.Find("GoalDiff").GetComponent<Text>().text = (league.GoalsFor[slot] - league.GoalsAgainst[slot]).ToString();
				row.transform.Find("Points").GetComponent<Text>().text = (won * 3 + drawn).ToString();
				row.transform.Find("Form").GetComponent<Text>().text = league.Form[slot] ?? string.Empty;
				row.transform.Find("TeamHighlight").gameObject.SetActive(clubID == managedClubID);

				Club club;
				if (Game.instance.g_ClubData.TryGetValue(clubID, out club) && !string.IsNullOrEmpty(club.LogoFilename))
				{
					LeagueImageRequest request = new LeagueImageRequest();
					request.filename = club.LogoFilename;
					request.fileURL = Helpers.GetClubImageUrl(club.LogoFilename);
					request.image = row.transform.Find("ClubImage/Image").GetComponent<Image>();
					imageRequests.Add(request);
				}
				row.SetActive(true);
			}
			template.SetActive(false);

			transform.Find("Table/ScrollView").GetComponent<ScrollRect>().verticalNormalizedPosition = 1;

			// The badges load one after another, after the table is drawn.
			if (imageRequests.Count > 0 && Game.instance.cachedClubImages != null)
			{
				StartCoroutine(Game.instance.GetLeagueTableImages(imageRequests, Game.instance.cachedClubImages, "SM2019_club_image_cache"));
			}
		}

		/// <summary>
		/// The league's country and name on the competition menu; the league button offers the
		/// other leagues of the played countries.
		/// </summary>
		private void DrawCompMenu(int leagueDataID)
		{
			LeagueData leagueData;
			if (Game.instance.g_LeagueData.TryGetValue(leagueDataID, out leagueData))
			{
				UI.GetInstance().ChangeCompMenuToMatchCountry(leagueData.AssociationID, leagueDataID);
			}

			Button leagueButton = transform.Find("CompMenu/League").GetComponent<Button>();
			leagueButton.onClick.RemoveAllListeners();
			leagueButton.onClick.AddListener(() =>
			{
				ModalController.Instance().showLeagueSelectModal();
			});
		}
	}
}
