namespace cyberio
{
	public static class FacilityTrees
	{
		/// <summary>
		/// The facility tech trees, in the order of Constants.CONST_FACILITY_TECH_TREES.
		/// </summary>
		public enum TYPE
		{
			Training,
			Medical,
			Stadium,
			Commercial
		}
	}
}
