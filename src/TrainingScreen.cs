using System.Collections.Generic;
using UnityEngine;

namespace cyberio
{
	/// <summary>
	/// The training screen.
	/// </summary>
	public class TrainingScreen : MonoBehaviour
	{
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
	}
}
