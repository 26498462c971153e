using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace cyberio
{
	/// <summary>
	/// The player profile, as a modal card on the tactics pitch (InitPlayerProfileScreenCard) or as
	/// the full profile modal (InitPlayerProfileScreen + ShowPlayer). The boosts bought from the
	/// card act on the player last opened; ParticleObject is his figure on the pitch.
	/// </summary>
	public class PlayerProfileScreen : MonoBehaviour
	{
		public const int BOOST_COST = 25;
		private const string CARD_PATH = "BottomPanel/Container/PlayerCardContainer";

		public static GameObject ParticleObject;

		private static PlayerProfileScreen current;

		private int playerID;
		private int clubID;

		/// <summary>
		/// The player the profile shows.
		/// </summary>
		public int PlayerID
		{
			get { return playerID; }
		}

		public void InitPlayerProfileScreenCard(bool isUsersPlayer, int playerID, int clubID)
		{
			SetPlayer(playerID, clubID);
			DrawCard(transform.Find(CARD_PATH + "/CardHolder/PlayerCard"));
		}

		public void InitPlayerProfileScreen(bool isUsersPlayer, int playerID, int clubID)
		{
			SetPlayer(playerID, clubID);
		}

		/// <summary>
		/// The full profile: card, club, value, wage, fitness and morale.
		/// </summary>
		public void ShowPlayer(int playerID)
		{
			this.playerID = playerID;
			DateTime currentDate = Game.instance.CurrentDate;
			DrawCard(transform.Find("BottomPanel/PlayerCardContainer/CardHolder/PlayerCard"));

			Transform details = transform.Find("BottomPanel/Details");
			details.Find("Club/Title").GetComponent<Text>().text = Translation.GetText("club");
			details.Find("Club/Value").GetComponent<Text>().text = clubID != 0 ? Club.GetName((short)clubID) : Translation.GetText("free-agent");
			details.Find("Value/Title").GetComponent<Text>().text = Translation.GetText("Squad-Value");
			details.Find("Value/Value").GetComponent<Text>().text = Helpers.GetValueText((int)Player.GetValue(playerID, false, currentDate), true);
			details.Find("Wage/Title").GetComponent<Text>().text = Translation.GetText("wages");
			details.Find("Wage/Value").GetComponent<Text>().text = clubID != 0 ? Helpers.GetValueText(Player.GetWages(playerID, (short)clubID, currentDate), true) : "-";
			details.Find("Fitness/Title").GetComponent<Text>().text = Translation.GetText("fitness-title");
			details.Find("Fitness/Value").GetComponent<Text>().text = Player.GetFitness(playerID, currentDate) + "%";
			details.Find("Morale/Title").GetComponent<Text>().text = Translation.GetText("Squad-Morale");
			details.Find("Morale/Value").GetComponent<Text>().text = Player.GetMoraleName(Player.GetMorale(playerID, currentDate));
			details.Find("Morale/Image").GetComponent<Image>().sprite = UI.GetInstance().GetMoralSprite(Player.GetMorale(playerID, currentDate));

			// Another club's player can be made an offer for, and compared with one of the squad.
			GameObject offer = transform.Find("BottomPanel/ContractOffer").gameObject;
			offer.SetActive(clubID != 0 && clubID != Game.GetCurrentUserClubID());
			if (offer.activeSelf)
			{
				offer.GetComponent<PlayerProfileContractScreen>().DrawOffer();
				Button compare = offer.transform.Find("CompareBtn").GetComponent<Button>();
				compare.transform.Find("Text").GetComponent<Text>().text = Translation.GetText("compare");
				compare.onClick.RemoveAllListeners();
				compare.onClick.AddListener(PickPlayerToCompare);
			}
		}

		/// <summary>
		/// A list of the user's squad; the player picked is compared with the one shown, on the
		/// player compare screen.
		/// </summary>
		private void PickPlayerToCompare()
		{
			GameObject modal = ModalController.Instance().ShowCustomDropdownGridModal(Translation.GetText("compare"));
			if (modal == null)
			{
				return;
			}

			modal.transform.Find("BottomPanel/OkButton").gameObject.SetActive(false);
			GameObject template = modal.transform.Find("BottomPanel/ScrollView/Content/Btn").gameObject;
			int shown = playerID;
			foreach (int squadPlayer in Club.GetPlayers(Game.GetCurrentUserClubID()))
			{
				int picked = squadPlayer;
				GameObject row = Instantiate(template, template.transform.parent, false);
				row.name = "Player" + picked;
				row.transform.Find("Text").GetComponent<Text>().text = Player.GetName(picked, false);
				row.GetComponent<Button>().onClick.AddListener(() =>
				{
					ModalController.Instance().CloseAllModals();
					UI.GetInstance().ChangeScreen((int)UI.SCREEN.PLAYER_COMPARE, new int[] { shown, picked });
				});
				row.SetActive(true);
			}
		}

		/// <summary>
		/// Fitness to 100% for BOOST_COST credits.
		/// </summary>
		public static void BoostFitness()
		{
			if (current == null || !SpendCredits())
			{
				return;
			}

			PlayerStatusInfo status = Game.GetCurrentUserClub(Game.instance.g_currUser).PlayerStatus[current.playerID];
			status.fitness = 100;
			PlayBoostEffect();

			// A fit player is offered no fitness boost, as when the card opens.
			current.transform.Find(CARD_PATH + "/BoostPanel/Fitness").gameObject.SetActive(false);
		}

		/// <summary>
		/// Morale to the top of the scale for BOOST_COST credits.
		/// </summary>
		public static void BoostMoral()
		{
			if (current == null || !SpendCredits())
			{
				return;
			}

			PlayerStatusInfo status = Game.GetCurrentUserClub(Game.instance.g_currUser).PlayerStatus[current.playerID];
			status.morale = 10;
			PlayBoostEffect();

			// Morale of 9 or more is offered no boost, as when the card opens.
			current.transform.Find(CARD_PATH + "/BoostPanel/Morale").gameObject.SetActive(false);
		}

		/// <summary>
		/// Ends the player's injury today for healCost credits (Player.getHealCost, read when the
		/// card opened). A fit player is not charged.
		/// </summary>
		public static void HealPlayer(double healCost)
		{
			if (current == null)
			{
				return;
			}

			Game game = Game.instance;
			DateTime today = game.CurrentDate;
			if (!Player.IsInjured(current.playerID, today))
			{
				return;
			}

			// A card opened while he was fit priced the heal at 0; he is not healed for nothing.
			int cost = (int)Math.Ceiling(healCost > 0 ? healCost : Player.getHealCost(current.playerID));
			if (game.SMCredits < cost)
			{
				Helpers.ShowToast(Translation.GetText("not-enough-credits"));
				return;
			}
			game.RemoveSMCredits(cost);

			// The injury carried today ends now; the physio reports him fit.
			List<DateTime> starts = game.g_injuredPlayers.InjuryStart[current.playerID].List;
			List<DateTime> ends = game.g_injuredPlayers.InjuryEnd[current.playerID].List;
			for (int i = 0; i < starts.Count && i < ends.Count; i++)
			{
				if (starts[i] <= today && today < ends[i])
				{
					ends[i] = today;
				}
			}
			PlayBoostEffect();

			current.transform.Find(CARD_PATH + "/BoostPanel/Injury").gameObject.SetActive(false);
		}

		private void SetPlayer(int playerID, int clubID)
		{
			this.playerID = playerID;
			this.clubID = clubID;
			current = this;
		}

		private void DrawCard(Transform card)
		{
			PlayerCard playerCard = card.GetComponent<PlayerCard>();
			playerCard.InitAttributesPanel();
			playerCard.FillPlayerDetails(playerID);
			playerCard.DrawPlayerMiniAttributes(playerID, true);
			playerCard.GetPlayerImage(playerID);
		}

		private static bool SpendCredits()
		{
			if (Game.instance.SMCredits < BOOST_COST)
			{
				Helpers.ShowToast(Translation.GetText("not-enough-credits"));
				return false;
			}

			Game.instance.RemoveSMCredits(BOOST_COST);
			return true;
		}

		private static void PlayBoostEffect()
		{
			if (ParticleObject == null)
			{
				return;
			}

			GameObject effect = Resources.Load<GameObject>("Particles/BoostParticle");
			if (effect != null)
			{
				Destroy(Instantiate(effect, ParticleObject.transform, false), 2f);
			}
		}
	}
}
