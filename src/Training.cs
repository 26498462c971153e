using System;
using System.Collections.Generic;
using System.Linq;

namespace cyberio
{
	/// <summary>
	/// The managed club's training: the drills picked for the four slots (Game.g_SelectedDrills),
	/// the players training in them (Game.g_TrainingPlayer) and the day's report.
	/// </summary>
	public static class Training
	{
		// Progress a day in a basic drill; a facility drill adds DRILL_LEVEL_PROGRESS per level.
		const int DRILL_PROGRESS = 10;
		const int DRILL_LEVEL_PROGRESS = 5;
		const int PROGRESS_TO_IMPROVE = 100;
		// One chance in this many a training day that a player is hurt.
		const int INJURY_CHANCE = 100;
		const int MAX_INJURY_DAYS = 14;

		public static void ResetTraining()
		{
			Game game = Game.instance;
			game.g_TrainingPlayer.Clear();
			foreach (int slot in game.g_SelectedDrills.Keys.ToList())
			{
				game.g_SelectedDrills[slot] = -1;
			}
			game.g_LastTrainingReport = new LastTrainingReport();
		}

		/// <summary>
		/// Daily: every fit player in a slot with a drill makes progress; at PROGRESS_TO_IMPROVE he improves.
		/// </summary>
		public static void Process()
		{
			Game game = Game.instance;
			LastTrainingReport report = new LastTrainingReport();
			report.Date = game.CurrentDate;
			foreach (KeyValuePair<int, TrainingPlayer> entry in game.g_TrainingPlayer)
			{
				int drillId;
				if (!game.g_SelectedDrills.TryGetValue(entry.Value.DrillSlot, out drillId) || drillId < 0)
				{
					continue;
				}
				if (Player.IsInjured(entry.Key, game.CurrentDate))
				{
					continue;
				}
				int progress = DRILL_PROGRESS;
				if (!TrainingDrills.IsBasicDrill(drillId))
				{
					int level = Facilities.GetFacilityLevel(TrainingDrills.Drill2FacilityID(drillId));
					if (level <= 0)
					{
						continue;
					}
					progress += DRILL_LEVEL_PROGRESS * level;
				}
				entry.Value.Progress += progress;
				if (entry.Value.Progress >= PROGRESS_TO_IMPROVE)
				{
					entry.Value.Progress -= PROGRESS_TO_IMPROVE;
					ImprovePlayer(entry.Key, drillId);
					report.ImprovedPlayers.Add(entry.Key);
				}
			}
			game.g_LastTrainingReport = report;
		}

		/// <summary>
		/// On a day without a match: now and then a player of the managed club is hurt in training.
		/// </summary>
		public static void randomlyInjuryPlayerTraining()
		{
			Game game = Game.instance;
			ManagedClub club = Game.GetCurrentUserClub(game.g_currUser);
			if (club == null || club.ClubID == 0 || game.g_injuredPlayers == null)
			{
				return;
			}
			if (game.Random.GetRand(INJURY_CHANCE - 1) != 0)
			{
				return;
			}
			DateTime today = game.CurrentDate;
			List<int> fitPlayers = Club.GetPlayers(club.ClubID).Where(pid => !Player.IsInjured(pid, today)).ToList();
			if (fitPlayers.Count == 0)
			{
				return;
			}
			int playerId = fitPlayers[game.Random.GetRand(fitPlayers.Count - 1)];
			int length = 1 + game.Random.GetRand(MAX_INJURY_DAYS - 1);
			DateTime injuryEnd = today.AddDays(length);
			int injuryType = 0;

			// Kept as a posted fixture keeps its injuries: the three lists grow together.
			if (!game.g_injuredPlayers.InjuryStart.ContainsKey(playerId))
			{
				game.g_injuredPlayers.InjuryStart.Add(playerId, new ListDate());
				game.g_injuredPlayers.InjuryEnd.Add(playerId, new ListDate());
				game.g_injuredPlayers.InjuryType.Add(playerId, new ListInt());
			}
			game.g_injuredPlayers.InjuryStart[playerId].Add(today);
			game.g_injuredPlayers.InjuryEnd[playerId].Add(injuryEnd);
			game.g_injuredPlayers.InjuryType[playerId].Add(injuryType);

			Messages.Add(Messages.TRAINING_INJURY, new object[] { playerId, length, injuryEnd });
		}

		/// <summary>
		/// Each attribute the drill trains goes up one, to at most Attributes.MAX_VALUE. The
		/// player's attribute data (PlayerData.AttributesRank, kept in the save) then lists all
		/// his engine values, so Attributes reads the raised ones. Keeper slots share numbers
		/// with outfield ones, so a keeper in an outfield drill and an outfield player in the
		/// goalkeeping drill leave those slots alone.
		/// </summary>
		static void ImprovePlayer(int playerId, int drillId)
		{
			PlayerData data;
			if (!Game.instance.g_PlayerData.TryGetValue(playerId, out data))
			{
				return;
			}
			PlayerAttributes attributes = Attributes.GetAttributesForMatchEngine(playerId);
			bool keeperDrill = drillId == TrainingDrills.GOALKEEPING_DRILL;
			int[] values = (int[])attributes.attrs.Clone();
			bool improved = false;
			foreach (int slot in TrainingDrills.GetDrillAttributes(drillId))
			{
				bool keeperSlot = slot >= Attributes.GK_COMMAND_OF_AREA && slot <= Attributes.GK_SAVING_PENALTIES;
				if (keeperSlot && attributes.isKeeper != keeperDrill)
				{
					continue;
				}
				if (values[slot] < Attributes.MAX_VALUE)
				{
					values[slot]++;
					improved = true;
				}
			}
			if (improved)
			{
				data.AttributesRank = string.Join(",", values.Select(v => v.ToString()).ToArray());
			}
		}
	}
}
