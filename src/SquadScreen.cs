/*
 * DrawSquad is the entry point: it resolves the container paths, draws the translated headers,
 * configures the SquadList on this object, sorts the club's players once and clones the hidden
 * template once per player. The headers' sort handlers and the SquadList both work on the same
 * panel, so rows drawn here can be reordered later without being rebuilt. A club id of 0 leaves an
 * empty title and no rows.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace cyberio
{
	/// <summary>
	/// The squad screen (UI.SCREEN.SQUAD): one row per player of the club, the first team first and
	/// then the reserves, each ordered by position and rating, laid out as the squad modal's rows
	/// (SquadContainer/ScrollView/SquadPanel holds the hidden "PlayerRow" template, the sortable
	/// headers sit in SquadContainer/PlayerGeneralHeaders). A row opens the player's profile; a
	/// reserve of the managed club offers the move to the first team (the squad modal).
	/// </summary>
	public class SquadScreen : MonoBehaviour
	{
		private const string CONTAINER_PATH = "SquadContainer";
		private const string PANEL_PATH = CONTAINER_PATH + "/ScrollView/SquadPanel";
		private const string HEADERS_PATH = CONTAINER_PATH + "/PlayerGeneralHeaders";
		private const string TEMPLATE_NAME = "PlayerRow";

		public void DrawSquad(short clubID)
		{
			GameObject panel = transform.Find(PANEL_PATH).gameObject;
			GameObject generalRow = transform.Find(HEADERS_PATH).gameObject;
			GameObject playerRow = panel.transform.Find(TEMPLATE_NAME).gameObject;

			Helpers.ClearRows(panel.transform, playerRow);

			transform.Find("Title").GetComponent<Text>().text = clubID != 0 ? Club.GetName(clubID) : string.Empty;
			DrawHeaders(generalRow, clubID, panel);

			// With no club, the headers are still drawn, but the template is hidden and nothing is
			// listed.
			if (clubID == 0)
			{
				playerRow.SetActive(false);
				return;
			}

			// The header click handlers look up SquadList on this object when clicked, so it must
			// exist before any sort is requested.
			SquadList sList = GetComponent<SquadList>();
			if (sList == null)
			{
				sList = gameObject.AddComponent<SquadList>();
			}
			sList.SetClubID(clubID);
			// With the flag off, SortSquadByPosAndRating keeps the reserves, which this screen
			// lists after the first team.
			sList.SetSquadModalFlag(false);
			sList.SetPanel(panel);

			bool managedClub = clubID == Game.GetCurrentUserClubID();
			// bestFirst puts the highest rating first within each position, e.g. two keepers rated
			// 70 and 65 appear in that order.
			List<KeyValuePair<int, List<int>>> sorted = sList.SortSquadByPosAndRating(Club.GetPlayers(clubID), true);

			// Clones copy the template's active state, so it is active while they are made.
			playerRow.SetActive(true);
			// Two passes over the one sorted list. The first team comes first and then the
			// reserves, and each group keeps the position and rating order, so a reserve keeper
			// follows a first-team forward.
			foreach (bool firstTeam in new bool[] { true, false })
			{
				foreach (KeyValuePair<int, List<int>> entry in sorted)
				{
					if (Player.GetFirstTeam(entry.Key) == firstTeam)
					{
						DrawPlayerRow(playerRow, panel, entry.Key, clubID, managedClub && !firstTeam);
					}
				}
			}
			// Hidden again after cloning. SortPlayerRows skips inactive rows and any row still
			// named "PlayerRow", so the template never takes part in a sort.
			playerRow.SetActive(false);

			// 1 is the top of a ScrollRect, so each redraw opens at the first row.
			transform.Find(CONTAINER_PATH + "/ScrollView").GetComponent<ScrollRect>().verticalNormalizedPosition = 1;
		}

		private void DrawHeaders(GameObject generalRow, short clubID, GameObject panel)
		{
			generalRow.transform.Find("Pos").GetComponent<Text>().text = Translation.GetText("Squad-Position");
			generalRow.transform.Find("Nat").GetComponent<Text>().text = Translation.GetText("Squad-Nat");
			generalRow.transform.Find("Name").GetComponent<Text>().text = Translation.GetText("Squad-Name");
			generalRow.transform.Find("Info").GetComponent<Text>().text = Translation.GetText("Squad-Info");
			generalRow.transform.Find("Age").GetComponent<Text>().text = Translation.GetText("Squad-Age");
			generalRow.transform.Find("Wage").GetComponent<Text>().text = Translation.GetText("wages");
			generalRow.transform.Find("Value").GetComponent<Text>().text = Translation.GetText("Squad-Value");
			generalRow.transform.Find("Condition").GetComponent<Text>().text = Translation.GetText("Squad-Con");
			generalRow.transform.Find("PlayerMoral").GetComponent<Text>().text = Translation.GetText("Squad-Mor");
			generalRow.transform.Find("Rating").GetComponent<Text>().text = Translation.GetText("Squad-Rating");

			// A redraw replaces the sort handlers rather than adding to them.
			for (int i = 0; i < generalRow.transform.childCount; i++)
			{
				// The child's name is the column key that SortPlayerRows sorts by ("Pos", "Nat",
				// "Name", "Rating" and so on). A name it does not know sorts every row by 0.
				GameObject child = generalRow.transform.GetChild(i).gameObject;
				ToggleButton header = child.GetComponent<ToggleButton>();
				if (header == null)
				{
					continue;
				}
				header.onClick.RemoveAllListeners();
				// The bool passed to the handler is unused; SortPlayerRows reads header.isOn
				// itself. header and child are declared inside the loop, so each closure captures
				// its own column.
				header.onClick.AddListener(delegate (bool isOn)
				{
					GetComponent<SquadList>().SortPlayerRows(header, child.transform.name);
				});
			}
		}

		private void DrawPlayerRow(GameObject playerRow, GameObject panel, int playerID, short clubID, bool offerFirstTeam)
		{
			GameObject row = Instantiate(playerRow, panel.transform, false);
			row.transform.localScale = playerRow.transform.localScale;
			// Naming clones "Player" plus the id keeps them apart from the template name that
			// sorting excludes.
			row.name = "Player" + playerID;

			PlayerRow rowData = row.GetComponent<PlayerRow>();
			// These fields feed the "Info" and "Pos" sort keys in SquadList.ColumnValue.
			rowData.onLoan = PlayerData.GetOnLoan(playerID);
			rowData.playerPosition = Player.GetPosition(playerID);
			rowData.playerID = playerID;

			DateTime currdate = Game.instance.CurrentDate;
			Color col = Player.GetPositionColour(playerID);
			int playerRating = Attributes.GetAttributesForDisplay(playerID).groupedAttrs[0];
			Transform content = row.transform.Find("PlayerContent");

			content.Find("POSImage").GetComponent<Image>().color = col;
			content.Find("PlayerPos").GetComponent<Text>().color = col;
			content.Find("PlayerPos").GetComponent<Text>().text = Helpers.GetPlayerPositionString(Player.GetPosition(playerID, true));
			content.Find("PlayerName").GetComponent<Text>().text = Player.GetName(playerID, false);
			content.Find("PlayerCondition").GetComponent<Text>().text = Player.GetFitness(playerID, currdate) + "%";
			content.Find("PlayerNation").GetComponent<Image>().sprite = ImageController.GetCountryFlag(CountryData.GetCode(PlayerData.GetCountryDataID(playerID)));
			content.Find("PlayerAge").GetComponent<Text>().text = Player.GetAge(playerID).ToString();
			content.Find("PlayerMoral").GetComponent<Image>().sprite = UI.GetInstance().GetMoralSprite(Player.GetMorale(playerID, currdate));
			content.Find("PlayerWage").GetComponent<Text>().text = Helpers.GetValueText(Player.GetWages(playerID, clubID, currdate), true);
			content.Find("PlayerValue").GetComponent<Text>().text = Helpers.GetValueText((int)Player.GetValue(playerID, false, currdate), true);
			// -1 means the rating is not known.
			content.Find("PlayerRating/Image/Num").GetComponent<Text>().text = playerRating == -1 ? "??" : playerRating.ToString();
			Player.GetPlayerInfoString(playerID, clubID, row);

			row.GetComponent<Button>().onClick.AddListener(() =>
			{
				UI.GetInstance().ShowPlayerPage(playerID);
			});

			// A reserve is swapped with a first-team player picked in the squad modal, which
			// redraws this screen.
			GameObject moveButton = content.Find("Button").gameObject;
			// Set on every row, because clones copy the template's button state.
			moveButton.SetActive(offerFirstTeam);
			if (offerFirstTeam)
			{
				moveButton.transform.Find("Text").GetComponent<Text>().text = Translation.GetText("move-to-first");
				moveButton.GetComponent<Button>().onClick.AddListener(() =>
				{
					ModalController.Instance().ShowSquadModal(clubID, playerID);
				});
			}

			row.SetActive(true);
		}
	}
}
