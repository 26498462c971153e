using UnityEngine;

namespace cyberio
{
	/// <summary>
	/// The training drills. The basic drills are always open; each other drill is opened by a
	/// facility of the Training tree and gets better with its level.
	/// </summary>
	public static class TrainingDrills
	{
		public const int NUM_BASIC_DRILLS = 4;

		static readonly string[] DrillNames =
		{
			"drill-attacking",
			"drill-defending",
			"drill-passing",
			"drill-fitness",
			"drill-fitness-conditioning",
			"drill-fitness-drills",
			"drill-opposition-analysis",
			"drill-goalkeeping",
			"drill-recovery"
		};

		// Facility id of each drill; -1 for the basic drills.
		static readonly int[] DrillFacilities = { -1, -1, -1, -1, 68, 69, 70, 71, 72 };

		public const int GOALKEEPING_DRILL = 7;

		// The engine attribute slots (Attributes) each drill trains; the goalkeeping drill's are
		// keeper slots.
		static readonly int[][] DrillAttributes =
		{
			new int[] { Attributes.FINISHING, Attributes.MOVEMENT, Attributes.DRIBBLING, Attributes.LONGSHOTS },
			new int[] { Attributes.MARKING, Attributes.TACKLING, Attributes.POSITIONING, Attributes.AERIAL },
			new int[] { Attributes.PASSING, Attributes.LONGPASSING, Attributes.CROSSING, Attributes.CONTROL },
			new int[] { Attributes.STAMINA, Attributes.PACE, Attributes.STRENGTH },
			new int[] { Attributes.STAMINA, Attributes.STRENGTH },
			new int[] { Attributes.PACE, Attributes.WORKRATE },
			new int[] { Attributes.CONCENTRATION, Attributes.POSITIONING, Attributes.MARKING },
			new int[] { Attributes.GK_HANDLING, Attributes.GK_SHOT_STOPPING, Attributes.GK_ONE_ON_ONES, Attributes.GK_COMMAND_OF_AREA },
			new int[] { Attributes.STAMINA, Attributes.CONCENTRATION }
		};

		public static int NumDrills
		{
			get { return DrillNames.Length; }
		}

		public static string getDrillName(int drillId)
		{
			if (drillId < 0 || drillId >= DrillNames.Length)
			{
				return string.Empty;
			}
			return Translation.GetText(DrillNames[drillId]);
		}

		public static bool IsBasicDrill(int drillId)
		{
			return drillId >= 0 && drillId < NUM_BASIC_DRILLS;
		}

		public static int Drill2FacilityID(int drillId)
		{
			if (drillId < 0 || drillId >= DrillFacilities.Length)
			{
				return -1;
			}
			return DrillFacilities[drillId];
		}

		/// <summary>
		/// The attribute slots the drill trains; none for an unknown drill.
		/// </summary>
		public static int[] GetDrillAttributes(int drillId)
		{
			if (drillId < 0 || drillId >= DrillAttributes.Length)
			{
				return new int[0];
			}
			return DrillAttributes[drillId];
		}

		public static Sprite GetDrillSprite(int drillId)
		{
			return Resources.Load<Sprite>("TrainingDrills/drill" + drillId);
		}
	}
}
