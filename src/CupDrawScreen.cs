using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace cyberio
{
	/// <summary>
	/// The cup and continental draw screen (UI.SCREEN.CUP_DRAW): a continental competition's
	/// groups, or a cup's ties. compid is the continental competition whose draw is on show, -1
	/// for none.
	/// </summary>
	public class CupDrawScreen : MonoBehaviour
	{
		public int compid = -1;

		private const string GROUPS_PATH = "Groups";
		private const string GROUP_TEMPLATE = "Group";
		private const string CLUB_TEMPLATE = "ClubRow";
		private const string TIES_PATH = "Ties";
		private const string TIE_TEMPLATE = "TieRow";

		/// <summary>
		/// The draw Game.Continue stopped for: the competition's groups, else the cup's ties (a
		/// continental competition's qualifiers are its play-off). False when there is neither.
		/// </summary>
		public bool DrawCupDrawScreen(ContinentalComp competition, Cup cup)
		{
			transform.Find(GROUPS_PATH).gameObject.SetActive(competition != null);
			transform.Find(TIES_PATH).gameObject.SetActive(competition == null && cup != null);
			if (competition != null)
			{
				compid = competition.competitionid;
				finishContinentalDraw();
				return true;
			}
			if (cup == null)
			{
				return false;
			}

			ContinentalComp qualifying = Game.instance.g_continentalCompetitions.Values.FirstOrDefault(c => c.qualifiers == cup);
			string title = qualifying != null ? qualifying.name : cup.Name;
			transform.Find("Title").GetComponent<Text>().text = string.IsNullOrEmpty(title) ? Translation.GetText("cup") : title;

			Transform ties = transform.Find(TIES_PATH);
			GameObject tieTemplate = ties.Find(TIE_TEMPLATE).gameObject;
			Helpers.ClearRows(ties, tieTemplate);

			short managedClubID = Game.GetCurrentUserClubID();
			List<Fixture> drawn = GetDrawnTies(qualifying, cup);
			tieTemplate.SetActive(true);
			for (int i = 0; i < drawn.Count; i++)
			{
				Fixture fixture = drawn[i];
				GameObject row = Instantiate(tieTemplate, ties, false);
				row.transform.localScale = tieTemplate.transform.localScale;
				row.name = "Tie" + i;
				row.transform.Find("HomeClub").GetComponent<Text>().text = Club.GetName(fixture.clubid[0]);
				row.transform.Find("Versus").GetComponent<Text>().text = Translation.GetText("Versus");
				row.transform.Find("AwayClub").GetComponent<Text>().text = Club.GetName(fixture.clubid[1]);
				row.transform.Find("TeamHighlight").gameObject.SetActive(fixture.clubid[0] == managedClubID || fixture.clubid[1] == managedClubID);
				row.SetActive(true);
			}
			tieTemplate.SetActive(false);
			return true;
		}

		// The cup's unplayed games on the first date that has any: the round just drawn (of a
		// two-legged play-off, its first legs).
		private static List<Fixture> GetDrawnTies(ContinentalComp qualifying, Cup cup)
		{
			foreach (FixtureSet set in Game.instance.g_season.Schedule.schedule)
			{
				List<Fixture> drawn = set.Fixtures.Where(f => f.possession[0] == 0 && (qualifying != null
					? f.competitiontype == Constants.COMPETITION_TYPE_CONTINENTAL && f.competitionid == qualifying.competitionid
					: f.competitiontype == (int)Fixture.CompetitionTypes.CupFixture && f.competitionid == cup.CompetitionID && f.countryid == cup.AssocID)).ToList();
				if (drawn.Count > 0)
				{
					return drawn;
				}
			}
			return new List<Fixture>();
		}

		/// <summary>
		/// Ends the continental draw on show at once (the player moves time on while it is still
		/// being drawn): every group is shown with all its clubs, and the screen holds no draw in
		/// progress any more.
		/// </summary>
		public void finishContinentalDraw()
		{
			ContinentalComp comp;
			if (compid == -1 || !Game.instance.g_continentalCompetitions.TryGetValue(compid, out comp))
			{
				compid = -1;
				return;
			}

			// A draw still being revealed stops here; the full result is drawn below.
			StopAllCoroutines();

			transform.Find("Title").GetComponent<Text>().text = comp.name;

			Transform groupsPanel = transform.Find(GROUPS_PATH);
			GameObject groupTemplate = groupsPanel.Find(GROUP_TEMPLATE).gameObject;
			Helpers.ClearRows(groupsPanel, groupTemplate);

			short managedClubID = Game.GetCurrentUserClubID();
			string groupTitle = Translation.GetText("group");

			// Clones copy the template's active state, so it is active while they are made.
			groupTemplate.SetActive(true);
			for (int g = 0; g < comp.groups.Count; g++)
			{
				GameObject group = Instantiate(groupTemplate, groupsPanel, false);
				group.transform.localScale = groupTemplate.transform.localScale;
				group.name = "Group" + g;
				group.transform.Find("Title").GetComponent<Text>().text = groupTitle + " " + (char)('A' + g);

				Transform clubs = group.transform.Find("Clubs");
				GameObject clubTemplate = clubs.Find(CLUB_TEMPLATE).gameObject;
				clubTemplate.SetActive(true);
				foreach (short clubID in comp.groups[g])
				{
					GameObject row = Instantiate(clubTemplate, clubs, false);
					row.transform.localScale = clubTemplate.transform.localScale;
					row.name = "Club" + clubID;
					row.transform.Find("ClubName").GetComponent<Text>().text = Club.GetName(clubID);
					row.transform.Find("Country").GetComponent<Text>().text = CountryData.GetName(Club.GetAssociationID(clubID));
					row.transform.Find("TeamHighlight").gameObject.SetActive(clubID == managedClubID);
					row.SetActive(true);
				}
				clubTemplate.SetActive(false);
			}
			groupTemplate.SetActive(false);

			compid = -1;
		}
	}
}
