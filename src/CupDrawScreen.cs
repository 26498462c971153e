using UnityEngine;
using UnityEngine.UI;

namespace cyberio
{
	/// <summary>
	/// The cup and continental draw screen (UI.SCREEN.CUP_DRAW). compid is the continental
	/// competition whose draw is on show, -1 for none.
	/// </summary>
	public class CupDrawScreen : MonoBehaviour
	{
		public int compid = -1;

		private const string GROUPS_PATH = "Groups";
		private const string GROUP_TEMPLATE = "Group";
		private const string CLUB_TEMPLATE = "ClubRow";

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
			foreach (Transform child in groupsPanel)
			{
				if (child.gameObject != groupTemplate)
				{
					child.gameObject.SetActive(false);
					Destroy(child.gameObject);
				}
			}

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
