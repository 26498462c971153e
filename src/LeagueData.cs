using System;
using System.Collections.Generic;

namespace cyberio
{
	/// <summary>
	/// A league row of the data file. Fields: 0 id, 1 name, 2 association id, 3 division (1 is
	/// the top), 4 number of clubs, 5 rounds (times each pair of clubs meets), 6 promoted,
	/// 7 relegated, 8 clubs in the promotion play-off, 9 clubs in the relegation play-off,
	/// 10 season start month, 11 season end month, 12 week of the year the mid-season break
	/// starts, 13 break length in weeks (0 for none), 14 rating, 15 logo file. The next row of
	/// the section lists the league's club ids and the one after it their stadium ids.
	/// </summary>
	public class LeagueData
	{
		public short LeagueID;
		public string Name;
		public short AssociationID;
		public byte Division;
		public byte NumTeams;
		public byte NumRounds;
		public byte NumPromoted;
		public byte NumRelegated;
		public byte NumPlayoffPromoted;
		public byte NumPlayoffRelegated;
		public byte SeasonOneStart;
		public byte SeasonOneEnd;
		public byte SeasonOneBreak;
		public byte SeasonOneBreakLength;
		public int Rating;
		public string PhotoFilename;
		public List<short> ClubIDs;
		// Season start year to champion club id.
		public Dictionary<short, short> Honours = new Dictionary<short, short>();
		// Day of the week (as DayOfWeek) to the kick-off time of league games on that day.
		public List<KeyValuePair<int, DateTime>> GameTimes = new List<KeyValuePair<int, DateTime>>();

		public LeagueData(string[] row, short[] clubIDs, short[] venueIDs)
		{
			LeagueID = short.Parse(row[0]);
			Name = row[1];
			AssociationID = short.Parse(row[2]);
			Division = byte.Parse(row[3]);
			NumTeams = byte.Parse(row[4]);
			NumRounds = byte.Parse(row[5]);
			NumPromoted = byte.Parse(row[6]);
			NumRelegated = byte.Parse(row[7]);
			NumPlayoffPromoted = byte.Parse(row[8]);
			NumPlayoffRelegated = byte.Parse(row[9]);
			SeasonOneStart = byte.Parse(row[10]);
			SeasonOneEnd = byte.Parse(row[11]);
			SeasonOneBreak = byte.Parse(row[12]);
			SeasonOneBreakLength = byte.Parse(row[13]);
			Rating = int.Parse(row[14]);
			PhotoFilename = row[15];
			// The venue list repeats the clubs' own stadiums, which Club holds, so it is not kept.
			ClubIDs = new List<short>(clubIDs);
		}

		/// <summary>
		/// Name pack league record: field 1 the name, field 2 the logo file.
		/// </summary>
		public void LoadNamePack(string[] data)
		{
			Name = data[1];
			if (data.Length > 2)
			{
				PhotoFilename = data[2];
			}
		}

		public static string GetName(int leagueID)
		{
			LeagueData league;
			if (Game.instance.g_LeagueData.TryGetValue(leagueID, out league))
			{
				return league.Name;
			}
			return string.Empty;
		}

		public static int GetRating(int leagueID)
		{
			LeagueData league;
			if (Game.instance.g_LeagueData.TryGetValue(leagueID, out league))
			{
				return league.Rating;
			}
			return 0;
		}
	}
}
