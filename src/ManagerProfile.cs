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
		// The rating a manager without a club stands on.
		const int UNEMPLOYED_RATING = 50;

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

		/// <summary>
		/// The manager's standing on the clubs' rating scale: the average rating of the club he
		/// manages, raised or lowered by the board's confidence in him (a point for every five
		/// above or below the starting confidence). Clubs rated up to it may want him.
		/// </summary>
		public int CalculateCurrentClubManagerRep()
		{
			short clubID = Game.GetCurrentUserClubID();
			int rating = clubID != 0 ? Club.GetAverageRating(clubID) : UNEMPLOYED_RATING;
			return rating + (Game.instance.g_boardConfidencePercentage - StartingConfidence) / 5;
		}

		/// <summary>
		/// Mid-season: the results and board confidence, then the fans' confidence, which follows
		/// the results and the last five league games.
		/// </summary>
		public void UpdateAllConfidence()
		{
			UpdateResultsAndBoardConfidence();

			short clubID = Game.GetCurrentUserClubID();
			League league = Helpers.GetLeagueFromSeason(Club.GetLeagueDataId(clubID));
			int slot = league != null ? Array.IndexOf(league.ClubID, clubID, 0, league.NumClubs) : -1;
			string form = slot >= 0 ? league.Form[slot] : string.Empty;
			int formConfidence = StartingConfidence;
			if (!string.IsNullOrEmpty(form))
			{
				int points = form.Count(r => r == 'W') * 3 + form.Count(r => r == 'D');
				formConfidence = points * 100 / (form.Length * 3);
			}
			fansConfidence = Clamp((resultsConfidence + formConfidence) / 2);
		}

		/// <summary>
		/// Results confidence measures the league position against the place the board expects
		/// (Game.CalculateBoardExpectations): the starting confidence at that place, and for each
		/// place better or worse a share of 100 split over the league's clubs. The board's
		/// confidence moves halfway to it.
		/// </summary>
		public void UpdateResultsAndBoardConfidence()
		{
			Game game = Game.instance;
			short clubID = Game.GetCurrentUserClubID();
			int leagueDataID = Club.GetLeagueDataId(clubID);
			int position = Club.GetLeaguePosition(clubID);
			LeagueData leagueData;
			if (position == 0 || !game.g_LeagueData.TryGetValue(leagueDataID, out leagueData) || leagueData.ClubIDs.Count == 0)
			{
				return;
			}

			int numClubs = leagueData.ClubIDs.Count;
			int expected = GetExpectedPosition(game.CalculateBoardExpectations(DateTime.MinValue), leagueData);
			resultsConfidence = Clamp(StartingConfidence + (expected - position) * 100 / numClubs);
			game.g_boardConfidencePercentage = Clamp((game.g_boardConfidencePercentage + resultsConfidence) / 2);
		}

		// The lowest place that meets an expectation: 1 the title, 2 the top quarter, 3 the top
		// half, 4 staying clear of relegation, 5 promotion.
		static int GetExpectedPosition(int expectation, LeagueData leagueData)
		{
			int numClubs = leagueData.ClubIDs.Count;
			switch (expectation)
			{
				case 1:
					return 1;
				case 2:
					return Math.Max(1, numClubs / 4);
				case 3:
					return Math.Max(1, numClubs / 2);
				case 5:
					return Math.Max(1, (int)leagueData.NumPromoted + leagueData.NumPlayoffPromoted);
				default:
					return Math.Max(1, numClubs - Math.Max(1, (int)leagueData.NumRelegated));
			}
		}

		static int Clamp(int confidence)
		{
			return Math.Max(0, Math.Min(100, confidence));
		}
	}
}
