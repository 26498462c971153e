using System.Collections.Generic;

namespace cyberio
{
	/// <summary>
	/// Month-by-month weather bands (January first) for the match weather. A band indexes the
	/// chance tables of MatchTimeOfDay: 0 is deep winter (most snow), 5 high summer (dry).
	/// </summary>
	public static class WeatherStaticData
	{
		public class CountryWeather
		{
			public int[] pattern;

			public CountryWeather(int[] pattern)
			{
				this.pattern = pattern;
			}
		}

		public static readonly int[] DEFAULT_COLD_N = { 0, 0, 1, 2, 3, 4, 4, 4, 3, 2, 1, 0 };
		public static readonly int[] DEFAULT_MEDIUM_N = { 1, 1, 2, 3, 3, 4, 4, 4, 3, 3, 2, 1 };
		public static readonly int[] DEFAULT_HOT_N = { 3, 3, 4, 4, 5, 5, 5, 5, 5, 4, 4, 3 };
		// The southern seasons are the northern ones six months on.
		public static readonly int[] DEFAULT_COLD_S = { 4, 4, 3, 2, 1, 0, 0, 0, 1, 2, 3, 4 };
		public static readonly int[] DEFAULT_MEDIUM_S = { 4, 4, 3, 3, 2, 1, 1, 1, 2, 3, 3, 4 };
		public static readonly int[] DEFAULT_HOT_S = { 5, 5, 5, 4, 4, 3, 3, 3, 4, 4, 5, 5 };

		/// <summary>
		/// Countries whose weather the latitude bands don't describe, by country code.
		/// </summary>
		public static readonly Dictionary<string, CountryWeather> WEATHER_PER_COUNTRY = new Dictionary<string, CountryWeather>
		{
			{ "NTH", new CountryWeather(DEFAULT_COLD_N) },
			{ "STH", new CountryWeather(DEFAULT_MEDIUM_N) }
		};
	}
}
