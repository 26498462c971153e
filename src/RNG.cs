using System;

namespace cyberio
{
	/// <summary>
	/// Seeded pseudo-random numbers (a linear congruential generator giving 0..32767), so a seed
	/// always replays the same sequence.
	/// </summary>
	[Serializable]
	public class RNG
	{
		private const int RAND_MAX = 32767;

		public int seed = 1;

		public int GetSeed()
		{
			return seed;
		}

		public void SetSeed(int newSeed)
		{
			seed = newSeed;
		}

		/// <summary>
		/// Next number in 0..32767.
		/// </summary>
		public int GetRand()
		{
			seed = unchecked(seed * 214013 + 2531011);
			return (seed >> 16) & RAND_MAX;
		}

		/// <summary>
		/// A number in 0..max, both ends included.
		/// </summary>
		public int GetRand(int max)
		{
			if (max <= 0)
			{
				return 0;
			}
			return GetRand() % (max + 1);
		}

		/// <summary>
		/// A number in min..max, both ends included.
		/// </summary>
		public int GetRand(int min, int max)
		{
			if (max <= min)
			{
				return min;
			}
			return min + GetRand() % (max - min + 1);
		}

		/// <summary>
		/// A number in min..max.
		/// </summary>
		public double GetRand(double min, double max)
		{
			return min + (max - min) * GetRand() / RAND_MAX;
		}
	}
}
