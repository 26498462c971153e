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

		public static Sprite GetDrillSprite(int drillId)
		{
			return Resources.Load<Sprite>("TrainingDrills/drill" + drillId);
		}
	}
}
