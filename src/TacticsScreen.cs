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

		// The line-up slot picked for a swap (-1: none), and the reserve's slot while the squad
		// pop-up offers his swap into the first team (-1: none).
		int selectedSlot = -1;
		int squadSwapSlot = -1;

		void Update()
		{
			// Set by the squad pop-up after a swap.
			if (firstDraw)
			{
				InitTacticsScreen();
			}
		}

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
			cInstructions inst = GetTacticsReference().inst;
			if (inst.formationid != formationID)
			{
				// A role is an index into the roles of its slot's position, so a new formation
				// starts every slot at its first role.
				if (inst.playerRoles != null)
				{
					Array.Clear(inst.playerRoles, 0, inst.playerRoles.Length);
				}
				inst.formationid = formationID;
				if (!isMatch)
				{
					Team.ReloadManagedSide();
				}
			}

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
		/// Draws the screen for the tactics it shows: the line-up, the formation (its button opens
		/// the formations pop-up) and the boost panel.
		/// </summary>
		public void InitTacticsScreen()
		{
			firstDraw = true;
			selectedSlot = -1;
			KeepSquadSwap();
			DrawLineUp();

			Button formationBtn = transform.Find("FormationName").GetComponent<Button>();
			formationBtn.onClick.RemoveAllListeners();
			formationBtn.onClick.AddListener(() =>
			{
				ModalController.Instance().ShowTacticsFormationsModal(this);
			});
			DrawFormation(GetTacticsReference().inst.formationid);
			DrawPreMatchPlayerBoost();
		}

		// After the squad pop-up the reserve who went up takes the place of the line-up player
		// he was swapped with.
		void KeepSquadSwap()
		{
			int[] lineUp = GetTacticsReference().lineUp;
			if (squadSwapSlot >= 0 && !isMatch && lineUp != null && squadSwapSlot < lineUp.Length && Player.GetFirstTeam(lineUp[squadSwapSlot]))
			{
				for (int slot = 0; slot < Team.NUM_STARTERS + Team.NUM_SUBS && slot < lineUp.Length; slot++)
				{
					if (!Player.GetFirstTeam(lineUp[slot]))
					{
						SwapSlots(slot, squadSwapSlot);
						break;
					}
				}
			}
			squadSwapSlot = -1;
		}

		/// <summary>
		/// The line-up: the eleven on the tokens of "TacticPitch/Formation" (slot order), the
		/// substitutes on those of "SubBench" and, outside a match, the rest of the squad in the
		/// "Reserves" list (rows cloned from "Reserves/ScrollView/Content/PlayerRow"). The managed
		/// club's line-up is first brought to what its next match would play.
		/// </summary>
		void DrawLineUp()
		{
			cTactics tactics = GetTacticsReference();
			if (!isMatch)
			{
				tactics.lineUp = Team.GetManagedLineUp();
				Team.ReloadManagedSide();
			}

			transform.Find("LineUpTitle").GetComponent<Text>().text = Translation.GetText("Squad-LineUp");
			transform.Find("SubsTitle").GetComponent<Text>().text = Translation.GetText("Squad-Substitutes");

			Transform formation = transform.Find("TacticPitch/Formation");
			for (int slot = 0; slot < formation.childCount; slot++)
			{
				DrawPlayer(formation.GetChild(slot), slot, UsedFor.Pitch);
			}
			Transform bench = transform.Find("SubBench");
			for (int i = 0; i < bench.childCount; i++)
			{
				DrawPlayer(bench.GetChild(i), Team.NUM_STARTERS + i, UsedFor.Bench);
			}

			Transform reserves = transform.Find("Reserves");
			reserves.gameObject.SetActive(!isMatch);
			reserves.Find("Title").GetComponent<Text>().text = Translation.GetText("Squad-Reserves");
			Transform content = reserves.Find("ScrollView/Content");
			GameObject template = content.Find("PlayerRow").gameObject;
			Helpers.ClearRows(content, template);
			if (isMatch)
			{
				return;
			}
			// Clones copy the template's active state, so it is active while they are made.
			template.SetActive(true);
			for (int slot = Team.NUM_STARTERS + Team.NUM_SUBS; slot < tactics.lineUp.Length; slot++)
			{
				DrawPlayer(Instantiate(template, content, false).transform, slot, UsedFor.Reserves);
			}
			template.SetActive(false);
		}

		// The player in a line-up slot, 0 for none. The managed club's tactics hold player ids; a
		// match's hold indices into the side's squad as the match was handed it.
		int GetSlotPlayer(int slot)
		{
			int[] lineUp = GetTacticsReference().lineUp;
			if (lineUp == null || slot >= lineUp.Length)
			{
				return 0;
			}
			if (!isMatch)
			{
				return lineUp[slot];
			}
			SeFixtureInfo.SeFixtureInfoData fixture = Game.instance.g_fixInfo.fixtureInfo;
			SeFixtureInfo.SeFixtureInfoTeamData side = fixture.home.clubDataID == Game.GetCurrentUserClubID() ? fixture.home : fixture.away;
			int index = lineUp[slot] + 1;
			return index > 0 && index < side.players.Length ? side.players[index].id : 0;
		}

		/// <summary>
		/// A player's token: a tap opens his card; "SwapBtn" picks him and then swaps him with the
		/// next player picked; a reserve outside the first team has "MoveBtn" instead, which offers
		/// the squad swap.
		/// </summary>
		void DrawPlayer(Transform token, int slot, UsedFor usedFor)
		{
			int playerID = GetSlotPlayer(slot);
			token.gameObject.SetActive(playerID != 0);
			if (playerID == 0)
			{
				return;
			}
			token.name = "Player" + playerID;
			token.Find("Name").GetComponent<Text>().text = Player.GetShortName(playerID);
			token.Find("Position").GetComponent<Text>().text = Helpers.GetPlayerPositionString(Player.GetPosition(playerID, true));
			token.Find("Rating").GetComponent<Text>().text = Player.GetRating(playerID).ToString();

			TacticsPlayer tacticsPlayer = token.GetComponent<TacticsPlayer>();
			tacticsPlayer.playerID = playerID;
			tacticsPlayer.usedFor = usedFor;
			Button card = token.GetComponent<Button>();
			card.onClick.RemoveAllListeners();
			card.onClick.AddListener(() =>
			{
				int[] position = usedFor == UsedFor.Pitch ? FormationData.g_formations[GetTacticsReference().inst.formationid][slot].pos : null;
				ModalController.Instance().ShowPlayerProfileModalCard(tacticsPlayer, position, this, slot);
			});

			bool reserveTeam = !isMatch && !Player.GetFirstTeam(playerID);
			Button swapBtn = token.Find("SwapBtn").GetComponent<Button>();
			swapBtn.gameObject.SetActive(!reserveTeam);
			swapBtn.transform.Find("Text").GetComponent<Text>().text = Translation.GetText(selectedSlot < 0 ? "select" : (selectedSlot == slot ? "cancel" : "swap"));
			swapBtn.onClick.RemoveAllListeners();
			swapBtn.onClick.AddListener(() =>
			{
				if (selectedSlot < 0)
				{
					selectedSlot = slot;
				}
				else
				{
					SwapSlots(selectedSlot, slot);
					selectedSlot = -1;
				}
				DrawLineUp();
			});

			Button moveBtn = token.Find("MoveBtn").GetComponent<Button>();
			moveBtn.gameObject.SetActive(reserveTeam);
			moveBtn.transform.Find("Text").GetComponent<Text>().text = Translation.GetText("move-to-first");
			moveBtn.onClick.RemoveAllListeners();
			moveBtn.onClick.AddListener(() =>
			{
				squadSwapSlot = slot;
				ModalController.Instance().ShowSquadModal(Game.GetCurrentUserClubID(), playerID);
			});
		}

		void SwapSlots(int slot, int otherSlot)
		{
			int[] lineUp = GetTacticsReference().lineUp;
			int player = lineUp[slot];
			lineUp[slot] = lineUp[otherSlot];
			lineUp[otherSlot] = player;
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
