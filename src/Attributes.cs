using System;
using System.Collections.Generic;

namespace cyberio
{
	/// <summary>
	/// A player's attributes, for the match engine and for display.
	/// Engine slots (1 to 20): 0 aggression, 1 composure, 2 concentration, 4 pace, 5 strength,
	/// 6 aerial, 7 flair, 8 leadership, 10 marking, 11 tackling, 12 positioning, 13 creativity,
	/// 14 movement, 15 finishing, 16 dribbling, 17 long shots, 18 crossing, 19 control,
	/// 20 long passing, 21 passing, 22 corners, 23 free kicks, 24 penalties, 25 stamina,
	/// 27 work rate; for keepers 10 command of area, 11 distribution, 12 handling,
	/// 13 one on ones, 14 shot stopping, 15 positioning, 16 saving penalties. 3, 9 and 26 are
	/// unused.
	/// </summary>
	public static class Attributes
	{
		public const int NUM_ATTRIBUTES = 28;
		public const int MAX_VALUE = 20;

		public const int CONCENTRATION = 2;
		public const int PACE = 4;
		public const int STRENGTH = 5;
		public const int AERIAL = 6;
		public const int FLAIR = 7;
		public const int MARKING = 10;
		public const int TACKLING = 11;
		public const int POSITIONING = 12;
		public const int CREATIVITY = 13;
		public const int MOVEMENT = 14;
		public const int FINISHING = 15;
		public const int DRIBBLING = 16;
		public const int LONGSHOTS = 17;
		public const int CROSSING = 18;
		public const int CONTROL = 19;
		public const int LONGPASSING = 20;
		public const int PASSING = 21;
		public const int FREEKICKS = 23;
		public const int STAMINA = 25;
		public const int WORKRATE = 27;

		public const int GK_COMMAND_OF_AREA = 10;
		public const int GK_DISTRIBUTION = 11;
		public const int GK_HANDLING = 12;
		public const int GK_ONE_ON_ONES = 13;
		public const int GK_SHOT_STOPPING = 14;
		public const int GK_POSITIONING = 15;
		public const int GK_SAVING_PENALTIES = 16;

		private static readonly int[] UNUSED = new int[] { 3, 9, 26 };

		private static readonly int[] KEEPER_SLOTS = new int[] { GK_COMMAND_OF_AREA, GK_DISTRIBUTION, GK_HANDLING, GK_ONE_ON_ONES, GK_SHOT_STOPPING, GK_POSITIONING, GK_SAVING_PENALTIES };
		private static readonly int[] DEFENDING_SLOTS = new int[] { MARKING, TACKLING, POSITIONING, AERIAL, STRENGTH, CONCENTRATION };
		private static readonly int[] MIDFIELD_SLOTS = new int[] { PASSING, LONGPASSING, CREATIVITY, CONTROL, STAMINA, WORKRATE };
		private static readonly int[] ATTACKING_SLOTS = new int[] { FINISHING, MOVEMENT, DRIBBLING, LONGSHOTS, PACE, FLAIR };
		private static readonly int[] WEAK_FOR_FORWARDS = new int[] { MARKING, TACKLING, POSITIONING };
		private static readonly int[] WEAK_FOR_DEFENDERS = new int[] { FINISHING, DRIBBLING, FLAIR, LONGSHOTS };

		/// <summary>
		/// The 28 engine values of the player. Where the player's attribute data
		/// (PlayerData.GetAttributesRank) lists at least 28 numbers from 1 to 20, separated by
		/// commas, spaces or semicolons, those are taken in slot order. Otherwise the values are
		/// built from the rating (rating / 5) and the position: a keeper's keeping slots, a
		/// defender's defending slots, a midfielder's passing slots and a forward's attacking slots
		/// are 2 higher; a forward's defending and a defender's finishing slots 2 lower; each slot
		/// then moves by -1, 0 or +1 by a fixed spread of the player id. Unused slots are 0.
		/// </summary>
		public static PlayerAttributes GetAttributesForMatchEngine(int playerID)
		{
			PlayerAttributes result = new PlayerAttributes();
			int position = PlayerData.PlayerExists(playerID) ? PlayerData.GetPosition(playerID) : 0;
			result.isKeeper = (position & (int)Player.Positions.GK) != 0;

			int[] values = ParseAttributeData(playerID);
			if (values == null)
			{
				values = BuildAttributes(playerID, position, result.isKeeper);
			}
			result.attrs = values;
			result.groupedAttrs = GroupAttributes(playerID, values, result.isKeeper);
			return result;
		}

		/// <summary>
		/// The figures shown for the player (see PlayerAttributes). engineAttributes, when given,
		/// are grouped instead of the player's own (e.g. boosted values).
		/// </summary>
		public static PlayerAttributes GetAttributesForDisplay(int playerID, int[] engineAttributes = null)
		{
			PlayerAttributes result = GetAttributesForMatchEngine(playerID);
			if (engineAttributes != null && engineAttributes.Length >= NUM_ATTRIBUTES)
			{
				result.attrs = engineAttributes;
				result.groupedAttrs = GroupAttributes(playerID, engineAttributes, result.isKeeper);
			}
			return result;
		}

		private static int[] ParseAttributeData(int playerID)
		{
			if (!PlayerData.PlayerExists(playerID))
			{
				return null;
			}
			string data = PlayerData.GetAttributesRank(playerID);
			if (string.IsNullOrEmpty(data))
			{
				return null;
			}
			string[] parts = data.Split(new char[] { ',', ' ', ';' }, StringSplitOptions.RemoveEmptyEntries);
			if (parts.Length < NUM_ATTRIBUTES)
			{
				return null;
			}
			int[] values = new int[NUM_ATTRIBUTES];
			for (int i = 0; i < NUM_ATTRIBUTES; i++)
			{
				int value;
				if (!int.TryParse(parts[i], out value))
				{
					return null;
				}
				if (Array.IndexOf(UNUSED, i) >= 0)
				{
					values[i] = 0;
					continue;
				}
				if (value < 1 || value > MAX_VALUE)
				{
					return null;
				}
				values[i] = value;
			}
			return values;
		}

		private static int[] BuildAttributes(int playerID, int position, bool isKeeper)
		{
			int rating = Player.GetRating(playerID);
			int baseValue = Math.Max(1, rating / 5);
			int[] values = new int[NUM_ATTRIBUTES];
			for (int i = 0; i < NUM_ATTRIBUTES; i++)
			{
				values[i] = baseValue;
			}

			List<int> stronger = new List<int>();
			List<int> weaker = new List<int>();
			if (isKeeper)
			{
				stronger.AddRange(KEEPER_SLOTS);
			}
			else
			{
				if ((position & Player.DEFENDER_MASK) != 0)
				{
					stronger.AddRange(DEFENDING_SLOTS);
					weaker.AddRange(WEAK_FOR_DEFENDERS);
				}
				if ((position & Player.MIDFIELDER_MASK) != 0)
				{
					stronger.AddRange(MIDFIELD_SLOTS);
				}
				if ((position & Player.FORWARD_MASK) != 0)
				{
					stronger.AddRange(ATTACKING_SLOTS);
					weaker.AddRange(WEAK_FOR_FORWARDS);
				}
			}
			foreach (int slot in weaker)
			{
				if (!stronger.Contains(slot))
				{
					values[slot] -= 2;
				}
			}
			foreach (int slot in stronger)
			{
				values[slot] = baseValue + 2;
			}

			for (int i = 0; i < NUM_ATTRIBUTES; i++)
			{
				if (Array.IndexOf(UNUSED, i) >= 0)
				{
					values[i] = 0;
					continue;
				}
				int spread = (int)(((long)playerID * 31 + i * 17) % 3) - 1;
				values[i] = Math.Max(1, Math.Min(MAX_VALUE, values[i] + spread));
			}
			return values;
		}

		private static int[] GroupAttributes(int playerID, int[] values, bool isKeeper)
		{
			int[] grouped = new int[8];
			grouped[0] = Player.GetRating(playerID);
			grouped[1] = Scale(Average(values, ATTACKING_SLOTS));
			if (isKeeper)
			{
				grouped[2] = Scale(values[GK_SHOT_STOPPING]);
				grouped[3] = Scale(values[GK_DISTRIBUTION]);
				grouped[4] = Scale(values[GK_ONE_ON_ONES]);
				grouped[5] = Scale(values[AERIAL]);
				grouped[6] = -1;
				grouped[7] = -1;
			}
			else
			{
				grouped[2] = Scale(Average(values, new int[] { TACKLING, MARKING }));
				grouped[3] = Scale(Average(values, new int[] { FINISHING, LONGSHOTS }));
				grouped[4] = Scale(Average(values, new int[] { PASSING, LONGPASSING }));
				grouped[5] = Scale(Average(values, new int[] { DRIBBLING, CONTROL }));
				grouped[6] = Scale(values[STRENGTH]);
				grouped[7] = Scale(values[PACE]);
			}
			return grouped;
		}

		private static float Average(int[] values, int[] slots)
		{
			float sum = 0;
			foreach (int slot in slots)
			{
				sum += values[slot];
			}
			return sum / slots.Length;
		}

		/// <summary>
		/// An engine value (1 to 20) as a display figure: 20 gives 99, 16 gives 80.
		/// </summary>
		private static int Scale(float value)
		{
			return Math.Max(1, Math.Min(99, (int)Math.Round(value * 5)));
		}
	}
}
