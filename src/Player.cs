using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace cyberio
{
	/// <summary>
	/// Look-ups and rules over the player tables (Game.g_PlayerData, the player-to-club map
	/// Game.g_playerclub and the club squads) and each player's changing state
	/// (PlayerStatusInfo: fitness, morale, first team, contract). The state of the managed club's
	/// players is kept in ManagedClub.PlayerStatus; that of all other players here.
	/// Player status 0 is a database player, 1 a retired one, 2 one generated in the game.
	/// </summary>
	public static class Player
	{
		/// <summary>
		/// Position bits, as in FormationData.posarray.
		/// </summary>
		public enum Positions
		{
			GK = 1
		}

		public const int DEFENDER_MASK = 14;
		public const int MIDFIELDER_MASK = 8176;
		public const int FORWARD_MASK = 57344;

		public const byte DEFAULT_MORALE = 7;
		public const byte MAX_MORALE = 10;
		// The squad code keeps 20 fit players in the first team (Game.SquadHealthCheck).
		public const int FIRST_TEAM_SIZE = 20;
		public const int RETIREMENT_AGE = 34;

		// Message types sent by the player rules (the Messages catalogue must know them).
		public const short MESSAGE_CONTRACT_EXPIRY_WARNING = 1013;

		private static Dictionary<int, PlayerStatusInfo> statuses = new Dictionary<int, PlayerStatusInfo>();

		#region names and look-ups

		/// <summary>
		/// "Forename Surname", or with abbreviated "F. Surname". A generated player with no name
		/// fields gets his name from Generator.GetPlayerName (the same inputs always give the
		/// same name); an unknown id gives the "string-Unknown" text.
		/// </summary>
		public static string GetName(int playerID, bool abbreviated = false)
		{
			string forename;
			string surname;
			if (!GetNameParts(playerID, out forename, out surname))
			{
				return Translation.GetText("string-Unknown");
			}
			if (abbreviated && forename.Length > 0)
			{
				return forename.Substring(0, 1) + ". " + surname;
			}
			return (forename + " " + surname).Trim();
		}

		/// <summary>
		/// The surname alone (the forename when there is none), for name boxes on the pitch.
		/// </summary>
		public static string GetShortName(int playerID)
		{
			string forename;
			string surname;
			if (!GetNameParts(playerID, out forename, out surname))
			{
				return Translation.GetText("string-Unknown");
			}
			return surname.Length > 0 ? surname : forename;
		}

		internal static bool GetNameParts(int playerID, out string forename, out string surname)
		{
			forename = string.Empty;
			surname = string.Empty;
			if (playerID <= 0 || !Game.instance.g_PlayerData.ContainsKey(playerID))
			{
				return false;
			}
			PlayerData data = Game.instance.g_PlayerData[playerID];
			forename = data.Forename ?? string.Empty;
			surname = data.Surname ?? string.Empty;
			if (forename.Length == 0 && surname.Length == 0 && data.Status != 0)
			{
				if (Game.instance.g_player_respawnprofile.firstRespawnPlayerId <= 0)
				{
					Game.instance.g_player_respawnprofile.FillRespawnProfile();
				}
				string[] parts = Generator.GetPlayerName(playerID, data.DateOfBirth, (int)data.CountryDataID).Split(',');
				forename = parts[0];
				surname = parts.Length > 1 ? parts[1] : string.Empty;
			}
			return forename.Length > 0 || surname.Length > 0;
		}

		/// <summary>
		/// The club the player is registered with, 0 for a free agent.
		/// </summary>
		public static short GetClubID(int playerID)
		{
			short clubID;
			if (Game.instance.g_playerclub.TryGetValue(playerID, out clubID))
			{
				return clubID;
			}
			return 0;
		}

		/// <summary>
		/// The club the player was registered with on the given date: his club now, undone by the
		/// moves in the transfer history made after that date.
		/// </summary>
		public static short GetClubID(int playerID, DateTime date)
		{
			short clubID = GetClubID(playerID);
			if (date == DateTime.MinValue || date >= Game.instance.CurrentDate)
			{
				return clubID;
			}
			List<Transfer> history = Game.instance.g_transferhistory;
			for (int i = history.Count - 1; i >= 0; i--)
			{
				Transfer transfer = history[i];
				if (transfer.Date > date && transfer.PlayersIn.Contains(playerID) && transfer.ClubIDNew == clubID)
				{
					clubID = transfer.ClubIDOld;
				}
			}
			return clubID;
		}

		/// <summary>
		/// The association of the player's club, 0 for a free agent.
		/// </summary>
		public static int GetAssociationID(int playerID)
		{
			short clubID = GetClubID(playerID);
			if (clubID == 0 || !Club.Exists(clubID))
			{
				return 0;
			}
			return (int)Club.GetAssociationID(clubID);
		}

		/// <summary>
		/// The bitmask of every position the player can play or, with preferred, the one he
		/// prefers. 0 for an unknown id.
		/// </summary>
		public static int GetPosition(int playerID, bool preferred = false)
		{
			if (playerID <= 0 || !PlayerData.PlayerExists(playerID))
			{
				return 0;
			}
			if (preferred)
			{
				int preferredPosition = PlayerData.GetPreferredPosition(playerID);
				if (preferredPosition != 0)
				{
					return preferredPosition;
				}
			}
			return PlayerData.GetPosition(playerID);
		}

		/// <summary>
		/// The colour of the player's line: keepers yellow, defenders blue, midfielders green,
		/// forwards red.
		/// </summary>
		public static Color GetPositionColour(int playerID)
		{
			int position = GetPosition(playerID);
			if ((position & (int)Positions.GK) != 0)
			{
				return new Color(0.98f, 0.75f, 0.15f);
			}
			if ((position & DEFENDER_MASK) != 0)
			{
				return new Color(0.2f, 0.55f, 0.95f);
			}
			if ((position & MIDFIELDER_MASK) != 0)
			{
				return new Color(0.2f, 0.8f, 0.35f);
			}
			if ((position & FORWARD_MASK) != 0)
			{
				return new Color(0.92f, 0.25f, 0.25f);
			}
			return Color.white;
		}

		/// <summary>
		/// Whole years of age on the game's current date.
		/// </summary>
		public static int GetAge(int playerID)
		{
			return GetAgeOn(playerID, Game.instance.CurrentDate);
		}

		private static int GetAgeOn(int playerID, DateTime date)
		{
			if (!Game.instance.g_PlayerData.ContainsKey(playerID))
			{
				return 0;
			}
			DateTime dob = Game.instance.g_PlayerData[playerID].DateOfBirth;
			if (dob == DateTime.MinValue || date < dob)
			{
				return 0;
			}
			int age = date.Year - dob.Year;
			if (date < dob.AddYears(age))
			{
				age--;
			}
			return age;
		}

		#endregion

		#region ratings and potential

		/// <summary>
		/// The current rating (1 to 99): the cached rating when set, else the database rating.
		/// </summary>
		public static byte GetRating(int playerID)
		{
			if (playerID <= 0 || !Game.instance.g_PlayerData.ContainsKey(playerID))
			{
				return 0;
			}
			PlayerData data = Game.instance.g_PlayerData[playerID];
			int rating = (int)data.CacheRating > 0 ? (int)data.CacheRating : (int)data.Rating;
			return (byte)Math.Max(0, Math.Min(99, rating));
		}

		public static byte GetRatingQuick(int playerID, DateTime date)
		{
			return GetRating(playerID);
		}

		public static int GetMatchDayRating(int playerID)
		{
			return GetRating(playerID);
		}

		/// <summary>
		/// The potential generated for this career, else the database potential.
		/// </summary>
		public static byte GetPotential(int playerID)
		{
			if (!Game.instance.g_PlayerData.ContainsKey(playerID))
			{
				return 0;
			}
			PlayerData data = Game.instance.g_PlayerData[playerID];
			if ((int)data.GeneratedPotential > 0)
			{
				return (byte)data.GeneratedPotential;
			}
			return (byte)PlayerData.GetPotential(playerID);
		}

		/// <summary>
		/// Each player's potential for the new career: the database potential moved by -3 to +3,
		/// never below his rating and never above 99.
		/// </summary>
		public static void GenerateAllPlayersPotential()
		{
			foreach (KeyValuePair<int, PlayerData> kvp in Game.instance.g_PlayerData)
			{
				if (kvp.Value == null || !PlayerData.PlayerExists(kvp.Key))
				{
					continue;
				}
				int potential = PlayerData.GetPotential(kvp.Key) + (int)Game.instance.Random.GetRand(7) - 3;
				potential = Math.Max(potential, (int)kvp.Value.Rating);
				kvp.Value.GeneratedPotential = (byte)Math.Max(1, Math.Min(99, potential));
			}
		}

		/// <summary>
		/// Refreshes every player's cached rating from his rating.
		/// </summary>
		public static void RefreshPlayerCachedRatings()
		{
			foreach (KeyValuePair<int, PlayerData> kvp in Game.instance.g_PlayerData)
			{
				if (kvp.Value == null)
				{
					continue;
				}
				kvp.Value.CacheRating = (byte)Math.Max(0, Math.Min(99, (int)kvp.Value.Rating));
			}
		}

		#endregion

		#region value and wages

		/// <summary>
		/// The market value on the given date (DateTime.MinValue: today). It grows by 17.5% per
		/// rating point (rating 60 is worth 500,000, 70 about 2.5M, 80 about 12.5M); age scales it
		/// (21 and under x1.3 plus 3% per point of potential above the rating, 28-30 x0.8, 31-32
		/// x0.55, 33 and over x0.3). Unless raw, it is rounded to 10,000 (1,000 below 100,000).
		/// </summary>
		public static double GetValue(int playerID, bool raw, DateTime date)
		{
			if (playerID <= 0 || !PlayerData.PlayerExists(playerID))
			{
				return 0;
			}
			if (date == DateTime.MinValue)
			{
				date = Game.instance.CurrentDate;
			}
			int rating = GetRating(playerID);
			int age = GetAgeOn(playerID, date);
			double value = 500000.0 * Math.Pow(1.175, rating - 60);

			if (age <= 21)
			{
				value *= 1.3;
			}
			if (age <= 23)
			{
				int growth = GetPotential(playerID) - rating;
				if (growth > 0)
				{
					value *= 1.0 + growth * 0.03;
				}
			}
			else if (age >= 33)
			{
				value *= 0.3;
			}
			else if (age >= 31)
			{
				value *= 0.55;
			}
			else if (age >= 28)
			{
				value *= 0.8;
			}

			if (raw)
			{
				return value;
			}
			double step = value < 100000 ? 1000 : 10000;
			return Math.Max(step, Math.Round(value / step) * step);
		}

		public static double GetValueForShop(int playerID, DateTime date)
		{
			return GetValue(playerID, true, date);
		}

		/// <summary>
		/// The price in credits of a player of this value: one credit per 100,000, at least 50,
		/// rounded to 5.
		/// </summary>
		public static double GetCreditPlayerValue(double value)
		{
			double credits = Math.Round(value / 100000.0 / 5.0) * 5.0;
			return Math.Max(50, credits);
		}

		/// <summary>
		/// The spotlight offer price: a quarter off the credit price, as the shop shows it.
		/// </summary>
		public static double GetNewCreditPlayerValueSpotlight(double value)
		{
			return (int)GetCreditPlayerValue(value) / 4 * 3;
		}

		/// <summary>
		/// The weekly wage the player would ask for: 0.2% of his value, at least 500, rounded to
		/// 100.
		/// </summary>
		public static int CalcWages(int playerID, short clubID, DateTime date)
		{
			double wage = GetValue(playerID, true, date) * 0.002;
			return (int)Math.Max(500, Math.Round(wage / 100.0) * 100);
		}

		/// <summary>
		/// The weekly wage of the player's contract (his asking wage when he has none).
		/// </summary>
		public static int GetWages(int playerID, short clubID, DateTime date)
		{
			PlayerStatusInfo status = GetStatus(playerID);
			if (status.wage > 0)
			{
				return status.wage;
			}
			return CalcWages(playerID, clubID, date);
		}

		#endregion

		#region contracts

		/// <summary>
		/// Contracts end on 30 June. Players aged 23 or under sign for 3 to 5 seasons, 24 to 29
		/// for 2 to 4, 30 to 32 for 1 to 2, older for 1.
		/// </summary>
		public static void GeneratePlayerContracts()
		{
			foreach (int playerID in Game.instance.g_playerclub.Keys.ToList())
			{
				if (GetClubID(playerID) == 0 || !PlayerData.PlayerExists(playerID))
				{
					continue;
				}
				GiveContract(playerID, GetClubID(playerID));
			}
		}

		internal static void GiveContract(int playerID, short clubID)
		{
			int age = GetAge(playerID);
			int seasons;
			if (age <= 23)
			{
				seasons = 3 + (int)Game.instance.Random.GetRand(3);
			}
			else if (age <= 29)
			{
				seasons = 2 + (int)Game.instance.Random.GetRand(3);
			}
			else if (age <= 32)
			{
				seasons = 1 + (int)Game.instance.Random.GetRand(2);
			}
			else
			{
				seasons = 1;
			}
			PlayerStatusInfo status = GetStatus(playerID);
			status.contractExpiry = GetContractEnd(Game.instance.CurrentDate, seasons);
			status.wage = CalcWages(playerID, clubID, Game.instance.CurrentDate);
		}

		/// <summary>
		/// The 30 June that ends the given number of seasons from the date.
		/// </summary>
		private static DateTime GetContractEnd(DateTime date, int seasons)
		{
			DateTime firstEnd = new DateTime(date.Year, 6, 30);
			if (date.Date > firstEnd)
			{
				firstEnd = firstEnd.AddYears(1);
			}
			return firstEnd.AddYears(seasons - 1);
		}

		/// <summary>
		/// Days left on the player's contract (0 for a free agent). A player of a club with no
		/// contract yet is given one first.
		/// </summary>
		public static int GetDaysRemainingOnContract(int playerID)
		{
			short clubID = GetClubID(playerID);
			if (clubID == 0)
			{
				return 0;
			}
			PlayerStatusInfo status = GetStatus(playerID);
			if (status.contractExpiry == DateTime.MinValue)
			{
				GiveContract(playerID, clubID);
			}
			return Math.Max(0, (int)(status.contractExpiry - Game.instance.CurrentDate).TotalDays);
		}

		/// <summary>
		/// The next 1 January (today if it is one): the day the managed club hears of contracts
		/// ending on the coming 30 June.
		/// </summary>
		public static DateTime GetNextContractExpiryWarningDate()
		{
			DateTime today = Game.instance.CurrentDate.Date;
			DateTime warning = new DateTime(today.Year, 1, 1);
			if (warning < today)
			{
				warning = warning.AddYears(1);
			}
			return warning;
		}

		/// <summary>
		/// Sends the managed club a message listing its players whose contracts end by the coming
		/// 30 June. True when there were any.
		/// </summary>
		public static bool CreatePlayerContractWarnings()
		{
			short clubID = Game.GetCurrentUserClubID();
			if (clubID == 0)
			{
				return false;
			}
			DateTime end = GetContractEnd(Game.instance.CurrentDate, 1);
			ListInt expiring = new ListInt();
			int count = 0;
			foreach (int playerID in Club.GetPlayers(clubID))
			{
				GetDaysRemainingOnContract(playerID);
				if (GetStatus(playerID).contractExpiry <= end)
				{
					expiring.Add(playerID);
					count++;
				}
			}
			if (count == 0)
			{
				return false;
			}
			Messages.Add(MESSAGE_CONTRACT_EXPIRY_WARNING, new object[] { expiring });
			return true;
		}

		/// <summary>
		/// Players of other clubs whose contract has run out: those aged 34 or more, or rated
		/// more than 8 below their club's average, are released; the others sign for 1 to 3
		/// more seasons.
		/// </summary>
		public static void ProcessUnmanagedClubsPlayerContracts()
		{
			short managedClubID = Game.GetCurrentUserClubID();
			DateTime today = Game.instance.CurrentDate;
			foreach (int playerID in Game.instance.g_playerclub.Keys.ToList())
			{
				short clubID = GetClubID(playerID);
				if (clubID == 0 || clubID == managedClubID || !PlayerData.PlayerExists(playerID))
				{
					continue;
				}
				PlayerStatusInfo status = GetStatus(playerID);
				if (status.contractExpiry == DateTime.MinValue || status.contractExpiry > today)
				{
					continue;
				}
				if (GetAge(playerID) >= RETIREMENT_AGE || GetRating(playerID) + 8 < Club.GetAverageRating(clubID))
				{
					ReleasePlayer(playerID, clubID);
				}
				else
				{
					status.contractExpiry = GetContractEnd(today, 1 + (int)Game.instance.Random.GetRand(3));
					status.wage = CalcWages(playerID, clubID, today);
				}
			}
		}

		/// <summary>
		/// Clubs other than the managed one with fewer than 22 players sign the best free agent
		/// they can (rated no more than 5 above their average, aged under 34), one a day.
		/// </summary>
		public static void ProcessFreeAgents()
		{
			short managedClubID = Game.GetCurrentUserClubID();
			List<int> freeAgents = new List<int>();
			foreach (KeyValuePair<int, PlayerData> kvp in Game.instance.g_PlayerData)
			{
				if (kvp.Value == null || (int)kvp.Value.Status == 1 || !PlayerData.PlayerExists(kvp.Key))
				{
					continue;
				}
				if (GetClubID(kvp.Key) == 0 && GetAge(kvp.Key) < RETIREMENT_AGE)
				{
					freeAgents.Add(kvp.Key);
				}
			}
			if (freeAgents.Count == 0)
			{
				return;
			}
			freeAgents = freeAgents.OrderByDescending(pid => (int)GetRating(pid)).ToList();

			foreach (short clubID in Game.instance.g_ClubData.Keys.ToList())
			{
				if (clubID == managedClubID || !Game.instance.ChosenCountries.Contains((int)Club.GetAssociationID(clubID)))
				{
					continue;
				}
				if (Club.GetPlayers(clubID).Count >= 22)
				{
					continue;
				}
				int ceiling = Club.GetAverageRating(clubID) + 5;
				int signing = freeAgents.FirstOrDefault(pid => GetRating(pid) <= ceiling);
				if (signing == 0)
				{
					continue;
				}
				freeAgents.Remove(signing);
				MovePlayer(signing, 0, clubID, 0);
				GiveContract(signing, clubID);
				if (freeAgents.Count == 0)
				{
					return;
				}
			}
		}

		#endregion

		#region status: fitness, morale, first team

		/// <summary>
		/// The player's changing state. For an id of 0 or less a blank, unstored state.
		/// </summary>
		public static PlayerStatusInfo GetStatus(int playerID)
		{
			if (playerID <= 0 || Game.instance == null)
			{
				return new PlayerStatusInfo();
			}
			PlayerStatusInfo status;
			ManagedClub managedClub = Game.GetCurrentUserClub(Game.instance.g_currUser);
			if (managedClub != null && managedClub.PlayerStatus != null && managedClub.ClubID != 0 && GetClubID(playerID) == managedClub.ClubID)
			{
				if (!managedClub.PlayerStatus.TryGetValue(playerID, out status))
				{
					// A player joining the managed club brings his state along.
					if (statuses.TryGetValue(playerID, out status))
					{
						statuses.Remove(playerID);
					}
					else
					{
						status = new PlayerStatusInfo();
					}
					managedClub.PlayerStatus[playerID] = status;
				}
				return status;
			}
			if (!statuses.TryGetValue(playerID, out status))
			{
				status = new PlayerStatusInfo();
				statuses[playerID] = status;
			}
			return status;
		}

		/// <summary>
		/// The state of every player outside the managed club (the managed club keeps its own
		/// players' in ManagedClub.PlayerStatus), as a save holds it.
		/// </summary>
		public static Dictionary<int, PlayerStatusInfo> GetAllStatuses()
		{
			return statuses;
		}

		/// <summary>
		/// The players' state as a loaded career left it.
		/// </summary>
		public static void SetAllStatuses(Dictionary<int, PlayerStatusInfo> savedStatuses)
		{
			statuses = savedStatuses ?? new Dictionary<int, PlayerStatusInfo>();
		}

		/// <summary>
		/// Sets up every player's state for a new career: full fitness, neutral morale, and the
		/// FIRST_TEAM_SIZE best-rated players of each club in its first team.
		/// </summary>
		public static void InitPlayerProfiles()
		{
			statuses.Clear();
			foreach (short clubID in Game.instance.g_ClubData.Keys.ToList())
			{
				List<int> squad = Club.GetPlayers(clubID).OrderByDescending(pid => (int)GetRating(pid)).ToList();
				for (int i = 0; i < squad.Count; i++)
				{
					PlayerStatusInfo status = new PlayerStatusInfo();
					status.firstTeam = i < FIRST_TEAM_SIZE;
					statuses[squad[i]] = status;
				}
			}
		}

		public static byte GetFitness(int playerID, DateTime date)
		{
			return GetStatus(playerID).fitness;
		}

		public static byte GetMorale(int playerID, DateTime date)
		{
			byte morale = GetStatus(playerID).morale;
			return (byte)Math.Max(1, Math.Min((int)MAX_MORALE, (int)morale));
		}

		/// <summary>
		/// Morale 1-2 very low, 3-4 low, 5-6 okay, 7-8 good, 9-10 very good (translated).
		/// </summary>
		public static string GetMoraleName(byte morale)
		{
			string key;
			if (morale <= 2)
			{
				key = "morale-very-low";
			}
			else if (morale <= 4)
			{
				key = "morale-low";
			}
			else if (morale <= 6)
			{
				key = "morale-okay";
			}
			else if (morale <= 8)
			{
				key = "morale-good";
			}
			else
			{
				key = "morale-very-good";
			}
			return Translation.GetText(key);
		}

		/// <summary>
		/// Moves the player's morale by change, kept within 1 to 10. fromMatch marks a change
		/// made by a match result; the same bounds apply.
		/// </summary>
		public static void ChangeMorale(int playerID, int change, bool fromMatch)
		{
			if (playerID <= 0)
			{
				return;
			}
			PlayerStatusInfo status = GetStatus(playerID);
			status.morale = (byte)Math.Max(1, Math.Min((int)MAX_MORALE, status.morale + change));
		}

		/// <summary>
		/// The managed squad's morale moves one step back towards the neutral 7.
		/// </summary>
		public static void RefreshPlayerHappiness()
		{
			short clubID = Game.GetCurrentUserClubID();
			if (clubID == 0)
			{
				return;
			}
			foreach (int playerID in Club.GetPlayers(clubID))
			{
				PlayerStatusInfo status = GetStatus(playerID);
				if (status.morale < DEFAULT_MORALE)
				{
					status.morale++;
				}
				else if (status.morale > DEFAULT_MORALE)
				{
					status.morale--;
				}
			}
		}

		/// <summary>
		/// The daily player round: every player who is not injured recovers 5 fitness, up to 100.
		/// True when the managed club must be told of something (nothing yet).
		/// </summary>
		public static bool Process()
		{
			DateTime today = Game.instance.CurrentDate;
			short managedClubID = Game.GetCurrentUserClubID();
			List<int> playerIDs = statuses.Keys.ToList();
			if (managedClubID != 0)
			{
				playerIDs.AddRange(Club.GetPlayers(managedClubID));
			}
			foreach (int playerID in playerIDs)
			{
				PlayerStatusInfo status = GetStatus(playerID);
				if (status.fitness < 100 && !IsInjured(playerID, today))
				{
					status.fitness = (byte)Math.Min(100, status.fitness + 5);
				}
			}
			return false;
		}

		public static bool GetFirstTeam(int playerID)
		{
			return GetStatus(playerID).firstTeam;
		}

		/// <summary>
		/// Puts the player in his club's first team. anyClub is set when the club is not the
		/// managed one (the match clubs' top-up); the rule is the same.
		/// </summary>
		public static void SetFirstTeam(int playerID, bool anyClub)
		{
			GetStatus(playerID).firstTeam = true;
		}

		public static void SetReserveTeam(int playerID, bool anyClub)
		{
			GetStatus(playerID).firstTeam = false;
		}

		/// <summary>
		/// Moves a first-team player to the reserves to make room; false when he was not in the
		/// first team.
		/// </summary>
		public static bool MoveToReserveTeamNewPlayer(int playerID, bool anyClub)
		{
			PlayerStatusInfo status = GetStatus(playerID);
			if (!status.firstTeam)
			{
				return false;
			}
			status.firstTeam = false;
			return true;
		}

		public static void MoveToFirstTeamNewPlayer(int playerID)
		{
			GetStatus(playerID).firstTeam = true;
		}

		#endregion

		#region injuries and bans

		public static bool IsInjured(int playerID, DateTime date)
		{
			if (playerID <= 0 || Game.instance.g_injuredPlayers == null)
			{
				return false;
			}
			return Game.instance.g_injuredPlayers.GetInjuryEnd(playerID, date) > date;
		}

		/// <summary>
		/// The day the player's current injury ends (today when he is fit).
		/// </summary>
		public static DateTime getInjuryReturnDate(int playerID)
		{
			DateTime today = Game.instance.CurrentDate;
			if (Game.instance.g_injuredPlayers == null)
			{
				return today;
			}
			DateTime end = Game.instance.g_injuredPlayers.GetInjuryEnd(playerID, today);
			return end > today ? end : today;
		}

		/// <summary>
		/// Credits to heal the player at once: 25 per started week of injury left, at least 25.
		/// </summary>
		public static double getHealCost(int playerID)
		{
			double days = (getInjuryReturnDate(playerID) - Game.instance.CurrentDate).TotalDays;
			return Math.Max(25, Math.Ceiling(days / 7.0) * 25);
		}

		/// <summary>
		/// Whether the player serves a ban in this competition: continental competitions
		/// (type 4) keep their own bans, random matches (type 5) have none, every other
		/// competition uses the association's bans.
		/// </summary>
		public static bool IsSuspended(int playerID, int associationID, int competitionType, int competitionID)
		{
			if (playerID <= 0 || competitionType == 5)
			{
				return false;
			}
			if (competitionType == 4)
			{
				if (!Game.instance.g_continentalCompetitions.ContainsKey(competitionID))
				{
					return false;
				}
				ContinentalComp competition = Game.instance.g_continentalCompetitions[competitionID];
				return competition.matchban.ContainsKey(playerID) && competition.matchban[playerID] > 0;
			}
			if (!Game.instance.g_association.ContainsKey(associationID))
			{
				return false;
			}
			Association association = Game.instance.g_association[associationID];
			return association.MatchBan.ContainsKey(playerID) && association.MatchBan[playerID] > 0;
		}

		#endregion

		#region stats

		/// <summary>
		/// The player's stats for his club this season (one entry, the current season last).
		/// </summary>
		public static List<PlayerStats> GetStats(int playerID)
		{
			List<PlayerStats> stats = new List<PlayerStats>();
			PlayerStats current = null;
			short clubID = GetClubID(playerID);
			if (clubID != 0)
			{
				DateTime start = Association.GetSeasonStartDate(Club.GetAssociationID(clubID), Game.instance.g_season.SeasonID);
				Dictionary<int, PlayerStats> seasonStats = Club.GetCurrentSeasonStats(clubID, start, Game.instance.CurrentDate.AddDays(1));
				if (seasonStats != null && seasonStats.ContainsKey(playerID))
				{
					current = seasonStats[playerID];
				}
			}
			stats.Add(current ?? new PlayerStats());
			return stats;
		}

		/// <summary>
		/// The performance ratings of the player's last five games, oldest first; 0 where he has
		/// played fewer.
		/// </summary>
		public static List<byte> GetPlayerForm(int playerID)
		{
			const int numGames = 5;
			List<byte> played = GetStats(playerID)[0].form ?? new List<byte>();
			List<byte> form = new List<byte>();
			for (int i = played.Count - numGames; i < played.Count; i++)
			{
				form.Add(i >= 0 ? played[i] : (byte)0);
			}
			return form;
		}

		/// <summary>
		/// The player's situation for a squad row (injured, banned, on loan, transfer or loan
		/// listed), separated by commas; also written to the row's "PlayerContent/PlayerInfo"
		/// text when it has one.
		/// </summary>
		public static string GetPlayerInfoString(int playerID, short clubID, GameObject row)
		{
			List<string> parts = new List<string>();
			DateTime today = Game.instance.CurrentDate;
			if (IsInjured(playerID, today))
			{
				parts.Add(Translation.GetText("playerinfo-injured"));
			}
			if (IsSuspended(playerID, GetAssociationID(playerID), 2, 0))
			{
				parts.Add(Translation.GetText("playerinfo-suspended"));
			}
			if (PlayerData.GetOnLoan(playerID))
			{
				parts.Add(Translation.GetText("playerinfo-onloan"));
			}
			if (Transfers.IsPlayerOnTransferList(playerID, true))
			{
				parts.Add(Translation.GetText("transfer-listed"));
			}
			if (Transfers.isPlayerOnLoanList(playerID))
			{
				parts.Add(Translation.GetText("loan-listed"));
			}
			string info = string.Join(", ", parts.ToArray());
			if (row != null)
			{
				Transform infoText = row.transform.Find("PlayerContent/PlayerInfo");
				if (infoText != null && infoText.GetComponent<UnityEngine.UI.Text>() != null)
				{
					infoText.GetComponent<UnityEngine.UI.Text>().text = info;
				}
			}
			return info;
		}

		#endregion

		#region moves, retirement, respawn

		/// <summary>
		/// Signs the player for the managed club at once from the club holding him (his own club
		/// is used whatever fromClubID says). paidWithCredits: he is bought with credits at the
		/// shop's spotlight price (a quarter off his credit price); without enough credits nothing
		/// moves and an InvalidOperationException is thrown.
		/// </summary>
		public static void SignPlayer(int playerID, short fromClubID, bool paidWithCredits)
		{
			short managedClubID = Game.GetCurrentUserClubID();
			short currentClubID = GetClubID(playerID);
			if (managedClubID == 0 || currentClubID == managedClubID || !PlayerData.PlayerExists(playerID))
			{
				return;
			}
			if (paidWithCredits)
			{
				int price = (int)GetNewCreditPlayerValueSpotlight(GetValueForShop(playerID, Game.instance.CurrentDate));
				if (Game.instance.SMCredits < price)
				{
					throw new InvalidOperationException("Not enough credits to sign player " + playerID);
				}
				Game.instance.RemoveSMCredits(price);
			}
			MovePlayer(playerID, currentClubID, managedClubID, paidWithCredits ? 0 : GetValue(playerID, false, Game.instance.CurrentDate));
			GiveContract(playerID, managedClubID);
			GetStatus(playerID).firstTeam = true;
		}

		/// <summary>
		/// Moves a player between clubs (0: no club) and records the move in the transfer
		/// history. Any listing, loan listing or open bid for him is dropped.
		/// </summary>
		internal static void MovePlayer(int playerID, short fromClubID, short toClubID, double fee)
		{
			PlayerStatusInfo status = GetStatus(playerID);
			if (fromClubID != 0)
			{
				ClubPlayer.RemovePlayer(fromClubID, playerID);
			}
			Transfers.RemoveFromTransferList(playerID);
			Transfers.removePlayerFromLoanList(playerID);
			Transfers.removeUnprocessedTransferBids(playerID, 0);

			if (toClubID != 0)
			{
				if (!Game.instance.g_ClubPlayer.ContainsKey(toClubID))
				{
					Game.instance.g_ClubPlayer.Add(toClubID, new ClubPlayer());
				}
				ClubPlayer.AddPlayer(toClubID, playerID, Game.instance.CurrentDate);
				Game.instance.g_playerclub[playerID] = toClubID;
				Game.instance.g_playerclub_int[playerID] = toClubID;
			}
			else
			{
				Game.instance.g_playerclub.Remove(playerID);
				Game.instance.g_playerclub_int.Remove(playerID);
			}
			Transfers.addTransferToHistory(playerID, fromClubID, toClubID, fee, Game.instance.CurrentDate);

			// The state follows the player: into or out of the managed club's records.
			ManagedClub managedClub = Game.GetCurrentUserClub(Game.instance.g_currUser);
			if (managedClub != null && managedClub.PlayerStatus != null)
			{
				managedClub.PlayerStatus.Remove(playerID);
				if (toClubID == managedClub.ClubID)
				{
					managedClub.PlayerStatus[playerID] = status;
				}
				else
				{
					statuses[playerID] = status;
				}
			}
			else
			{
				statuses[playerID] = status;
			}
		}

		private static void ReleasePlayer(int playerID, short clubID)
		{
			MovePlayer(playerID, clubID, 0, 0);
			PlayerStatusInfo status = GetStatus(playerID);
			status.contractExpiry = DateTime.MinValue;
			status.wage = 0;
		}

		/// <summary>
		/// Retires the association's players aged 34 or more (association 2 also stands for the
		/// free agents): at 34 one in four, at 35 two in five, at 36 three in five, from 37 all.
		/// Retired players get status 1, leave their club, and are added to retired.
		/// </summary>
		public static void RetireAssoc(int associationID, List<int> retired)
		{
			List<int> candidates = new List<int>();
			foreach (short clubID in Game.instance.g_ClubData.Keys.ToList())
			{
				if ((int)Club.GetAssociationID(clubID) == associationID)
				{
					candidates.AddRange(Club.GetPlayers(clubID));
				}
			}
			if (associationID == 2)
			{
				foreach (KeyValuePair<int, PlayerData> kvp in Game.instance.g_PlayerData)
				{
					if (kvp.Value != null && (int)kvp.Value.Status != 1 && GetClubID(kvp.Key) == 0)
					{
						candidates.Add(kvp.Key);
					}
				}
			}

			foreach (int playerID in candidates.Distinct().ToList())
			{
				if (retired.Contains(playerID) || !Game.instance.g_PlayerData.ContainsKey(playerID) || (int)Game.instance.g_PlayerData[playerID].Status == 1)
				{
					continue;
				}
				int age = GetAge(playerID);
				int chance;
				if (age >= 37)
				{
					chance = 100;
				}
				else if (age == 36)
				{
					chance = 60;
				}
				else if (age == 35)
				{
					chance = 40;
				}
				else if (age == RETIREMENT_AGE)
				{
					chance = 25;
				}
				else
				{
					continue;
				}
				if ((int)Game.instance.Random.GetRand(100) >= chance)
				{
					continue;
				}
				short clubID = GetClubID(playerID);
				if (clubID != 0)
				{
					ReleasePlayer(playerID, clubID);
				}
				Game.instance.g_PlayerData[playerID].Status = 1;
				statuses.Remove(playerID);
				retired.Add(playerID);
			}
		}

		/// <summary>
		/// Replaces each retired player by a new one of his country, position and looks, aged 17
		/// to 20, who starts as a free agent (Generator.RespawnPlayer). Each replacement is kept
		/// in Game.g_RespawnHistory.
		/// </summary>
		public static void Respawn(List<int> retired)
		{
			DateTime today = Game.instance.CurrentDate;
			foreach (int playerID in retired)
			{
				if (!Game.instance.g_PlayerData.ContainsKey(playerID) || Game.instance.g_PlayerData[playerID].IsRespawned)
				{
					continue;
				}
				int nationality = (int)PlayerData.GetCountryDataID(playerID);
				int age = 17 + (int)Game.instance.Random.GetRand(4);
				int newPlayerID = Generator.RespawnPlayer(playerID, today, age, nationality, -1);
				if (newPlayerID > 0)
				{
					Game.instance.g_RespawnHistory.Add(new Respawn(playerID, newPlayerID, today));
				}
			}
		}

		#endregion
	}
}
