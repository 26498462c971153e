namespace cyberio
{
	/// <summary>
	/// Comparisons for List.Sort.
	/// </summary>
	public static class CustomSort
	{
		/// <summary>
		/// Player ids, highest rating first.
		/// </summary>
		public static int SortByRatingDesc(int a, int b)
		{
			return Player.GetRating(b) - Player.GetRating(a);
		}

		/// <summary>
		/// Clubs, highest value first.
		/// </summary>
		public static int ClubSortByValue(League.ClubValue a, League.ClubValue b)
		{
			return b.Value.CompareTo(a.Value);
		}
	}
}
