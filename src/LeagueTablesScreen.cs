using System;
using UnityEngine;
using UnityEngine.UI;

namespace cyberio
{
	/// <summary>
	/// The league tables screen (UI.SCREEN.LEAGUE_TABLES).
	/// </summary>
	public class LeagueTablesScreen : MonoBehaviour
	{
		/// <summary>
		/// A league logo to load into a table row's image (Game.GetLeagueTableImages).
		/// </summary>
		public class LeagueImageRequest
		{
			public string filename;
			public string fileURL;
			public Image image;
		}

		public void drawLeagueTablesScreen(int leagueDataID)
		{
			throw new NotImplementedException();
		}
	}
}
