using System.Collections.Generic;
using UnityEngine;

namespace cyberio
{
	/// <summary>
	/// A facility that club points unlock and upgrade. Name and Description are translation
	/// keys; tiers count from 1 within a branch of a tree.
	/// </summary>
	public class FacilityUnlockable : MonoBehaviour
	{
		public int ID;
		public string Name;
		public string Description;
		public int Cost;
		public int Tier;
		public string Branch;
		public int NumLevels;
		public string imagePath;
		public List<FacilityBenefit> Benefits = new List<FacilityBenefit>();
	}
}
