using System;
using System.Collections.Generic;

namespace cyberio
{
	/// <summary>
	/// A football association (a country) at run time: its current season (id and the start date
	/// its calendar was built from) and its match bans.
	/// Season ids are the start year ("2019"). A season's span opens on the first day of the top
	/// division's start month; its league calendar starts on the first Saturday from the 2nd of
	/// that month, so a game that starts the day before never sees the new-season roll-over of
	/// the 1st.
	/// </summary>
	[Serializable]
	public class Association
	{
		public const int FIRST_SEASON_YEAR = 2019;
		const byte DEFAULT_START_MONTH = 8;

		[Serializable]
		public class SeasonDetails
		{
			public string SeasonID;
			public DateTime StartDate;
		}

		public int AssocID;
		public string CurrentSeason = string.Empty;
		public DateTime CurrentSeasonStart = DateTime.MinValue;
		public Dictionary<int, byte> MatchBan = new Dictionary<int, byte>();

		public Association()
		{
		}

		public Association(int associd)
		{
			AssocID = associd;
		}

		/// <summary>
		/// The association's division 1 league; null if it has none.
		/// </summary>
		public static LeagueData GetTopDivision(int associd)
		{
			foreach (LeagueData leagueData in Game.instance.g_LeagueData.Values)
			{
				if (leagueData.AssociationID == associd && leagueData.Division == 1)
				{
					return leagueData;
				}
			}
			return null;
		}

		/// <summary>
		/// The g_LeagueData keys of the association's leagues, top division first.
		/// </summary>
		public static List<int> GetLeagueDataIDs(int associd)
		{
			List<int> ids = new List<int>();
			foreach (KeyValuePair<int, LeagueData> entry in Game.instance.g_LeagueData)
			{
				if (entry.Value.AssociationID == associd)
				{
					ids.Add(entry.Key);
				}
			}
			ids.Sort((a, b) => Game.instance.g_LeagueData[a].Division.CompareTo(Game.instance.g_LeagueData[b].Division));
			return ids;
		}

		/// <summary>
		/// Every club in the association's leagues.
		/// </summary>
		public static List<short> GetClubList(int associd)
		{
			List<short> clubs = new List<short>();
			foreach (int leagueDataID in GetLeagueDataIDs(associd))
			{
				foreach (short clubID in Game.instance.g_LeagueData[leagueDataID].ClubIDs)
				{
					if (!clubs.Contains(clubID))
					{
						clubs.Add(clubID);
					}
				}
			}
			return clubs;
		}

		static int GetStartMonth(int associd)
		{
			LeagueData topDivision = GetTopDivision(associd);
			if (topDivision == null || topDivision.SeasonOneStart < 1 || topDivision.SeasonOneStart > 12)
			{
				return DEFAULT_START_MONTH;
			}
			return topDivision.SeasonOneStart;
		}

		static int GetSeasonYear(string seasonid)
		{
			int year;
			if (string.IsNullOrEmpty(seasonid) || seasonid.Length < 4 || !int.TryParse(seasonid.Substring(seasonid.Length - 4), out year))
			{
				return FIRST_SEASON_YEAR;
			}
			return year;
		}

		/// <summary>
		/// Ids of every season whose span has opened by the date, oldest first; the last is the
		/// season running at that date.
		/// </summary>
		public static List<string> GetAllSeasonIDsForDate(int associd, DateTime date)
		{
			List<string> seasonIDs = new List<string>();
			int month = GetStartMonth(associd);
			for (int year = FIRST_SEASON_YEAR; year <= date.Year; year++)
			{
				if (new DateTime(year, month, 1) <= date)
				{
					seasonIDs.Add(year.ToString());
				}
			}
			return seasonIDs;
		}

		/// <summary>
		/// The first Saturday from the 2nd of the top division's start month in the season's year.
		/// </summary>
		public static DateTime GetSeasonStartDate(int associd, string seasonid)
		{
			DateTime start = new DateTime(GetSeasonYear(seasonid), GetStartMonth(associd), 2);
			while (start.DayOfWeek != DayOfWeek.Saturday)
			{
				start = start.AddDays(1);
			}
			return start;
		}

		public static SeasonDetails GetFirstSeasonDetails(int associd)
		{
			SeasonDetails details = new SeasonDetails();
			details.SeasonID = FIRST_SEASON_YEAR.ToString();
			details.StartDate = GetSeasonStartDate(associd, details.SeasonID);
			return details;
		}

		/// <summary>
		/// The season the association is playing: the one set by Season.Init, or else the one
		/// running at the current date.
		/// </summary>
		public static string GetCurrentSeasonID(int associd)
		{
			Association association;
			if (Game.instance.g_association.TryGetValue(associd, out association) && !string.IsNullOrEmpty(association.CurrentSeason))
			{
				return association.CurrentSeason;
			}
			List<string> seasonIDs = GetAllSeasonIDsForDate(associd, Game.instance.CurrentDate);
			if (seasonIDs.Count > 0)
			{
				return seasonIDs[seasonIDs.Count - 1];
			}
			return FIRST_SEASON_YEAR.ToString();
		}
	}
}
