namespace cyberio
{
	/// <summary>
	/// A country (association) row of the data file. Fields: 0 id, 1 name, 2 three-letter code,
	/// 3 nationality, 4 continent (1 Europe, 2 South America, 3 North America, 4 Asia, 5 Africa,
	/// 6 Australia), 5 popular (1 or 0), 6 latitude and 7 longitude (degrees, of the match
	/// weather and daylight); fields 8 to 14 are not read.
	/// </summary>
	public class CountryData
	{
		public string Name;
		public string Code;
		public string Nationality;
		public int Continent;
		public bool Popular;
		public float Latitude;
		public float Longitude;

		public CountryData(string[] row)
		{
			Name = row[1];
			Code = row[2];
			Nationality = row[3];
			Continent = int.Parse(row[4]);
			Popular = row[5] == "1";
			Latitude = float.Parse(row[6], System.Globalization.CultureInfo.InvariantCulture);
			Longitude = float.Parse(row[7], System.Globalization.CultureInfo.InvariantCulture);
		}

		static CountryData Get(int countryID)
		{
			CountryData country;
			if (Game.instance.g_CountryData.TryGetValue(countryID, out country))
			{
				return country;
			}
			return null;
		}

		public static string GetName(int countryID)
		{
			CountryData country = Get(countryID);
			return country != null ? country.Name : string.Empty;
		}

		public static string GetCode(int countryID)
		{
			CountryData country = Get(countryID);
			return country != null ? country.Code : string.Empty;
		}

		public static string GetNationality(int countryID)
		{
			CountryData country = Get(countryID);
			return country != null ? country.Nationality : string.Empty;
		}

		public static float GetLatitude(int countryID)
		{
			CountryData country = Get(countryID);
			return country != null ? country.Latitude : 0f;
		}

		public static float GetLongitude(int countryID)
		{
			CountryData country = Get(countryID);
			return country != null ? country.Longitude : 0f;
		}

		public static int GetContinent(int countryID)
		{
			CountryData country = Get(countryID);
			return country != null ? country.Continent : 0;
		}

		/// <summary>
		/// Returns -1 when no country has the code.
		/// </summary>
		public static int GetCountryIDFromCode(string code)
		{
			foreach (var country in Game.instance.g_CountryData)
			{
				if (country.Value.Code == code)
				{
					return country.Key;
				}
			}
			return -1;
		}

		public static CountryData getCountryDataFromCode(string code)
		{
			return Get(GetCountryIDFromCode(code));
		}
	}
}
