/*
 * Saves a career to a numbered slot and loads it back, through CareerData. CareerData.FromGame
 * gathers the game's career state, and CareerData.ToGame puts it back. Most fields are stored as
 * the game's own objects. Inbox and scheduled messages are the exception: they are turned into
 * text parameters through EncodeValue and DecodeValue, because their parameter arrays hold objects
 * of mixed types. SaveData briefly empties each managed club's inbox while Easy Save writes,
 * because CareerData holds the same club objects the game uses. LoadData rejects a slot that
 * cannot be read or holds no managed clubs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

namespace cyberio
{
	/// <summary>
	/// Saving the career to a save slot and loading it back. A slot's career is one Easy Save
	/// entry ("career_slot{n}") in the data folder: the game's career state, as CareerData holds
	/// it. The static data the game loads at start-up (countries, clubs, stadiums, cups, the name
	/// pack's names) is not saved; of it only what a career changes is: the leagues' clubs and
	/// honours and the managers' clubs.
	/// </summary>
	public static class Save
	{
		// The slot of the career being played; -1 before one is chosen.
		public static int currentSlot = -1;

		/// <summary>
		/// The slot number is added to this prefix to make the Easy Save key, so slot 2 is stored
		/// as "career_slot2".
		/// </summary>
		const string SAVE_IDENTIFIER = "career_slot";

		/// <summary>
		/// Writes the career to the slot and notes the time in the slot's pref (see
		/// SaveLoadScreen). A failure is logged and sets Game.saveError; with showSaving (a save
		/// the player asked for, or a new career) the player is told of it.
		/// </summary>
		public static void SaveData(int slot, bool showSaving)
		{
			// A negative slot, or a game with no managed clubs, leaves the slot untouched and
			// reports nothing.
			if (slot < 0 || Game.instance == null || Game.instance.ManagedClub == null)
			{
				return;
			}

			// The inbox goes into the save as SavedMessages, so the clubs' own lists are left out.
			ManagedClub[] clubs = Game.instance.ManagedClub;
			// Holds each club's real inbox while its list is emptied; entries stay null until that
			// club's list has been taken.
			List<Message>[] inboxes = new List<Message>[clubs.Length];
			try
			{
				// FromGame must run before the inboxes are emptied, because it builds Messages
				// from each club's current list. Done the other way round, the save would hold
				// empty inboxes.
				CareerData data = CareerData.FromGame(Game.instance);
				for (int i = 0; i < clubs.Length; i++)
				{
					inboxes[i] = clubs[i].messages;
					// data.ManagedClub is the game's own array, so emptying a club's list here
					// also keeps the unencoded messages out of what Easy Save writes.
					clubs[i].messages = new List<Message>();
				}
				ES2.Save<CareerData>(data, SAVE_IDENTIFIER + slot);
				// The slot's pref stores the save time as whole seconds since 1 January 1970 UTC.
				// Its key joins "Slot_", the string stored under Constants.PREFS_SERVER_CID and
				// the slot number.
				PlayerPrefs.SetInt("Slot_" + PlayerPrefs.GetString(Constants.PREFS_SERVER_CID) + "_" + slot, (int)DateTime.UtcNow.Subtract(new DateTime(1970, 1, 1)).TotalSeconds);
				// A successful save clears any earlier failure flag.
				Game.saveError = false;
				Game.LogConsole("Save::SaveData() - career saved to slot " + slot);
			}
			catch (Exception e)
			{
				Game.saveError = true;
				// Records whether the failure was a lack of memory, so other code can tell that
				// case apart from other failures.
				Game.isOutOfMemoryError = e is OutOfMemoryException;
				Debug.LogError("Save::SaveData() - slot " + slot + " not saved: " + e);
				if (showSaving)
				{
					Helpers.ShowToast(Translation.GetText("save-failed"));
				}
			}
			finally
			{
				// Runs whether or not the save succeeded, so the clubs always get their inboxes
				// back. The null check covers a failure inside FromGame, before any list was
				// taken; without it such a club's inbox would be set to null.
				for (int i = 0; i < clubs.Length; i++)
				{
					if (inboxes[i] != null)
					{
						clubs[i].messages = inboxes[i];
					}
				}
			}
		}

		/// <summary>
		/// Reads the slot's career into the game, which then plays on from it (as the slot's
		/// career: later saves go there). False when the slot holds none that can be read.
		/// </summary>
		public static bool LoadData(int slot)
		{
			CareerData data;
			try
			{
				// Any exception from Easy Save, such as the key not being present, is logged and
				// counted as a slot that cannot be loaded.
				data = ES2.Load<CareerData>(SAVE_IDENTIFIER + slot);
			}
			catch (Exception e)
			{
				Debug.LogError("Save::LoadData() - slot " + slot + " not loaded: " + e);
				return false;
			}
			// A career with no managed club cannot be played, so such data is rejected before the
			// game state is touched.
			if (data == null || data.ManagedClub == null || data.ManagedClub.Length == 0)
			{
				return false;
			}

			// The game is only overwritten once the data has passed the checks above. currentSlot
			// is set after that, so later saves go to this slot.
			data.ToGame(Game.instance);
			currentSlot = slot;
			Game.LogConsole("Save::LoadData() - career loaded from slot " + slot + ", date " + Game.instance.CurrentDate);
			return true;
		}

		/// <summary>
		/// The career state of a game, in a form the save can hold. Inbox messages and scheduled
		/// messages carry their parameters as text (see EncodeValue).
		/// </summary>
		[Serializable]
		public class CareerData
		{
			public int Seed;
			/// <summary>
			/// The game's random-number seed, saved so that a loaded career continues the same
			/// sequence that was saved.
			/// </summary>
			public int RandomSeed;
			public int g_currUser;
			public DateTime CurrentDate;
			public DateTime StartDate;
			public bool timeLocked;
			public DateTime WageExceedingIncomeDetectionDate;

			public int g_matchday_flowpos;
			public int g_matchday_saveseed;
			public Fixture g_matchday_nextfix;
			public DateTime g_fixtureTime;
			public bool SkipMatch;
			public DateTime g_nextScheduledMessageDate;
			public List<SavedScheduledMessage> g_scheduledMessages = new List<SavedScheduledMessage>();

			/// <summary>
			/// The same array the game uses, not a copy; SaveData relies on this when it empties
			/// the inboxes.
			/// </summary>
			public ManagedClub[] ManagedClub;
			// Each managed club's inbox, by its index in ManagedClub.
			public List<List<SavedMessage>> Messages = new List<List<SavedMessage>>();
			public ManagerProfile ManagedProfile;
			public int ManagedCountry;
			public List<int> ChosenCountries;
			public short g_startClubID;
			public int g_clubRating;
			public int g_boardConfidencePercentage;
			public DateTime BalanceSheetTime;
			public int ManagerLevel;
			public int ManagerPoints;
			public int ClubPoints;
			public JobApplicationManager jobApplicationManager;

			public Season g_season;
			public Season g_oldSeason;
			public Dictionary<int, Association> g_association;
			public Dictionary<int, AssociationSeasonLogList> g_association_seasonlog;
			public Dictionary<int, ContinentalComp> g_continentalCompetitions;
			public List<ContinentalSeasonLogDictionary> g_continental_seasonlog;
			public List<int> g_recentbans;
			public Dictionary<int, int> g_thingsThatHaveHappenedThisSeason;
			public List<ManagedFixture> g_managedFixtures;
			public int g_managedFixturesLength;

			/// <summary>
			/// Only the leagues' club lists and honours, and each manager's club, are kept from the
			/// static league and manager data. ToGame writes them back onto the data the game
			/// loaded at start-up.
			/// </summary>
			public Dictionary<int, List<short>> LeagueClubIDs = new Dictionary<int, List<short>>();
			public Dictionary<int, Dictionary<short, short>> LeagueHonours = new Dictionary<int, Dictionary<short, short>>();
			public Dictionary<int, short> ManagerClubIDs = new Dictionary<int, short>();

			public Dictionary<int, PlayerData> g_PlayerData;
			public int g_PlayerData_NextPlayerID;
			public int g_ClubDataLastClubIndex;
			public Dictionary<short, ClubPlayer> g_ClubPlayer;
			public Dictionary<int, short> g_playerclub;
			public Dictionary<int, short> g_playerclub_int;
			/// <summary>
			/// Player statuses are read through Player.GetAllStatuses and put back with
			/// Player.SetAllStatuses, not through a Game field.
			/// </summary>
			public Dictionary<int, PlayerStatusInfo> PlayerStatuses;
			public InjuredPlayers g_injuredPlayers;
			public Dictionary<int, double> g_playersExpectedGames;
			public Dictionary<int, ManagedRatingList> g_PlayerData_ManagedRating;
			public Dictionary<int, ManagedAttributesList> g_PlayerData_ManagedAttributes;
			public List<Respawn> g_RespawnHistory;
			public PlayerRespawnProfile g_player_respawnprofile;

			public Dictionary<int, TransferProfileNew> g_clubdata_transferprofilenew;
			public Dictionary<int, TransferProfile> g_clubdata_transferprofile;
			public Dictionary<int, ListInt> g_clubdata_transferlist;
			public Dictionary<short, ListInt> g_clubdata_playerswantingbigclubtransfer;
			public Dictionary<int, ListInt> g_playerdata_clubsinterested;
			public Dictionary<int, DateTime> g_clubdata_lastloandate;
			public Dictionary<byte, TransferTier> g_transfertiers;
			public Dictionary<byte, ListInt> g_transferRatingPlayerLookup;
			public Dictionary<int, ListInt> g_leaguePlayerLookup;
			public List<Transfer> g_transferhistory;
			public Transfers.MarketState TransferMarket;
			public Dictionary<int, LeagueFinances> g_LeagueFinances;
			public Dictionary<int, DateTime> g_LeagueFinanceSchedule;

			public StadiumPiece[] g_StadiumPieces;
			public DateTime g_StadiumPieceConstructionFinish;
			public bool g_StadiumUpgradeInProgress;
			public int g_AddedStadiumSeats;
			public int g_BuildingSeats;
			public List<FacilityUpgrade> g_FacilityUpgrades;
			public Dictionary<int, int> FacilityLevels;

			public Dictionary<int, Scout> g_Scouts;
			public List<ScoutSearch> g_ScoutingSearch;
			public Dictionary<int, ScoutedAttributesPlayer> g_PlayersScouted;
			public Dictionary<int, CoachReport> g_coachReports;
			public Dictionary<int, TrainingPlayer> g_TrainingPlayer;
			public LastTrainingReport g_LastTrainingReport;
			public Dictionary<int, int> g_SelectedDrills;
			public List<RequiredYouthPlayer> g_RequiredYouthPlayer;
			public List<int> g_PromotedYouthPlayers;
			public int g_NewPromotedYouthPlayers;

			public Dictionary<int, Staff> g_staffdata;
			public Dictionary<int, ArrayInt> g_staffdata_attributes;
			public List<TransferBid> g_stafftransferbids;
			public int g_staffdata_nextstaffid;
			public List<int> staffcreationqueue;

			public Dictionary<string, Trophy> g_trophies;
			public Dictionary<int, BestTeamDictionary> g_TeamOfTheMonth;
			public Dictionary<int, BestPlayerDictionary> g_playersOfTheMonth;
			public Dictionary<int, BestPlayerDictionary> g_youthPlayersOfTheMonth;
			public List<RandEvReaction> g_futureRespQueue;

			public int NumGamesPlayedThisSave;
			public int NumSeasonsPlayedThisSave;
			public int NumTimesPromotedThisSave;
			public int NumTimesRelegatedThisSave;
			public int NumLeaguesWonThisSave;
			public int NumCupsWonThisSave;

			/// <summary>
			/// Most fields take the game's own references, so the CareerData is only a snapshot at
			/// the moment Easy Save writes it. Messages and scheduled messages are the only parts
			/// rebuilt as new objects.
			/// </summary>
			public static CareerData FromGame(Game game)
			{
				CareerData data = new CareerData();
				data.Seed = game.Seed;
				data.RandomSeed = game.Random.GetSeed();
				data.g_currUser = game.g_currUser;
				data.CurrentDate = game.CurrentDate;
				data.StartDate = game.StartDate;
				data.timeLocked = game.timeLocked;
				data.WageExceedingIncomeDetectionDate = game.WageExceedingIncomeDetectionDate;

				data.g_matchday_flowpos = game.g_matchday_flowpos;
				data.g_matchday_saveseed = game.g_matchday_saveseed;
				data.g_matchday_nextfix = game.g_matchday_nextfix;
				data.g_fixtureTime = game.g_fixtureTime;
				data.SkipMatch = game.SkipMatch;
				data.g_nextScheduledMessageDate = game.g_nextScheduledMessageDate;
				// Each scheduled message's type and parameters are stored as text through
				// EncodeValue.
				foreach (ScheduledMessage message in game.g_scheduledMessages)
				{
					data.g_scheduledMessages.Add(SavedScheduledMessage.From(message));
				}

				data.ManagedClub = game.ManagedClub;
				foreach (ManagedClub mc in game.ManagedClub)
				{
					// The inbox lists are added in the same order as ManagedClub, so index i of
					// Messages belongs to club i.
					data.Messages.Add(mc.messages.Select(m => SavedMessage.From(m)).ToList());
				}
				data.ManagedProfile = game.ManagedProfile;
				data.ManagedCountry = game.ManagedCountry;
				data.ChosenCountries = game.ChosenCountries;
				data.g_startClubID = game.g_startClubID;
				data.g_clubRating = game.g_clubRating;
				data.g_boardConfidencePercentage = game.g_boardConfidencePercentage;
				data.BalanceSheetTime = game.BalanceSheetTime;
				data.ManagerLevel = game.ManagerLevel;
				data.ManagerPoints = game.ManagerPoints;
				data.ClubPoints = game.ClubPoints;
				data.jobApplicationManager = game.jobApplicationManager;

				data.g_season = game.g_season;
				data.g_oldSeason = game.g_oldSeason;
				data.g_association = game.g_association;
				data.g_association_seasonlog = game.g_association_seasonlog;
				data.g_continentalCompetitions = game.g_continentalCompetitions;
				data.g_continental_seasonlog = game.g_continental_seasonlog;
				data.g_recentbans = game.g_recentbans;
				data.g_thingsThatHaveHappenedThisSeason = game.g_thingsThatHaveHappenedThisSeason;
				data.g_managedFixtures = game.g_managedFixtures;
				data.g_managedFixturesLength = game.g_managedFixturesLength;

				// Keys are the league ids of g_LeagueData; a duplicate key would make Add throw,
				// but dictionary keys are unique.
				foreach (KeyValuePair<int, LeagueData> league in game.g_LeagueData)
				{
					data.LeagueClubIDs.Add(league.Key, league.Value.ClubIDs);
					data.LeagueHonours.Add(league.Key, league.Value.Honours);
				}
				foreach (KeyValuePair<int, ManagerData> manager in game.g_ManagerData)
				{
					data.ManagerClubIDs.Add(manager.Key, manager.Value.ClubID);
				}

				data.g_PlayerData = game.g_PlayerData;
				data.g_PlayerData_NextPlayerID = game.g_PlayerData_NextPlayerID;
				data.g_ClubDataLastClubIndex = game.g_ClubDataLastClubIndex;
				data.g_ClubPlayer = game.g_ClubPlayer;
				data.g_playerclub = game.g_playerclub;
				data.g_playerclub_int = game.g_playerclub_int;
				data.PlayerStatuses = Player.GetAllStatuses();
				data.g_injuredPlayers = game.g_injuredPlayers;
				data.g_playersExpectedGames = game.g_playersExpectedGames;
				data.g_PlayerData_ManagedRating = game.g_PlayerData_ManagedRating;
				data.g_PlayerData_ManagedAttributes = game.g_PlayerData_ManagedAttributes;
				data.g_RespawnHistory = game.g_RespawnHistory;
				data.g_player_respawnprofile = game.g_player_respawnprofile;

				data.g_clubdata_transferprofilenew = game.g_clubdata_transferprofilenew;
				data.g_clubdata_transferprofile = game.g_clubdata_transferprofile;
				data.g_clubdata_transferlist = game.g_clubdata_transferlist;
				data.g_clubdata_playerswantingbigclubtransfer = game.g_clubdata_playerswantingbigclubtransfer;
				data.g_playerdata_clubsinterested = game.g_playerdata_clubsinterested;
				data.g_clubdata_lastloandate = game.g_clubdata_lastloandate;
				data.g_transfertiers = game.g_transfertiers;
				data.g_transferRatingPlayerLookup = game.g_transferRatingPlayerLookup;
				data.g_leaguePlayerLookup = game.g_leaguePlayerLookup;
				data.g_transferhistory = game.g_transferhistory;
				// The transfer market's state comes from Transfers.GetMarketState rather than from
				// a Game field.
				data.TransferMarket = Transfers.GetMarketState();
				data.g_LeagueFinances = game.g_LeagueFinances;
				data.g_LeagueFinanceSchedule = game.g_LeagueFinanceSchedule;

				data.g_StadiumPieces = game.g_StadiumPieces;
				data.g_StadiumPieceConstructionFinish = game.g_StadiumPieceConstructionFinish;
				data.g_StadiumUpgradeInProgress = game.g_StadiumUpgradeInProgress;
				data.g_AddedStadiumSeats = game.g_AddedStadiumSeats;
				data.g_BuildingSeats = game.g_BuildingSeats;
				data.g_FacilityUpgrades = game.g_FacilityUpgrades;
				data.FacilityLevels = game.FacilityLevels;

				data.g_Scouts = game.g_Scouts;
				data.g_ScoutingSearch = game.g_ScoutingSearch;
				data.g_PlayersScouted = game.g_PlayersScouted;
				data.g_coachReports = game.g_coachReports;
				data.g_TrainingPlayer = game.g_TrainingPlayer;
				data.g_LastTrainingReport = game.g_LastTrainingReport;
				data.g_SelectedDrills = game.g_SelectedDrills;
				data.g_RequiredYouthPlayer = game.g_RequiredYouthPlayer;
				data.g_PromotedYouthPlayers = game.g_PromotedYouthPlayers;
				data.g_NewPromotedYouthPlayers = game.g_NewPromotedYouthPlayers;

				data.g_staffdata = game.g_staffdata;
				data.g_staffdata_attributes = game.g_staffdata_attributes;
				data.g_stafftransferbids = game.g_stafftransferbids;
				data.g_staffdata_nextstaffid = game.g_staffdata_nextstaffid;
				data.staffcreationqueue = game.staffcreationqueue;

				data.g_trophies = game.g_trophies;
				data.g_TeamOfTheMonth = game.g_TeamOfTheMonth;
				data.g_playersOfTheMonth = game.g_playersOfTheMonth;
				data.g_youthPlayersOfTheMonth = game.g_youthPlayersOfTheMonth;
				data.g_futureRespQueue = game.g_futureRespQueue;

				data.NumGamesPlayedThisSave = game.NumGamesPlayedThisSave;
				data.NumSeasonsPlayedThisSave = game.NumSeasonsPlayedThisSave;
				data.NumTimesPromotedThisSave = game.NumTimesPromotedThisSave;
				data.NumTimesRelegatedThisSave = game.NumTimesRelegatedThisSave;
				data.NumLeaguesWonThisSave = game.NumLeaguesWonThisSave;
				data.NumCupsWonThisSave = game.NumCupsWonThisSave;
				return data;
			}

			/// <summary>
			/// Writes the saved state back into the game. The seasons must be restored before the
			/// next fixture is looked up, because FindScheduledFixture searches game.g_season and
			/// game.g_oldSeason.
			/// </summary>
			public void ToGame(Game game)
			{
				game.Seed = Seed;
				// Restoring the seed makes the random numbers after loading follow the same
				// sequence they would have followed after saving.
				game.Random.SetSeed(RandomSeed);
				game.g_currUser = g_currUser;
				game.CurrentDate = CurrentDate;
				game.StartDate = StartDate;
				game.timeLocked = timeLocked;
				game.WageExceedingIncomeDetectionDate = WageExceedingIncomeDetectionDate;

				game.g_season = g_season;
				game.g_oldSeason = g_oldSeason;
				game.g_association = g_association;
				game.g_association_seasonlog = g_association_seasonlog;
				game.g_continentalCompetitions = g_continentalCompetitions;
				game.g_continental_seasonlog = g_continental_seasonlog;
				game.g_recentbans = g_recentbans;
				game.g_thingsThatHaveHappenedThisSeason = g_thingsThatHaveHappenedThisSeason;
				game.g_managedFixtures = g_managedFixtures;
				game.g_managedFixturesLength = g_managedFixturesLength;

				// The teams of a match about to be played are not saved: a career saved at the
				// preview or in the match goes back to the match being due, which loads them again.
				game.g_matchday_flowpos = g_matchday_flowpos;
				// For example, a career saved at FLOWPOS_PREVIEW or FLOWPOS_MATCH_SCENE comes back
				// at FLOWPOS_MATCH_DUE. Any other position is kept as it was saved.
				if (g_matchday_flowpos == Matchday.FLOWPOS_PREVIEW || g_matchday_flowpos == Matchday.FLOWPOS_MATCH_SCENE)
				{
					game.g_matchday_flowpos = Matchday.FLOWPOS_MATCH_DUE;
				}
				game.g_matchday_saveseed = g_matchday_saveseed;
				game.g_fixtureTime = g_fixtureTime;
				// Looked up only after g_season and g_oldSeason have been set above.
				game.g_matchday_nextfix = FindScheduledFixture(game, g_matchday_nextfix);
				game.SkipMatch = SkipMatch;
				game.g_nextScheduledMessageDate = g_nextScheduledMessageDate;
				// A fresh list, so scheduled messages from the career played before loading do not
				// stay behind.
				game.g_scheduledMessages = new List<ScheduledMessage>();
				foreach (SavedScheduledMessage message in g_scheduledMessages)
				{
					game.g_scheduledMessages.Add(message.ToScheduledMessage());
				}

				game.ManagedClub = ManagedClub;
				for (int i = 0; i < ManagedClub.Length; i++)
				{
					// Each club gets the inbox saved at its index. A club past the end of Messages
					// gets an empty inbox instead of failing.
					ManagedClub[i].messages = i < Messages.Count ? Messages[i].Select(m => m.ToMessage()).ToList() : new List<Message>();
				}
				game.ManagedProfile = ManagedProfile;
				game.ManagedCountry = ManagedCountry;
				game.ChosenCountries = ChosenCountries;
				game.g_startClubID = g_startClubID;
				game.g_clubRating = g_clubRating;
				game.g_boardConfidencePercentage = g_boardConfidencePercentage;
				game.BalanceSheetTime = BalanceSheetTime;
				game.ManagerLevel = ManagerLevel;
				game.ManagerPoints = ManagerPoints;
				// Club points are set through SetClubPoints rather than by assigning a field.
				game.SetClubPoints(ClubPoints);
				game.jobApplicationManager = jobApplicationManager;

				// Only leagues that exist in the loaded static data are updated; a saved league id
				// the game does not know is ignored.
				foreach (KeyValuePair<int, List<short>> league in LeagueClubIDs)
				{
					LeagueData leagueData;
					if (game.g_LeagueData.TryGetValue(league.Key, out leagueData))
					{
						leagueData.ClubIDs = league.Value;
						// A league with saved clubs but no saved honours gets an empty honours
						// table.
						leagueData.Honours = LeagueHonours.ContainsKey(league.Key) ? LeagueHonours[league.Key] : new Dictionary<short, short>();
					}
				}
				// As with leagues, a saved manager id missing from g_ManagerData is skipped.
				foreach (KeyValuePair<int, short> manager in ManagerClubIDs)
				{
					ManagerData managerData;
					if (game.g_ManagerData.TryGetValue(manager.Key, out managerData))
					{
						managerData.ClubID = manager.Value;
					}
				}

				game.g_PlayerData = g_PlayerData;
				game.g_PlayerData_NextPlayerID = g_PlayerData_NextPlayerID;
				game.g_ClubDataLastClubIndex = g_ClubDataLastClubIndex;
				game.g_ClubPlayer = g_ClubPlayer;
				game.g_playerclub = g_playerclub;
				game.g_playerclub_int = g_playerclub_int;
				Player.SetAllStatuses(PlayerStatuses);
				game.g_injuredPlayers = g_injuredPlayers;
				game.g_playersExpectedGames = g_playersExpectedGames;
				game.g_PlayerData_ManagedRating = g_PlayerData_ManagedRating;
				game.g_PlayerData_ManagedAttributes = g_PlayerData_ManagedAttributes;
				game.g_RespawnHistory = g_RespawnHistory;
				game.g_player_respawnprofile = g_player_respawnprofile;

				game.g_clubdata_transferprofilenew = g_clubdata_transferprofilenew;
				game.g_clubdata_transferprofile = g_clubdata_transferprofile;
				game.g_clubdata_transferlist = g_clubdata_transferlist;
				game.g_clubdata_playerswantingbigclubtransfer = g_clubdata_playerswantingbigclubtransfer;
				game.g_playerdata_clubsinterested = g_playerdata_clubsinterested;
				game.g_clubdata_lastloandate = g_clubdata_lastloandate;
				game.g_transfertiers = g_transfertiers;
				game.g_transferRatingPlayerLookup = g_transferRatingPlayerLookup;
				game.g_leaguePlayerLookup = g_leaguePlayerLookup;
				game.g_transferhistory = g_transferhistory;
				// The market state is handed back to Transfers, which GetMarketState read it from.
				Transfers.SetMarketState(TransferMarket);
				game.g_LeagueFinances = g_LeagueFinances;
				game.g_LeagueFinanceSchedule = g_LeagueFinanceSchedule;

				game.g_StadiumPieces = g_StadiumPieces;
				// Stadium.yourStadium gets the same array as the game field, so both refer to the
				// same pieces.
				Stadium.yourStadium = g_StadiumPieces;
				game.g_StadiumPieceConstructionFinish = g_StadiumPieceConstructionFinish;
				game.g_StadiumUpgradeInProgress = g_StadiumUpgradeInProgress;
				game.g_AddedStadiumSeats = g_AddedStadiumSeats;
				game.g_BuildingSeats = g_BuildingSeats;
				game.g_FacilityUpgrades = g_FacilityUpgrades;
				game.FacilityLevels = FacilityLevels;

				game.g_Scouts = g_Scouts;
				game.g_ScoutingSearch = g_ScoutingSearch;
				game.g_PlayersScouted = g_PlayersScouted;
				game.g_coachReports = g_coachReports;
				game.g_TrainingPlayer = g_TrainingPlayer;
				game.g_LastTrainingReport = g_LastTrainingReport;
				game.g_SelectedDrills = g_SelectedDrills;
				game.g_RequiredYouthPlayer = g_RequiredYouthPlayer;
				game.g_PromotedYouthPlayers = g_PromotedYouthPlayers;
				game.g_NewPromotedYouthPlayers = g_NewPromotedYouthPlayers;

				game.g_staffdata = g_staffdata;
				game.g_staffdata_attributes = g_staffdata_attributes;
				game.g_stafftransferbids = g_stafftransferbids;
				game.g_staffdata_nextstaffid = g_staffdata_nextstaffid;
				game.staffcreationqueue = staffcreationqueue;

				game.g_trophies = g_trophies;
				game.g_TeamOfTheMonth = g_TeamOfTheMonth;
				game.g_playersOfTheMonth = g_playersOfTheMonth;
				game.g_youthPlayersOfTheMonth = g_youthPlayersOfTheMonth;
				game.g_futureRespQueue = g_futureRespQueue;

				game.NumGamesPlayedThisSave = NumGamesPlayedThisSave;
				game.NumSeasonsPlayedThisSave = NumSeasonsPlayedThisSave;
				game.NumTimesPromotedThisSave = NumTimesPromotedThisSave;
				game.NumTimesRelegatedThisSave = NumTimesRelegatedThisSave;
				game.NumLeaguesWonThisSave = NumLeaguesWonThisSave;
				game.NumCupsWonThisSave = NumCupsWonThisSave;

				// Runs after all the state above is in place.
				FormationData.MakeGridPos();
				game.tutorial = UI.GetInstance().getTutorialObject();
			}

			// The saved fixture is a copy: the game goes on with the schedule's own one (the same
			// kick-off and clubs), so that playing it updates the season.
			static Fixture FindScheduledFixture(Game game, Fixture saved)
			{
				// No fixture was due when the career was saved.
				if (saved == null)
				{
					return null;
				}
				// The array lets both seasons be searched by one loop; a season that is null is
				// skipped.
				foreach (Season season in new Season[] { game.g_season, game.g_oldSeason })
				{
					if (season == null)
					{
						continue;
					}
					foreach (FixtureSet set in season.Schedule.schedule)
					{
						foreach (Fixture fixture in set.Fixtures)
						{
							if (fixture.Time == saved.Time && fixture.clubid[0] == saved.clubid[0] && fixture.clubid[1] == saved.clubid[1] && fixture.competitiontype == saved.competitiontype)
							{
								return fixture;
							}
						}
					}
				}
				// If neither season holds a matching fixture, the game goes on with the saved
				// copy.
				return saved;
			}
		}

		/// <summary>
		/// An inbox message in savable form: type, text, date and the parameters encoded as text.
		/// </summary>
		[Serializable]
		public class SavedMessage
		{
			public int Type;
			public string Text;
			public DateTime Date;
			public List<string> Params = new List<string>();

			public static SavedMessage From(Message message)
			{
				SavedMessage saved = new SavedMessage();
				saved.Type = message.Type;
				saved.Text = message.Text;
				saved.Date = message.Date;
				// Each parameter is encoded on its own, so Params keeps the same order as the
				// message's parameters.
				foreach (object param in message.Params)
				{
					saved.Params.Add(EncodeValue(param));
				}
				return saved;
			}

			public Message ToMessage()
			{
				Message message = new Message();
				message.Type = Type;
				message.Text = Text;
				message.Date = Date;
				// Parameters come back as an array of decoded values in the saved order. Enums
				// return as int, and floats return as double.
				message.Params = Params.Select(p => DecodeValue(p)).ToArray();
				return message;
			}
		}

		/// <summary>
		/// A scheduled message in savable form: its date and its type and parameters, each encoded
		/// as text.
		/// </summary>
		[Serializable]
		public class SavedScheduledMessage
		{
			public DateTime Date;
			public List<string> TypeAndParams = new List<string>();

			public static SavedScheduledMessage From(ScheduledMessage message)
			{
				SavedScheduledMessage saved = new SavedScheduledMessage();
				saved.Date = message.date;
				foreach (object value in message.typeAndParams)
				{
					saved.TypeAndParams.Add(EncodeValue(value));
				}
				return saved;
			}

			public ScheduledMessage ToScheduledMessage()
			{
				// The decoded type and parameters are passed to ScheduledMessage in the order they
				// were saved.
				return new ScheduledMessage(TypeAndParams.Select(p => DecodeValue(p)).ToArray(), Date);
			}
		}

		/// <summary>
		/// A message parameter as text: a letter for its type, ':' and the value (invariant
		/// culture). Numbers, text, dates and flags keep their type; an enum is kept as its
		/// number; a list of numbers as the numbers; any other object (an award table the text
		/// does not use) is not kept.
		/// </summary>
		static string EncodeValue(object value)
		{
			if (value == null)
			{
				return "n:";
			}
			// Strings are stored as they are; DecodeValue returns everything after the first two
			// characters unchanged, so text containing ':' or ',' survives.
			if (value is string)
			{
				return "s:" + value;
			}
			if (value is DateTime)
			{
				// Only the date's tick count is stored, and DecodeValue rebuilds the date from it.
				return "d:" + ((DateTime)value).Ticks.ToString(CultureInfo.InvariantCulture);
			}
			if (value is bool)
			{
				return "b:" + ((bool)value ? "1" : "0");
			}
			// A boxed enum fails "is int", so it needs its own check. It is stored as "i:", so it
			// decodes as an int and not as the enum.
			if (value is Enum)
			{
				return "i:" + Convert.ToInt32(value).ToString(CultureInfo.InvariantCulture);
			}
			if (value is short)
			{
				return "h:" + ((short)value).ToString(CultureInfo.InvariantCulture);
			}
			if (value is byte)
			{
				return "y:" + ((byte)value).ToString(CultureInfo.InvariantCulture);
			}
			if (value is int)
			{
				return "i:" + ((int)value).ToString(CultureInfo.InvariantCulture);
			}
			if (value is long)
			{
				return "l:" + ((long)value).ToString(CultureInfo.InvariantCulture);
			}
			// Floats are widened to double. The "R" format keeps the value so that parsing it
			// gives the same double back.
			if (value is float || value is double)
			{
				return "f:" + Convert.ToDouble(value).ToString("R", CultureInfo.InvariantCulture);
			}
			// A list of numbers becomes "a:" and its values joined by commas, with items that are
			// not IConvertible, or that are strings, skipped. For example, a list {3, 7} gives
			// "a:3,7".
			IEnumerable items = value as IEnumerable;
			if (items != null)
			{
				List<string> numbers = new List<string>();
				foreach (object item in items)
				{
					if (item is IConvertible && !(item is string))
					{
						numbers.Add(Convert.ToInt64(item).ToString(CultureInfo.InvariantCulture));
					}
				}
				// A sequence with no usable numbers, such as an empty list, falls through to "n:"
				// and decodes as null.
				if (numbers.Count > 0)
				{
					return "a:" + string.Join(",", numbers.ToArray());
				}
			}
			// Any other value is stored as "n:", which DecodeValue turns back into null.
			return "n:";
		}

		static object DecodeValue(string text)
		{
			// A null, empty or one-character string has no type letter and colon, so it decodes as
			// null.
			if (string.IsNullOrEmpty(text) || text.Length < 2)
			{
				return null;
			}
			// Skips the type letter and the ':' after it; for "i:42" the value is "42".
			string value = text.Substring(2);
			switch (text[0])
			{
				case 's':
					return value;
				case 'd':
					return new DateTime(long.Parse(value, CultureInfo.InvariantCulture));
				case 'b':
					return value == "1";
				case 'h':
					return short.Parse(value, CultureInfo.InvariantCulture);
				case 'y':
					return byte.Parse(value, CultureInfo.InvariantCulture);
				case 'i':
					return int.Parse(value, CultureInfo.InvariantCulture);
				case 'l':
					return long.Parse(value, CultureInfo.InvariantCulture);
				case 'f':
					return double.Parse(value, CultureInfo.InvariantCulture);
				case 'a':
					// A number list comes back as a List<int>; for example, "a:3,7" gives {3, 7}.
					return value.Split(',').Select(n => int.Parse(n, CultureInfo.InvariantCulture)).ToList();
				default:
					return null;
			}
		}
	}
}
