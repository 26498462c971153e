namespace cyberio
{
	/// <summary>
	/// A stadium row of the data file. Fields: 0 id, 1 name, 2 capacity, 3 city, 4 association
	/// id, 5 year built, 6 pitch surface, 7 external id (the name pack's key); only 0, 1, 2 and 7
	/// are read.
	/// </summary>
	public class StadiumData
	{
		public string Name;
		public int Capacity;

		public StadiumData(string[] row)
		{
			Name = row[1];
			Capacity = int.Parse(row[2]);
		}

		/// <summary>
		/// Name pack stadium record: field 1 the name.
		/// </summary>
		public void LoadNamePack(string[] data)
		{
			if (data.Length > 1)
			{
				Name = data[1];
			}
		}

		public static string GetName(int stadiumID)
		{
			StadiumData stadium;
			if (Game.instance.g_StadiumData.TryGetValue(stadiumID, out stadium))
			{
				return stadium.Name;
			}
			return string.Empty;
		}

		public static int GetSize(int stadiumID)
		{
			StadiumData stadium;
			if (Game.instance.g_StadiumData.TryGetValue(stadiumID, out stadium))
			{
				return stadium.Capacity;
			}
			return 0;
		}
	}
}
