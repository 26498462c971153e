using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace cyberio
{
	/// <summary>
	/// The facilities screen (UI.SCREEN.FACILITIES): the club's points and a row per unlockable of
	/// the facility trees, tree by tree (Facilities/ScrollView/Content holds the hidden
	/// "FacilityRow" template). A row opens the facility's upgrade pop-up.
	/// </summary>
	public class FacilitiesScreen : MonoBehaviour
	{
		private const string ROWS_PATH = "Facilities/ScrollView/Content";
		private const string TEMPLATE_NAME = "FacilityRow";

		public void DrawFacilitiesScreen()
		{
			transform.Find("Title").GetComponent<Text>().text = Translation.GetText("facilities");
			transform.Find("ClubPoints").GetComponent<Text>().text = Translation.TemplateReplace(Translation.GetText("number-of-club-points"), new Dictionary<string, string>() { { "Number", Game.instance.ClubPoints.ToString() } });

			Transform rows = transform.Find(ROWS_PATH);
			GameObject template = rows.Find(TEMPLATE_NAME).gameObject;

			Helpers.ClearRows(rows, template);

			// Clones copy the template's active state, so it is active while they are made.
			template.SetActive(true);
			foreach (FacilityTrees.TYPE type in Enum.GetValues(typeof(FacilityTrees.TYPE)))
			{
				string treeName = Translation.GetText("facility-tree-" + type.ToString().ToLower());
				foreach (FacilityUnlockable unlockable in Constants.CONST_FACILITY_TECH_TREES[(int)type].Unlockables)
				{
					DrawFacilityRow(template, rows, unlockable, (int)type, treeName);
				}
			}
			template.SetActive(false);

			transform.Find("Facilities/ScrollView").GetComponent<ScrollRect>().verticalNormalizedPosition = 1;
		}

		private void DrawFacilityRow(GameObject template, Transform rows, FacilityUnlockable unlockable, int treeId, string treeName)
		{
			int level = Facilities.GetFacilityLevel(unlockable.ID);
			bool locked = unlockable.Tier > Facilities.GetHighestFullyUnlockedFacilityTier(treeId, unlockable.Branch) + 1;

			GameObject row = Instantiate(template, rows, false);
			row.transform.localScale = template.transform.localScale;
			row.name = "Facility" + unlockable.ID;
			row.transform.Find("Tree").GetComponent<Text>().text = treeName;
			row.transform.Find("Name").GetComponent<Text>().text = Translation.GetText(unlockable.Name);
			row.transform.Find("Level").GetComponent<Text>().text = level + "/" + unlockable.NumLevels;
			row.transform.Find("Cost").GetComponent<Text>().text = unlockable.Cost == 1 ? Translation.GetText("one-club-point") : Translation.TemplateReplace(Translation.GetText("number-of-club-points"), new Dictionary<string, string>() { { "Number", unlockable.Cost.ToString() } });
			row.transform.Find("Image").GetComponent<Image>().sprite = Resources.Load<Sprite>(unlockable.imagePath);
			GameObject lockedLabel = row.transform.Find("Locked").gameObject;
			lockedLabel.SetActive(locked);
			if (locked)
			{
				lockedLabel.GetComponent<Text>().text = Translation.GetText("locked");
			}

			// The pop-up reads the facility from the tree's own object.
			row.GetComponent<Button>().onClick.AddListener(() =>
			{
				ModalController.Instance().ShowFacilityUpgradeModal(unlockable.gameObject);
			});
			row.SetActive(true);
		}

		/// <summary>
		/// Draws the screen again when it is showing, e.g. after an upgrade.
		/// </summary>
		public static void Redraw()
		{
			GameObject screen;
			if (UI.screens.TryGetValue((int)UI.SCREEN.FACILITIES, out screen) && screen != null && screen.activeSelf)
			{
				screen.GetComponent<FacilitiesScreen>().DrawFacilitiesScreen();
			}
		}
	}
}
