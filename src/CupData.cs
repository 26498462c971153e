using System.Collections.Generic;

namespace cyberio
{
	/// <summary>
	/// One domestic cup slot of a country: its name, logo and the stadiums it may use.
	/// </summary>
	public class CupData
	{
		public string Name = string.Empty;
		public string LogoFilename = string.Empty;
		public List<int> stadiumID = new List<int>();

		/// <summary>
		/// Name pack cup record: field 1 the name, field 2 the logo file.
		/// </summary>
		public void LoadNamePack(string[] data)
		{
			if (data.Length > 1)
			{
				Name = data[1];
			}
			if (data.Length > 2)
			{
				LogoFilename = data[2];
			}
		}
	}
}
