using System;
using System.Collections.Generic;
using UnityEngine;

namespace cyberio
{
	/// <summary>
	/// Shared constants and static settings.
	/// </summary>
	public static class Constants
	{
		// Set again to true whenever the game is torn down, so the next InitGame does the full
		// first pass.
		public static bool runOnce = true;
		public static bool isGameLoading = false;

		public static readonly bool CYBERIO_BETA_MODE = false;
		public static readonly bool INTERNATIONAL_ENABLED = false;
		public static readonly bool LIVE_SCORES_ENABLED = true;

		// Keys that other code also writes as literals.
		public const string PREFS_SERVER_CID = "prefservercid";
		public const string PREFS_LOCAL_PLATFORM_CID = "prefscid";

		// "Android", "iOS" or "StandAlone".
		public static string ASSET_BUNDLE_BUILD_TYPE = "StandAlone";

		// Replaced by the versions that the server sends.
		public static string ASSET_BUNDLE_LATEST_VERSION_PREFABS_SM18 = "1";
		public static string ASSET_BUNDLE_LATEST_VERSION_PREFABS_SM19 = "1";
		public static string ASSET_BUNDLE_LATEST_VERSION_GENERATED_SCENE_SM18 = "1";
		public static string ASSET_BUNDLE_LATEST_VERSION_GENERATED_SCENE_SM19 = "1";
		public static string ASSET_BUNDLE_LATEST_VERSION_MATCH_SCENE_SM18 = "1";
		public static string ASSET_BUNDLE_LATEST_VERSION_MATCH_SCENE_SM19 = "1";

		public static readonly string CONST_SOCCER_MANAGER = Game.GameName;

		// Fixture.competitiontype values.
		public const int COMPETITION_TYPE_CUP = 3;
		public const int COMPETITION_TYPE_CONTINENTAL = 4;
		public const int COMPETITION_TYPE_RANDOM_MATCH = 5;
		public const int COMPETITION_TYPE_PROMOTION_PLAYOFF = 7;
		public const int COMPETITION_TYPE_RELEGATION_PLAYOFF = 8;

		// Hours of the day at which fixtures kick off; Continue runs the matchday at these hours.
		public static readonly byte[] CONST_FIXTURE_HOURS = new byte[] { 12, 15, 16, 17, 20 };

		// Language code to the name shown in the language list.
		public static readonly Dictionary<string, string> AVAILABLE_LANGUAGES = new Dictionary<string, string>
		{
			{ "en_EN", "English" },
			{ "ar_EG", "العربية" },
			{ "de_DE", "Deutsch" },
			{ "es_ES", "Español" },
			{ "fr_FR", "Français" },
			{ "it_IT", "Italiano" },
			{ "ja_JP", "日本語" },
			{ "ko_KR", "한국어" },
			{ "nl_NL", "Nederlands" },
			{ "pt_PT", "Português" },
			{ "ru_RU", "Русский" },
			{ "th_TH", "ไทย" },
			{ "tr_TR", "Türkçe" },
			{ "zh_CN", "简体中文" },
			{ "zh_TW", "繁體中文" }
		};

		// Money is held in pounds; a currency id gives the rate from pounds and the symbol shown.
		public static readonly Dictionary<short, double> CONST_CURRENCY_CONVERSION = new Dictionary<short, double>
		{
			{ 1, 1.0 },
			{ 2, 1.15 },
			{ 3, 1.3 }
		};

		public static readonly Dictionary<short, string> CONST_CURRENCY_SYMBOLS = new Dictionary<short, string>
		{
			{ 1, "£" },
			{ 2, "€" },
			{ 3, "$" }
		};

		// Name pack cup id to the cup it names: a domestic cup by country code and rating slot
		// (0 = cup, 1 = shield), a continental competition by its numeric id.
		public static readonly Dictionary<byte, CupTypeData> CUP_DATA_ID_MAP = new Dictionary<byte, CupTypeData>
		{
			{ 21, new CupTypeData { id = "NTH", rating = 0, typeId = CupTypeID.DomesticCup } },
			{ 22, new CupTypeData { id = "NTH", rating = 1, typeId = CupTypeID.DomesticCup } },
			{ 23, new CupTypeData { id = "STH", rating = 0, typeId = CupTypeID.DomesticCup } },
			{ 24, new CupTypeData { id = "STH", rating = 1, typeId = CupTypeID.DomesticCup } },
			{ 101, new CupTypeData { id = "0", rating = 0, typeId = CupTypeID.ContinentalCup } }
		};

		// Points needed to leave each manager level; the level reached is the index + 1.
		public static readonly int[] CONST_MANAGER_LEVEL_POINTS = new int[] { 100, 150, 200, 300, 400, 500, 650, 800, 1000, 1250 };

		// Rewards for reaching each level, indexed by level (0 is the starting level).
		public static readonly ManagerLevelReward[] CONST_MANAGER_LEVEL_REWARDS = new ManagerLevelReward[]
		{
			new ManagerLevelReward { Credits = 0, ClubPoints = 0 },
			new ManagerLevelReward { Credits = 25, ClubPoints = 1 },
			new ManagerLevelReward { Credits = 25, ClubPoints = 1 },
			new ManagerLevelReward { Credits = 50, ClubPoints = 2 },
			new ManagerLevelReward { Credits = 50, ClubPoints = 2 },
			new ManagerLevelReward { Credits = 75, ClubPoints = 3 },
			new ManagerLevelReward { Credits = 75, ClubPoints = 3 },
			new ManagerLevelReward { Credits = 100, ClubPoints = 4 },
			new ManagerLevelReward { Credits = 100, ClubPoints = 4 },
			new ManagerLevelReward { Credits = 150, ClubPoints = 5 },
			new ManagerLevelReward { Credits = 200, ClubPoints = 10 }
		};

		// A new award each time: AddManagerPoints doubles the award it is given for VIP users.
		public static ManagerPointAward CONST_MANAGER_REWARD_WIN_MATCH
		{
			get { return new ManagerPointAward { ManagerPoints = 25, ReasonTextKey = "manager-points-win-match" }; }
		}

		// Indexed by FacilityTrees.TYPE. Each facility is a FacilityUnlockable on an object of
		// its own, as the nodes of the facility screens carry them, under a holder kept across
		// scene loads; made again if the holder is gone.
		public static FacilityTree[] CONST_FACILITY_TECH_TREES
		{
			get
			{
				if (facilityTechTrees == null || facilityTechTreeHolder == null)
				{
					BuildFacilityTechTrees();
				}
				return facilityTechTrees;
			}
		}

		static FacilityTree[] facilityTechTrees;
		static GameObject facilityTechTreeHolder;

		// The facilities: tree, id, branch, tier, levels, cost in club points, beneficiary and
		// boost per level. Ids are the ones the game's rules ask Facilities for: training 67 to
		// 72 (fitness, opposition analysis, recovery), medical 64 (shorter injuries), stadium 56,
		// 63, 65 and 66 (match-day income, crowds, running costs, parking), commercial 58 to 62
		// (sponsors, merchandise, TV, innovation).
		static readonly object[][] FACILITY_DEFINITIONS = new object[][]
		{
			new object[] { FacilityTrees.TYPE.Training, 67, "fitness", 1, 3, 5, "home-fitness", 0.05f },
			new object[] { FacilityTrees.TYPE.Training, 68, "fitness", 2, 3, 10, "home-fitness", 0.05f },
			new object[] { FacilityTrees.TYPE.Training, 69, "fitness", 3, 3, 15, "home-fitness", 0.05f },
			new object[] { FacilityTrees.TYPE.Training, 72, "fitness", 4, 3, 20, "away-fitness", 0.05f },
			new object[] { FacilityTrees.TYPE.Training, 70, "analysis", 1, 3, 10, "opposition", 0.03f },
			new object[] { FacilityTrees.TYPE.Training, 71, "analysis", 2, 3, 15, "opposition-keeper", 0.03f },
			new object[] { FacilityTrees.TYPE.Medical, 64, "medical", 1, 3, 10, "injury-recovery", 0.1f },
			new object[] { FacilityTrees.TYPE.Stadium, 56, "matchday", 1, 3, 5, "matchday-income", 0.05f },
			new object[] { FacilityTrees.TYPE.Stadium, 63, "matchday", 2, 3, 10, "attendance", 0.05f },
			new object[] { FacilityTrees.TYPE.Stadium, 66, "matchday", 3, 3, 15, "parking", 0.05f },
			new object[] { FacilityTrees.TYPE.Stadium, 65, "grounds", 1, 3, 10, "running-costs", 0.05f },
			new object[] { FacilityTrees.TYPE.Commercial, 59, "retail", 1, 3, 5, "merchandise", 0.05f },
			new object[] { FacilityTrees.TYPE.Commercial, 62, "retail", 2, 3, 10, "administration", 0.05f },
			new object[] { FacilityTrees.TYPE.Commercial, 58, "media", 1, 3, 10, "league-sponsor", 0.05f },
			new object[] { FacilityTrees.TYPE.Commercial, 60, "media", 2, 3, 15, "tv-money", 0.05f }
		};

		static void BuildFacilityTechTrees()
		{
			facilityTechTreeHolder = new GameObject("FacilityTechTrees");
			facilityTechTreeHolder.SetActive(false);
			UnityEngine.Object.DontDestroyOnLoad(facilityTechTreeHolder);

			facilityTechTrees = new FacilityTree[Enum.GetValues(typeof(FacilityTrees.TYPE)).Length];
			for (int i = 0; i < facilityTechTrees.Length; i++)
			{
				facilityTechTrees[i] = new FacilityTree();
			}

			foreach (object[] definition in FACILITY_DEFINITIONS)
			{
				int id = (int)definition[1];
				GameObject node = new GameObject("Facility" + id);
				node.transform.SetParent(facilityTechTreeHolder.transform, false);

				FacilityUnlockable unlockable = node.AddComponent<FacilityUnlockable>();
				unlockable.ID = id;
				unlockable.Name = "facility-" + id;
				unlockable.Description = "facility-" + id + "-desc";
				unlockable.Branch = (string)definition[2];
				unlockable.Tier = (int)definition[3];
				unlockable.NumLevels = (int)definition[4];
				unlockable.Cost = (int)definition[5];
				unlockable.imagePath = "Facilities/facility" + id;
				unlockable.Benefits = new List<FacilityBenefit>
				{
					new FacilityBenefit
					{
						TemplateText = "facility-benefit",
						Beneficiary = "facility-beneficiary-" + definition[6],
						BoostPerLevel = (float)definition[7]
					}
				};
				facilityTechTrees[(int)(FacilityTrees.TYPE)definition[0]].Unlockables.Add(unlockable);
			}
		}

		// Outfield position bitmasks: defence, midfield, attack (centre).
		public static readonly int[] outfieldPos = new int[] { 4, 256, 16384 };

		public enum MatchOutcome
		{
			Won,
			Drawn,
			Lost
		}

		// Facility ids passed to Facilities.GetFacilityBoost.
		public enum Facilities
		{
			MerchandisingAndClubStore = 59,
			InnovationCenter = 62,
			TrainingGroundStaffWagesDecrease = 65,
			CarParking = 66
		}

		public enum OverlayElement
		{
			TOP_BAR,
			SIDE_BAR,
			BOTTOM_BAR,
			MODAL_CONTROLLER
		}

		// Indexes of UI.screens.
		public enum Screens
		{
			MATCH_REPORT = 35
		}

		public enum Screen
		{
			SHOP = 8
		}

		public enum SearchEnquiry
		{
			FreeAgent,
			ThreeMonths,
			SixMonths,
			TwelveMonths,
			EighteenMonths,
			TwentyFourMonths
		}

		/// <summary>
		/// Every single-position bit, in the order of the position search buttons: goalkeeper,
		/// then defence, defensive midfield, midfield, attacking midfield and attack, each left,
		/// centre, right.
		/// </summary>
		public static int[] GetAllPlayerPositions()
		{
			int[] positions = new int[16];
			for (int i = 0; i < positions.Length; i++)
			{
				positions[i] = 1 << i;
			}
			return positions;
		}
	}
}
