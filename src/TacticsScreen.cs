using System;
using UnityEngine;
using UnityEngine.UI;

namespace cyberio
{
	/// <summary>
	/// The tactics screen, in the menus for the managed club's tactics and in a match for the side's
	/// match tactics (isMatch, tacticsMatch).
	/// </summary>
	public class TacticsScreen : MonoBehaviour
	{
		public bool isMatch;
		public bool firstDraw;
		public cTactics tacticsMatch;
		// In a match: the instructions as the screen opened (to restore on cancel) and the side's
		// player stats.
		public cInstructions originalInst = new cInstructions();
		public cPlayerStats[] matchPlayerStats;

		public cTactics GetTacticsReference()
		{
			if (isMatch)
			{
				return tacticsMatch;
			}
			return Game.instance.ManagedClub[Game.instance.g_currUser].currentTactics;
		}

		/// <summary>
		/// role is the index into the roles offered for the player's tactical position.
		/// </summary>
		public void SetPlayerRole(int lineupIndex, int role)
		{
			GetTacticsReference().inst.playerRoles[lineupIndex] = (byte)role;
		}

		/// <summary>
		/// Sets the formation and places the eleven slots of "TacticPitch/Formation" on its 7 x 9 grid,
		/// keepers at the bottom, as the match preview does.
		/// </summary>
		public void DrawFormation(byte formationID)
		{
			GetTacticsReference().inst.formationid = formationID;

			Transform formation = transform.Find("TacticPitch/Formation");
			Vector2 formationSize = formation.GetComponent<RectTransform>().sizeDelta;
			float halfCellX = formationSize.x / 7 / 2;
			float halfCellY = formationSize.y / 9 / 2;

			FormationPosData[] positions = FormationData.g_formations[formationID];
			for (int i = 0; i < positions.Length && i < formation.childCount; i++)
			{
				int column = 6 - Convert.ToInt32(positions[i].pos[0]);
				if (column < 0 || column > 6)
				{
					column = 0;
				}
				float row = Convert.ToSingle(positions[i].pos[1]);
				formation.GetChild(i).GetComponent<RectTransform>().anchoredPosition = new Vector2(halfCellX * 2 * column + halfCellX, halfCellY * 2 * row + halfCellY);
			}

			transform.Find("FormationName/Text").GetComponent<Text>().text = FormationData.GetName(formationID);
			firstDraw = false;
		}

		/// <summary>
		/// Draws the screen for the tactics it shows: the formation and the boost panel.
		/// </summary>
		public void InitTacticsScreen()
		{
			firstDraw = true;
			DrawFormation(GetTacticsReference().inst.formationid);
			DrawPreMatchPlayerBoost();
		}

		/// <summary>
		/// Before a boost is bought the panel offers it; afterwards it lists the boosted players with
		/// their new ratings.
		/// </summary>
		public void DrawPreMatchPlayerBoost()
		{
			Transform panel = transform.Find("PreMatchBoost");
			MatchdayBoost boost = Game.instance.matchdayBoost;
			bool used = boost != null && boost.DidUsePreMatchBoost();

			Button boostBtn = panel.Find("BoostBtn").GetComponent<Button>();
			// Offered while the managed match is next, the fixture whose players it picks from.
			boostBtn.gameObject.SetActive(!used && !isMatch && Game.instance.g_matchday_flowpos == Matchday.FLOWPOS_PREVIEW);
			boostBtn.transform.Find("Text").GetComponent<Text>().text = Translation.GetText("boost-rating");
			boostBtn.onClick.RemoveAllListeners();
			boostBtn.onClick.AddListener(() =>
			{
				if (Game.instance.matchdayBoost == null)
				{
					Game.instance.matchdayBoost = new MatchdayBoost();
				}
				if (Game.instance.matchdayBoost.FillPlayerOptions())
				{
					ModalController.Instance().ShowPreMatchPlayerBoostModal(Game.instance.matchdayBoost);
				}
			});

			Transform players = panel.Find("Players");
			players.gameObject.SetActive(used);
			if (!used)
			{
				return;
			}

			var boosted = boost.GetSelectedPreMatchBoostPlayers();
			for (int i = 0; i < MatchdayBoost.NUM_PLAYER_OPTIONS; i++)
			{
				Transform row = players.Find("Player" + i);
				row.gameObject.SetActive(i < boosted.Count);
				if (i >= boosted.Count)
				{
					continue;
				}

				int playerID = boosted[i];
				row.Find("Name").GetComponent<Text>().text = Player.GetName(playerID, false);
				row.Find("Rating").GetComponent<Text>().text = boost.GetSelectedPreMatchNewRating(playerID).ToString();
				row.Find("Amount").GetComponent<Text>().text = "+" + boost.GetSelectedPreMatchBoostAmount(playerID) + "%";
			}
		}
	}
}
