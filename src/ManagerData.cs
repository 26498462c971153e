namespace cyberio
{
	/// <summary>
	/// A manager row of the data file. Fields: 0 id, 1 forename, 2 surname, 3 club id (0 for
	/// none), 4 date of birth in epoch seconds, 5 nationality (country id), 6 reputation, 7 active
	/// (only "1" rows are loaded), 8 preferred formation, 9 contract end year; 0 to 3 and 6 are
	/// read.
	/// Id 0 is the player's own manager, which the game adds itself.
	/// </summary>
	public class ManagerData
	{
		public string Forename;
		public string Surname;
		public short ClubID;
		public short Reputation;

		public ManagerData(string[] row)
		{
			Forename = row[1];
			Surname = row[2];
			ClubID = short.Parse(row[3]);
			Reputation = short.Parse(row[6]);
		}

		public static string GetName(int managerID)
		{
			ManagerData manager;
			if (Game.instance.g_ManagerData.TryGetValue(managerID, out manager))
			{
				return (manager.Forename + " " + manager.Surname).Trim();
			}
			return string.Empty;
		}

		/// <summary>
		/// Returns 0 for an unknown manager or one without a club.
		/// </summary>
		public static short GetClubID(int managerID)
		{
			ManagerData manager;
			if (Game.instance.g_ManagerData.TryGetValue(managerID, out manager))
			{
				return manager.ClubID;
			}
			return 0;
		}
	}
}
