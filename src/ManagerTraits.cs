using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace cyberio {
    /// <summary>
    /// Static trait state shared by the whole game; the constructor adds nothing.
    /// </summary>
    class ManagerTraits {
        private static List<int> activeManagerTraits = new List<int>();
        private static List<int> availableTraits = new List<int>();
        private static List<int> activeTraits = new List<int>();

		/// <summary>
		/// Number of traits to offer to the user. Should aways exceed
		/// the number of traits available to unlock per save.
		/// </summary>
		private const int numAvailableTraits = 15;

		public ManagerTraits()
        {
		}

		/// <summary>
		/// Fills the available trait list with random, distinct manager traits.
		/// </summary>
		public static void fillLevelManagerTraits () {

			var allTraits = ManagerTraitData.AllManagerTraits;
			var numTraits = allTraits.Count;
			// Track the indexes we've chosen using a HashSet, because a HashSet
			// automatically prevents duplicate entries.
			HashSet<int> indexHash = new HashSet<int>();

			availableTraits.Clear();
			var myRandomNumber = new System.Random();
			for (int i = 0; i < numAvailableTraits; i++)
			{
				// Get a random index that we haven't used yet.
				int index = myRandomNumber.Next(0, numTraits);
				// Draws again on repeats; this needs at least 15 traits to finish.
				while (indexHash.Contains(index))
				{
					index = myRandomNumber.Next(0, numTraits);
				}
				// Track the index value, and add it to the traits list.
				indexHash.Add(index);
				availableTraits.Add(index);
			}
		}

		public static bool isTraitActive(int id) {
			return activeTraits.Contains (id);
		}

		public static void activateTrait (int id) {
			activeTraits.Add(id);
		}

		public static List<int> getAvailableTraits() {
			return availableTraits;
		}
    }
}
