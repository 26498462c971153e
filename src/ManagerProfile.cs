using System;
using System.Collections.Generic;
using System.Linq;

namespace cyberio
{
	/// <summary>
	/// The user's manager: name, current club, career history and the confidence ratings.
	/// </summary>
	public class ManagerProfile
	{
		const int StartingConfidence = 60;

		public short clubID;
		public string managerName;
		public Dictionary<short, CareerEntry> CareerHistory = new Dictionary<short, CareerEntry>();

		public int resultsConfidence = StartingConfidence;
		public int fansConfidence = StartingConfidence;

		public ManagerProfile(short clubID, string managerName)
		{
			this.clubID = clubID;
			this.managerName = managerName;
		}

		/// <summary>
		/// The career spells of a manager, oldest first. Only the user's manager (id 0) keeps a
		/// history; any other id gives null.
		/// </summary>
		public static List<CareerEntry> GetCareerHistory(int managerID)
		{
			if (managerID != 0 || Game.instance == null || Game.instance.ManagedProfile == null)
			{
				return null;
			}

			return Game.instance.ManagedProfile.CareerHistory.Values.OrderBy(entry => entry.StartDate).ToList();
		}

		/// <summary>
		/// A new job starts with the fans, the results and the board at their starting confidence.
		/// </summary>
		public void ResetConfidenceAndExpectations()
		{
			resultsConfidence = StartingConfidence;
			fansConfidence = StartingConfidence;
			Game.instance.g_boardConfidencePercentage = StartingConfidence;
		}

		public int CalculateCurrentClubManagerRep()
		{
			throw new NotImplementedException();
		}

		public void UpdateAllConfidence()
		{
			throw new NotImplementedException();
		}

		public void UpdateResultsAndBoardConfidence()
		{
			throw new NotImplementedException();
		}
	}
}
