using System.Collections.Generic;
using UnityEngine;

namespace cyberio
{
	/// <summary>
	/// Sprites shipped with the game: country flags (Resources/Flags/{code}) and the placeholders
	/// shown for missing club and player images.
	/// </summary>
	public static class ImageController
	{
		static readonly Dictionary<string, Sprite> countryFlags = new Dictionary<string, Sprite>();
		static Sprite missingClubImage;
		static Sprite missingPlayerImage;

		public static Sprite MissingClubImage
		{
			get
			{
				if (missingClubImage == null)
				{
					missingClubImage = Resources.Load<Sprite>("Images/MissingClubImage");
				}
				return missingClubImage;
			}
		}

		public static Sprite MissingPlayerImage
		{
			get
			{
				if (missingPlayerImage == null)
				{
					missingPlayerImage = Resources.Load<Sprite>("Images/MissingPlayerImage");
				}
				return missingPlayerImage;
			}
		}

		/// <summary>
		/// Loads the flag sheet; flags not on it are loaded one by one when asked for.
		/// </summary>
		public static void LoadCountryFlags()
		{
			foreach (Sprite flag in Resources.LoadAll<Sprite>("Flags"))
			{
				if (flag != null && !string.IsNullOrEmpty(flag.name))
				{
					countryFlags[flag.name] = flag;
				}
			}
		}

		/// <summary>
		/// The flag of a country by its code (e.g. "ENG").
		/// </summary>
		public static Sprite GetCountryFlag(string countryCode)
		{
			if (string.IsNullOrEmpty(countryCode))
			{
				return null;
			}
			Sprite flag;
			if (!countryFlags.TryGetValue(countryCode, out flag) || flag == null)
			{
				flag = Resources.Load<Sprite>("Flags/" + countryCode);
				countryFlags[countryCode] = flag;
			}
			return flag;
		}

		public static void Clear()
		{
			countryFlags.Clear();
			missingClubImage = null;
			missingPlayerImage = null;
		}
	}
}
