using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace cyberio
{
	/// <summary>
	/// The training screen (UI.SCREEN.TRAINING): the four drill slots (Slots/Slot1..Slot4, a tap
	/// selects one), a row per drill (Drills/ScrollView/Content holds the hidden "DrillRow"
	/// template; a row opens the drill's pop-up, its ChooseBtn puts the drill in the selected
	/// slot) and a row per player of the managed club (Players/ScrollView/Content holds the hidden
	/// "PlayerRow" template; its AssignBtn puts him in the selected slot or takes him out of it).
	/// Training.Process trains what is set here each day.
	/// </summary>
	public class TrainingScreen : MonoBehaviour
	{
		private const string DRILLS_PATH = "Drills/ScrollView/Content";
		private const string PLAYERS_PATH = "Players/ScrollView/Content";
		private const string DRILL_TEMPLATE = "DrillRow";
		private const string PLAYER_TEMPLATE = "PlayerRow";

		// The slot (key of Game.g_SelectedDrills) that a chosen drill or player goes to.
		private int selectedSlot = 1;

		// Translation keys of the attribute names, by engine slot (Attributes).
		static readonly Dictionary<int, string> OutfieldAttributeNames = new Dictionary<int, string>
		{
			{ Attributes.CONCENTRATION, "attr-concentration" },
			{ Attributes.PACE, "attr-pace" },
			{ Attributes.STRENGTH, "attr-strength" },
			{ Attributes.AERIAL, "attr-aerialAbility" },
			{ Attributes.MARKING, "attr-marking" },
			{ Attributes.TACKLING, "attr-tackling" },
			{ Attributes.POSITIONING, "attr-positioning" },
			{ Attributes.MOVEMENT, "attr-movement" },
			{ Attributes.FINISHING, "attr-finishing" },
			{ Attributes.DRIBBLING, "attr-dribbling" },
			{ Attributes.LONGSHOTS, "attr-longShots" },
			{ Attributes.CROSSING, "attr-crossing" },
			{ Attributes.CONTROL, "attr-control" },
			{ Attributes.LONGPASSING, "attr-longPassing" },
			{ Attributes.PASSING, "attr-passing" },
			{ Attributes.STAMINA, "attr-stamina" },
			{ Attributes.WORKRATE, "attr-workRate" }
		};

		static readonly Dictionary<int, string> KeeperAttributeNames = new Dictionary<int, string>
		{
			{ Attributes.GK_COMMAND_OF_AREA, "attr-commandOfArea" },
			{ Attributes.GK_HANDLING, "attr-handling" },
			{ Attributes.GK_ONE_ON_ONES, "attr-oneOnOnes" },
			{ Attributes.GK_SHOT_STOPPING, "attr-shotStopping" }
		};

		/// <summary>
		/// The attributes a drill trains, as one line of translated names.
		/// </summary>
		public static string getDrillAttributesString(int trainingDrillId)
		{
			Dictionary<int, string> names = trainingDrillId == TrainingDrills.GOALKEEPING_DRILL ? KeeperAttributeNames : OutfieldAttributeNames;
			List<string> parts = new List<string>();
			foreach (int slot in TrainingDrills.GetDrillAttributes(trainingDrillId))
			{
				string key;
				if (names.TryGetValue(slot, out key))
				{
					parts.Add(Translation.GetText(key));
				}
			}
			return string.Join(", ", parts.ToArray());
		}

		/// <summary>
		/// A drill other than the basic ones stays locked until its facility is unlocked.
		/// </summary>
		public static bool IsDrillLocked(int drillId)
		{
			return !TrainingDrills.IsBasicDrill(drillId) && Facilities.GetFacilityLevel(TrainingDrills.Drill2FacilityID(drillId)) <= 0;
		}

		public void DrawTrainingScreen()
		{
			Game game = Game.instance;
			transform.Find("Title").GetComponent<Text>().text = Translation.GetText("training");

			foreach (int slot in game.g_SelectedDrills.Keys)
			{
				int slotId = slot;
				Transform slotObject = transform.Find("Slots/Slot" + slot);
				slotObject.Find("Name").GetComponent<Text>().text = GetSlotName(slot);
				int drillId = game.g_SelectedDrills[slot];
				slotObject.Find("Drill").GetComponent<Text>().text = drillId >= 0 ? TrainingDrills.getDrillName(drillId) : Translation.GetText("no-drill");
				slotObject.Find("Selected").gameObject.SetActive(slot == selectedSlot);
				Button button = slotObject.GetComponent<Button>();
				button.onClick.RemoveAllListeners();
				button.onClick.AddListener(() =>
				{
					selectedSlot = slotId;
					DrawTrainingScreen();
				});
			}

			DrawDrills();
			DrawPlayers();
		}

		private void DrawDrills()
		{
			Transform rows = transform.Find(DRILLS_PATH);
			GameObject template = ClearRows(rows, DRILL_TEMPLATE);

			// Clones copy the template's active state, so it is active while they are made.
			template.SetActive(true);
			for (int drill = 0; drill < TrainingDrills.NumDrills; drill++)
			{
				int drillId = drill;
				bool locked = IsDrillLocked(drillId);
				int level = TrainingDrills.IsBasicDrill(drillId) ? 1 : Facilities.GetFacilityLevel(TrainingDrills.Drill2FacilityID(drillId));

				GameObject row = Instantiate(template, rows, false);
				row.transform.localScale = template.transform.localScale;
				row.name = "Drill" + drillId;
				row.transform.Find("Name").GetComponent<Text>().text = TrainingDrills.getDrillName(drillId);
				row.transform.Find("Attributes").GetComponent<Text>().text = getDrillAttributesString(drillId);
				row.transform.Find("Level").GetComponent<Text>().text = locked ? Translation.GetText("locked") : Translation.GetText("facilities-level") + " " + level;
				row.transform.Find("Image").GetComponent<Image>().sprite = TrainingDrills.GetDrillSprite(drillId);
				row.GetComponent<Button>().onClick.AddListener(() =>
				{
					ModalController.Instance().ShowTrainingDrillModal(drillId);
				});

				GameObject choose = row.transform.Find("ChooseBtn").gameObject;
				choose.SetActive(!locked);
				if (!locked)
				{
					choose.transform.Find("Text").GetComponent<Text>().text = Translation.GetText("select");
					choose.GetComponent<Button>().onClick.AddListener(() =>
					{
						ChooseDrill(drillId);
					});
				}
				row.SetActive(true);
			}
			template.SetActive(false);
		}

		private void DrawPlayers()
		{
			Game game = Game.instance;
			Transform rows = transform.Find(PLAYERS_PATH);
			GameObject template = ClearRows(rows, PLAYER_TEMPLATE);

			template.SetActive(true);
			foreach (int player in Club.GetPlayers(Game.GetCurrentUserClubID()))
			{
				int playerId = player;
				TrainingPlayer training;
				game.g_TrainingPlayer.TryGetValue(playerId, out training);

				GameObject row = Instantiate(template, rows, false);
				row.transform.localScale = template.transform.localScale;
				row.name = "Player" + playerId;
				row.transform.Find("Pos").GetComponent<Text>().text = Helpers.GetPlayerPositionString(Player.GetPosition(playerId, true));
				row.transform.Find("Name").GetComponent<Text>().text = Player.GetName(playerId, false);
				row.transform.Find("Slot").GetComponent<Text>().text = training != null ? GetSlotName(training.DrillSlot) : string.Empty;
				int drillId;
				if (training == null || !game.g_SelectedDrills.TryGetValue(training.DrillSlot, out drillId))
				{
					drillId = -1;
				}
				row.transform.Find("Drill").GetComponent<Text>().text = TrainingDrills.getDrillName(drillId);
				row.transform.Find("Progress").GetComponent<Text>().text = training != null ? training.Progress + "%" : string.Empty;

				bool inSelectedSlot = training != null && training.DrillSlot == selectedSlot;
				Transform assign = row.transform.Find("AssignBtn");
				assign.Find("Text").GetComponent<Text>().text = Translation.GetText(inSelectedSlot ? "training-remove" : "training-add");
				assign.GetComponent<Button>().onClick.AddListener(() =>
				{
					AssignPlayer(playerId);
				});
				row.SetActive(true);
			}
			template.SetActive(false);
		}

		/// <summary>
		/// Puts the drill in the selected slot, unless it is locked.
		/// </summary>
		public void ChooseDrill(int drillId)
		{
			if (IsDrillLocked(drillId))
			{
				return;
			}
			Game.instance.g_SelectedDrills[selectedSlot] = drillId;
			DrawTrainingScreen();
		}

		/// <summary>
		/// A player not in the selected slot moves to it, keeping his progress; one in it leaves training.
		/// </summary>
		public void AssignPlayer(int playerId)
		{
			Dictionary<int, TrainingPlayer> trainingPlayers = Game.instance.g_TrainingPlayer;
			TrainingPlayer training;
			if (!trainingPlayers.TryGetValue(playerId, out training))
			{
				trainingPlayers.Add(playerId, new TrainingPlayer { DrillSlot = selectedSlot });
			}
			else if (training.DrillSlot == selectedSlot)
			{
				trainingPlayers.Remove(playerId);
			}
			else
			{
				training.DrillSlot = selectedSlot;
			}
			DrawTrainingScreen();
		}

		private static string GetSlotName(int slot)
		{
			return Translation.TemplateReplace(Translation.GetText("training-slot"), new Dictionary<string, string>() { { "Number", slot.ToString() } });
		}

		// Drops the rows of the last draw and gives the template. Destroy waits for the frame's
		// end, so they are hidden at once.
		private static GameObject ClearRows(Transform rows, string templateName)
		{
			GameObject template = rows.Find(templateName).gameObject;
			Helpers.ClearRows(rows, template);
			return template;
		}
	}
}
