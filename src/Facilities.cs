using System;
using System.Collections.Generic;

namespace cyberio
{
	/// <summary>
	/// The managed club's facility levels (Game.FacilityLevels, facility id to level) and the
	/// look-ups into the tech trees of Constants.CONST_FACILITY_TECH_TREES.
	/// </summary>
	public static class Facilities
	{
		public static int GetFacilityLevel(int facilityId)
		{
			int level;
			if (Game.instance.FacilityLevels.TryGetValue(facilityId, out level))
			{
				return level;
			}

			return 0;
		}

		/// <summary>
		/// The multiplier a facility gives: 1 (no effect) until it is unlocked, then 1 plus its
		/// benefits' boost for each level.
		/// </summary>
		public static float GetFacilityBoost(int facilityId)
		{
			int level = GetFacilityLevel(facilityId);
			if (level <= 0)
			{
				return 1f;
			}

			FacilityUnlockable unlockable = GetFacilityUnlockable(facilityId);
			if (unlockable == null || unlockable.Benefits == null)
			{
				return 1f;
			}

			float boost = 1f;
			foreach (FacilityBenefit benefit in unlockable.Benefits)
			{
				boost += benefit.BoostPerLevel * level;
			}

			return boost;
		}

		public static void ResetFacilities()
		{
			Game.instance.FacilityLevels.Clear();
			Game.instance.g_FacilityUpgrades.Clear();
		}

		public static FacilityUnlockable GetFacilityUnlockable(int facilityId)
		{
			foreach (FacilityTrees.TYPE type in Enum.GetValues(typeof(FacilityTrees.TYPE)))
			{
				FacilityUnlockable unlockable = GetFacilityUnlockable(facilityId, Constants.CONST_FACILITY_TECH_TREES[(int)type]);
				if (unlockable != null)
				{
					return unlockable;
				}
			}

			return null;
		}

		public static FacilityUnlockable GetFacilityUnlockable(int facilityId, FacilityTree tree)
		{
			if (tree == null || tree.Unlockables == null)
			{
				return null;
			}

			foreach (FacilityUnlockable unlockable in tree.Unlockables)
			{
				if (unlockable != null && unlockable.ID == facilityId)
				{
					return unlockable;
				}
			}

			return null;
		}

		/// <summary>
		/// The tree (a FacilityTrees.TYPE value) holding the facility, or -1.
		/// </summary>
		public static int GetFacilityTree(int facilityId)
		{
			foreach (FacilityTrees.TYPE type in Enum.GetValues(typeof(FacilityTrees.TYPE)))
			{
				if (GetFacilityUnlockable(facilityId, Constants.CONST_FACILITY_TECH_TREES[(int)type]) != null)
				{
					return (int)type;
				}
			}

			return -1;
		}

		public static string GetFacilityBranch(int facilityId)
		{
			FacilityUnlockable unlockable = GetFacilityUnlockable(facilityId);

			return unlockable != null ? unlockable.Branch : string.Empty;
		}

		public static int GetFacilityNumLevels(int facilityId)
		{
			FacilityUnlockable unlockable = GetFacilityUnlockable(facilityId);

			return unlockable != null ? unlockable.NumLevels : 0;
		}

		/// <summary>
		/// The highest tier of a branch whose facilities are all unlocked, counting up from tier
		/// 1; 0 while tier 1 is not complete. The next tier up is the one that can be unlocked.
		/// </summary>
		public static int GetHighestFullyUnlockedFacilityTier(int treeId, string branch)
		{
			if (treeId < 0)
			{
				return 0;
			}

			FacilityTree tree = Constants.CONST_FACILITY_TECH_TREES[treeId];
			if (tree == null || tree.Unlockables == null)
			{
				return 0;
			}

			SortedDictionary<int, bool> tierComplete = new SortedDictionary<int, bool>();
			foreach (FacilityUnlockable unlockable in tree.Unlockables)
			{
				if (unlockable == null || unlockable.Branch != branch)
				{
					continue;
				}

				bool unlocked = GetFacilityLevel(unlockable.ID) > 0;
				bool complete;
				if (tierComplete.TryGetValue(unlockable.Tier, out complete))
				{
					tierComplete[unlockable.Tier] = complete && unlocked;
				}
				else
				{
					tierComplete[unlockable.Tier] = unlocked;
				}
			}

			int highest = 0;
			foreach (KeyValuePair<int, bool> tier in tierComplete)
			{
				if (tier.Key != highest + 1 || !tier.Value)
				{
					break;
				}
				highest = tier.Key;
			}

			return highest;
		}

		/// <summary>
		/// Why the facility cannot be upgraded now, as a translation key, or null when it can: its
		/// tier waits for the tiers below it in its branch, it is at its top level, or the club has
		/// too few club points for its cost.
		/// </summary>
		public static string GetUpgradeRefusal(int facilityId)
		{
			FacilityUnlockable unlockable = GetFacilityUnlockable(facilityId);
			if (unlockable == null || unlockable.Tier > GetHighestFullyUnlockedFacilityTier(GetFacilityTree(facilityId), unlockable.Branch) + 1)
			{
				return "locked";
			}
			if (GetFacilityLevel(facilityId) >= unlockable.NumLevels)
			{
				return "facility-max-level";
			}
			if (Game.instance.ClubPoints < unlockable.Cost)
			{
				return "not-enough-club-points";
			}

			return null;
		}

		/// <summary>
		/// Spends the facility's cost in club points and raises its level by one, when it can be
		/// upgraded (GetUpgradeRefusal).
		/// </summary>
		public static bool UpgradeFacility(int facilityId)
		{
			if (GetUpgradeRefusal(facilityId) != null)
			{
				return false;
			}

			Game.instance.SpendClubPoints(GetFacilityUnlockable(facilityId).Cost);
			Game.instance.FacilityLevels[facilityId] = GetFacilityLevel(facilityId) + 1;

			return true;
		}

		/// <summary>
		/// One line per benefit, from its template with {Beneficiary} and {Increase} filled in.
		/// The increase is that of the current level (at least level 1), or of the next level when
		/// nextLevel is set.
		/// </summary>
		public static string GetFacilityBenefitsString(FacilityUnlockable upgrade, int currentLevel, bool nextLevel)
		{
			string text = string.Empty;
			if (upgrade == null || upgrade.Benefits == null)
			{
				return text;
			}

			int level = nextLevel ? currentLevel + 1 : Math.Max(currentLevel, 1);
			if (upgrade.NumLevels > 0 && level > upgrade.NumLevels)
			{
				level = upgrade.NumLevels;
			}

			foreach (FacilityBenefit benefit in upgrade.Benefits)
			{
				int percent = (int)Math.Round(benefit.BoostPerLevel * level * 100);
				text += Translation.TemplateReplace(Translation.GetText(benefit.TemplateText), new Dictionary<string, string>()
				{
					{"Beneficiary", Translation.GetText(benefit.Beneficiary) },
					{"Increase", "+" + percent + "%"}
				});
				text += Environment.NewLine;
			}

			return text;
		}
	}
}
