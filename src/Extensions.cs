using System;
using System.Collections.Generic;

namespace cyberio
{
	public static class Extensions
	{
		static readonly DateTime epoch = new DateTime(1970, 1, 1, 0, 0, 0);

		/// <summary>
		/// Seconds since 1 January 1970, held to the int range (DateTime.MinValue gives
		/// int.MinValue).
		/// </summary>
		public static int GetEpochSeconds(this DateTime date)
		{
			long seconds = (long)Math.Floor((date - epoch).TotalSeconds);
			if (seconds < int.MinValue)
			{
				return int.MinValue;
			}
			if (seconds > int.MaxValue)
			{
				return int.MaxValue;
			}
			return (int)seconds;
		}

		/// <summary>
		/// Shuffles the list in place (Fisher-Yates) with the engine's random numbers.
		/// </summary>
		public static void Shuffle<T>(this List<T> list)
		{
			for (int i = list.Count - 1; i > 0; i--)
			{
				int j = UnityEngine.Random.Range(0, i + 1);
				T temp = list[i];
				list[i] = list[j];
				list[j] = temp;
			}
		}

		/// <summary>
		/// A random element of the list (the default value for an empty list).
		/// </summary>
		public static T SelectRandomElement<T>(this List<T> list)
		{
			if (list == null || list.Count == 0)
			{
				return default(T);
			}
			return list[UnityEngine.Random.Range(0, list.Count)];
		}

		/// <summary>
		/// Shuffles the list in place with the game's seeded RNG, so the same seed gives the same
		/// order.
		/// </summary>
		public static void SeededShuffle<T>(this List<T> list)
		{
			RNG random = Game.instance.Random;
			for (int i = list.Count - 1; i > 0; i--)
			{
				int j = random.GetRand(i);
				T temp = list[i];
				list[i] = list[j];
				list[j] = temp;
			}
		}
	}
}
