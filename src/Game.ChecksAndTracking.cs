/*
 * Keeps the managed club and match squads playable, repairs inconsistent season, club and transfer
 * records, and sends analytics events. SquadHealthCheck and MatchClubsSquadHealthCheck count fit
 * players per club and call the Transfers respawn methods to add goalkeepers and outfielders until
 * fixed targets are met. SeasonLogHealthCheck, CheckManagedClubPlayers and
 * CheckManagedRetiredPlayers correct entries in the shared Game.instance tables such as g_season,
 * g_playerclub, g_transferhistory and g_PlayerData. TrackCustomEvent sends one event to several
 * analytics sinks twice, once per save and once account-wide, then posts a row through
 * SendTrackingToDatabase. The offer checks and the tracking read PlayerPrefs keys that other code
 * writes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;

namespace cyberio
{
	/// <summary>
	/// Lets a caller read the last value a wrapped enumerator yielded through result; the coroutine
	/// starts inside the constructor, so the owner must be able to run coroutines at that moment.
	/// </summary>
	public class CoroutineWithData
	{ 
		public Coroutine coroutine { get; private set; }
		public object result;
		IEnumerator target;
		public CoroutineWithData(MonoBehaviour owner, IEnumerator target)
		{
			this.target = target;
			this.coroutine = owner.StartCoroutine(Run());
		}
		
		/// <summary>
		/// Steps target by hand and copies each Current into result before yielding it on, so after
		/// the coroutine ends result holds the final yielded value; if target yields nothing,
		/// result stays null.
		/// </summary>
		IEnumerator Run()
		{
			while(target.MoveNext())
			{
				result = target.Current;
				yield return result;
			}
		}
	}
	
	public class NextFixtureInfo 
	{
		public int? leaguedataid;
		public DateTime date;
		public Fixture fixture;
	}
	
	[Serializable]
	public class FacebookInviteData
	{
		public Dictionary<string, object> fromString;
		public Dictionary<string, object> toString;
		public string fromFacebookID;
		public string toFacebookID;
		public string fromFacebookName;
		public string objectID;
		public int numOfFacebookInvites;
		public int acceptedInvite;
	}
	
	[Serializable]
	public class FacebookAcceptedInvites
	{
		public int acceptedInvite;
		public int userID;
		public string requestID;
		public List<string> facebookID;
		public int numOfAcceptedInvites;
	}
	
	public partial class Game : MonoBehaviour
	{
		public enum DebugForceResults {OFF, WIN, LOSE}
		
		/// <summary>
		/// NO_EXTERNAL_ADS and SELF_HOSTED take 0 and 1, and the explicit values pin BIDSTACK at 2
		/// and OTHER at 99 even if members are added in between.
		/// </summary>
		public enum MatchAdvertProvider {NO_EXTERNAL_ADS, SELF_HOSTED, BIDSTACK = 2, OTHER = 99}
		
		/// <summary>
		/// Cooldown shares the value 0 with WaitForNextPack, so the two compare equal and cannot be
		/// told apart at run time.
		/// </summary>
		public enum PackState{ WaitForNextPack, PackAvailable, Offline, Cooldown = WaitForNextPack};
		
		public static string SM20AppLink = string.Empty;
		public static string SM20Text = string.Empty;
		public static string SM20GameName = string.Empty;
		public static string latestVersion = string.Empty;
		public static bool checkForAutoDownload = true;
		public static string loginResultString = string.Empty;
		public static string CurrencySymbol = "£";
		public static double CurrencyConversionRate = 1.0;
		[HideInInspector]
		public static int AdInterval = int.MaxValue;

		public struct PlayedGameInfo
		{
			public int homeScore;
			public int awayScore;
		}
		
		public enum SM20PromoStaus 
		{
			None,
			On,
			ExistingUsersOnly,
			OnRestricted,
			SFOG,
		}

		private static bool runAuthenticate = true;
		
		/// <summary>
		/// Counts fit players (not injured, and not suspended for the next fixture when there is
		/// one), splitting first-team players from substitutes, and counts loaned players whatever
		/// their fitness. It then respawns a keeper when fewer than two fit keepers remain after
		/// loans, respawns outfielders until the squad less loans reaches 22, and promotes the best
		/// substitutes until 20 fit first-team players are counted. Example: 18 players with 2 on
		/// loan gives 16, so 22 - 16 = 6 outfielders are respawned.
		/// </summary>
		public void SquadHealthCheck()
		{
			short clubid = GetCurrentUserClubID();
			List<int> allClubPlayers = Club.GetPlayers(clubid);
			List<int> substitutes = new List<int>();

			// When no fixture is found this is null, and then only injury decides fitness;
			// suspension is not checked.
			NextFixtureInfo nextFixture = Game.instance.GetNextFixture(clubid);

			// Starts as the whole squad size, loaned and non-first-team players included; loans
			// are subtracted where it is compared with 22.
			int firstTeamCount = allClubPlayers.Count;
			int fitFirstTeamCount = 0;
			int fitGKs = 0;
			int fitFirstTeamGKs = 0;
			int gksOnLoan = 0;
			int totalPlayersOnLoan = 0;
			bool outfieldsCantBePlayingGKs = false;
			int numberOfSpainPlayers = 0;
			foreach (int playerId in allClubPlayers)
			{
				if (Player.IsInjured(playerId, CurrentDate) == false)
				{
					if (nextFixture == null || Player.IsSuspended(playerId, Player.GetAssociationID(playerId), nextFixture.fixture.competitiontype, nextFixture.fixture.competitionid) == false)
					{
						if (Player.GetFirstTeam(playerId))
						{
							if (Player.GetPosition(playerId) == (int)Player.Positions.GK)
							{
								fitFirstTeamGKs++;
							}
							fitFirstTeamCount++;
						}
						else
						{
							substitutes.Add(playerId);
						}
						
						if (Player.GetPosition(playerId) == (int)Player.Positions.GK)
						{
							fitGKs++;
						}

						if (outfieldsCantBePlayingGKs && PlayerData.GetCountryDataID(playerId) == 42 && Player.GetPosition(playerId) != (int)Player.Positions.GK) 
						{
							numberOfSpainPlayers++;
						}
					}
				}
				
				//Count loan players and loan GKs whatever their fitness
				if (PlayerData.GetOnLoan(playerId))
				{
					totalPlayersOnLoan++;
					if (Player.GetPosition(playerId) == (int)Player.Positions.GK)
					{
						gksOnLoan++;
					}
				}
			}

			//sort subs list by highest rating
			substitutes.Sort(delegate (int x, int y) {
				return Player.GetRatingQuick(y, CurrentDate).CompareTo(Player.GetRatingQuick(x, CurrentDate));
			});

			// gksOnLoan counts loaned keepers even when unfit, so 3 fit keepers with 2 on loan
			// gives 1 and a keeper is respawned. The new keeper is appended after the sorted
			// substitutes.
			if (fitGKs - gksOnLoan < 2)
			{
				int playerId = Transfers.giveRespawnToManagedClub(clubid, (int)Player.Positions.GK);
				substitutes.Add(playerId);
				firstTeamCount++;
			}
			
			//if there aren't 2 fit GKs in the first team
			if (fitFirstTeamGKs < 2)
			{
				//check substitutes for best GK and add If they are not already in firstTeam XI
				for (int i = 0; i < substitutes.Count; i++)
				{
					// The first keeper found is the highest-rated substitute keeper, since the
					// list is sorted best-first; the break right after Remove keeps the loop from
					// reading the shortened list.
					int playerId = substitutes[i];
					if (Player.GetPosition(playerId) == (int)Player.Positions.GK)
					{ 
						Player.SetFirstTeam(playerId, false);
						substitutes.Remove(playerId);
						fitFirstTeamCount++;
						break;
					}
				}
			}

			if (firstTeamCount - totalPlayersOnLoan < 22)
			{
				int bigSpendLimit = 22 - (firstTeamCount - totalPlayersOnLoan);

				for (int i = 0; i < bigSpendLimit; i++)
				{
					// GetRand() % 3 picks an index from 0 to 2, so Constants.outfieldPos needs at
					// least three entries.
					int playerId = Transfers.giveRespawnToManagedClub(clubid, Constants.outfieldPos[Random.GetRand() % 3]);
					substitutes.Add(playerId);
					numberOfSpainPlayers++;
				}
			}

			if (outfieldsCantBePlayingGKs)
			{
				int numberOfSubsNeeded = 15 - numberOfSpainPlayers;

				for (int i = 0; i < numberOfSubsNeeded; i++)
				{
					int playerId = Transfers.giveRespawnToManagedClub(clubid, Constants.outfieldPos[Random.GetRand() % 3]);
					substitutes.Add(playerId);
				}
			}

			if (outfieldsCantBePlayingGKs)
			{
				int numberOfSpainInFirstTeam = 0;
				List<int> allNonSpanishPlayers = new List<int>();
				List<int> allSpanishSubs = new List<int>();
				int numberOfSpanishSubsNeeded = 15;
				foreach (int playerId in allClubPlayers)
				{
					bool firstTeam = Player.GetFirstTeam(playerId);
					
					if (PlayerData.GetPosition(playerId) != (int)Player.Positions.GK)
					{
						if (Player.IsInjured(playerId, CurrentDate) == false)
						{
							if (nextFixture == null || Player.IsSuspended(playerId, Player.GetAssociationID(playerId), nextFixture.fixture.competitiontype, nextFixture.fixture.competitionid) == false)
							{
								if (PlayerData.GetCountryDataID(playerId) == 42)
								{
									if (firstTeam)
									{
										numberOfSpainInFirstTeam++;
									}
									else
									{
										allSpanishSubs.Add(playerId);
									}
									continue;
								}
							}
						}
						allNonSpanishPlayers.Add(playerId);
					}
				}

				if (numberOfSpainInFirstTeam < numberOfSpanishSubsNeeded) // player's club needs more spanish players
				{
					allNonSpanishPlayers.Sort(delegate (int x, int y) {
						return Player.GetRatingQuick(x, CurrentDate).CompareTo(Player.GetRatingQuick(y, CurrentDate));
					});
					allSpanishSubs.Sort(delegate (int x, int y) {
						return Player.GetRatingQuick(y, CurrentDate).CompareTo(Player.GetRatingQuick(x, CurrentDate));
					});

					for (int i = 0; i < numberOfSpanishSubsNeeded - numberOfSpainInFirstTeam; i++)
					{
						Player.SetReserveTeam(allNonSpanishPlayers[i], false);
						Player.SetFirstTeam(allSpanishSubs[i], false);
					}
				}
			}

			// check for 20 players in XI
			if (fitFirstTeamCount < 20)
			{
				// Example: 17 fit first-team players gives 3 promotions taken from the front of
				// the list; if the list runs out first, the remaining passes do nothing.
				int bigSpendLimit = 20 - fitFirstTeamCount;
				for (int i = 0; i < bigSpendLimit; i++)
				{
					if (substitutes.Count > 0)
					{
						Player.SetFirstTeam(substitutes[0], false);
						substitutes.RemoveAt(0);
					}
				}
			}
		}
		

		/// <summary>
		/// For each club in the match, counts fit players in its g_ClubPlayer list, respawns a
		/// keeper when none is fit, respawns first-team outfielders until 20 fit players are
		/// counted, and then ensures at least 18 fit outfielders. Example: 4 fit keepers and 15 fit
		/// outfielders make 19, one outfielder brings it to 20, and two more bring the outfielders
		/// to 18. Clubs with no g_ClubPlayer entry are skipped.
		/// </summary>
		public void MatchClubsSquadHealthCheck(short[] clubIds, int associationId, int competitionType, int competitionId)
		{
			// The date is read once, so every club is checked for injuries against the same day.
			DateTime date = Game.instance.CurrentDate;
			for (int i = 0; i < clubIds.Length; i++)
			{
				short clubId = clubIds[i];
				int numberOfSpainPlayers = 0;

				bool outfieldsCantBePlayingGKs = false; //Recently removed in SM2019-4005 but can be added back if requested later on
				if (g_ClubPlayer.ContainsKey(clubId))
				{
					int fitGKs = 0;
					int fitPositions = 0;
					int fitOutfielders = 0;
					for (int j = 0; j < g_ClubPlayer[clubId].players.Length; j++)
					{
						int playerId = g_ClubPlayer[clubId].players[j];
						// A zero id ends the club's list, so entries after the first zero are
						// never examined.
						if (playerId != 0)
						{					   
							if(Player.IsInjured(playerId, date) == false && Player.IsSuspended(playerId, associationId, competitionType, competitionId) == false)
							{
								fitPositions++;
								if (Player.GetPosition(g_ClubPlayer[clubId].players[j]) == (int)Player.Positions.GK)
								{
									fitGKs++;
								}
								else 
								{
									if (outfieldsCantBePlayingGKs && PlayerData.GetCountryDataID(playerId) == 42) 
									{
										numberOfSpainPlayers++;
									}
									fitOutfielders++;
								}
							}
						}
						else 
						{
							break;
						}
					}

					// if no gks in list
					if (fitGKs == 0)
					{
						Transfers.giveRespawnToClub(clubId, (int)Player.Positions.GK, 75);
						fitPositions++;
					}

					//if not 20 fit players
					if (fitPositions < 20)
					{
						// Each added player is an outfielder, so fitOutfielders rises with
						// fitPositions and the 18-outfielder check below only adds players when
						// keepers take several of the 20 places.
						while (fitPositions < 20)
						{
							int playerId = Transfers.giveRespawnToClub(clubId, Constants.outfieldPos[Random.GetRand() % 3], 75);
							Player.SetFirstTeam(playerId, true);
							fitPositions++;
							numberOfSpainPlayers++;
							fitOutfielders++;
						}
					}

					if (outfieldsCantBePlayingGKs)
					{
						int numberOfSubsNeeded = 15 - numberOfSpainPlayers;
						for (int k = 0; k < numberOfSubsNeeded; k++)
						{
							Transfers.giveRespawnToClub(clubId, Constants.outfieldPos[Random.GetRand() % 3], 75);
						}
					}

					// Make sure we have at least 18 reg Outfield fit players to fill their 20 man squad
					if (fitOutfielders < 18)
					{
						for (int k = fitOutfielders; k < 18; k++)
						{
							int playerId = Transfers.giveRespawnToClub(clubId, Constants.outfieldPos[Random.GetRand() % 3], 75);
							Player.SetFirstTeam(playerId, true);
							fitPositions++;
						}
					}
				}
			}
		}
		
		/// <summary>
		/// For each country waiting between seasons, takes the final season id listed for the
		/// current date and checks that a season log exists for it. When the log is missing, it
		/// stores an error message, sets showErrorReportBugModal, removes the country from the
		/// waiting list and runs end-of-season processing for that country again.
		/// GetAllSeasonIDsForDate must return at least one id, or reading the final entry throws.
		/// </summary>
		public void SeasonLogHealthCheck()
		{
			Season season = g_season;

			if (season.CountriesBetweenSeasons.Count > 0)
			{
				for (int i = 0; i < season.CountriesBetweenSeasons.Count; i++)
				{
					int countryId = season.CountriesBetweenSeasons[i];
					List<string> seasonIds = Association.GetAllSeasonIDsForDate(countryId, Game.instance.CurrentDate);
					string seasonId = seasonIds[seasonIds.Count - 1];
					
					bool seasonLogCreated = Season.SeasonLogExists(countryId, seasonId);
					if (!seasonLogCreated) 
					{
						Game.instance.processEndOfSeasonErrorLogMessage = "Season log never got created for countryID " + countryId + " in Season::ProcessEndOfSeason()";
						Game.instance.showErrorReportBugModal = true;

						season.CountriesBetweenSeasons.Remove(countryId);
						Season.ProcessEndOfSeason(countryId);
					}
				}
			}
		}
		
		/// <summary>
		/// Finds players listed in the managed club whose g_playerclub entry names another club,
		/// removes them from that club's player list, points them back at the managed club and
		/// deletes the first transfer record that moved that player into the other club. Players
		/// with no g_playerclub entry are left alone. Only the first incoming player of each
		/// transfer is compared.
		/// </summary>
		public static void CheckManagedClubPlayers()
		{
			short CurrentUserClubID = GetCurrentUserClubID();
			List<int> allClubPlayers = Club.GetPlayers(CurrentUserClubID);
			foreach (int nextpid in allClubPlayers)
			{
				//part of SM2015-1123			   
				if (Game.instance.g_playerclub.ContainsKey(nextpid) && Game.instance.g_playerclub[nextpid] != CurrentUserClubID) 
				{
					//FIX FOR SM2015-1141 ( added if statement )
					short clubId = Game.instance.g_playerclub[nextpid];
					ClubPlayer.RemovePlayer(clubId, nextpid);  //SM2015-1123 previous releases had major flaw in this line.
					Game.instance.g_playerclub[nextpid] = CurrentUserClubID;
					
					Transfer transferToDelete = null;
					for (int i = 0; i < Game.instance.g_transferhistory.Count; i++)
					{
						Transfer nextTransfer = (Transfer)Game.instance.g_transferhistory[i];
						
						if (nextTransfer.PlayersIn[0] == nextpid && nextTransfer.ClubIDNew == clubId)
						{
							transferToDelete = nextTransfer;
							break;
						}
					}
					if (transferToDelete != null)
					{
						Game.instance.g_transferhistory.Remove(transferToDelete);
						
					}
				}
			}
		}

		/// <summary>
		/// Sets Status to 0 on each player in the managed club whose retired flag is set.
		/// </summary>
		public static void CheckManagedRetiredPlayers()
		{
			short CurrentUserClubID = GetCurrentUserClubID();
			List<int> allClubPlayers = Club.GetPlayers(CurrentUserClubID);
			for (int i = 0; i < allClubPlayers.Count; i++)
			{
				int nextpid = allClubPlayers[i];
				if (PlayerData.GetRetired(nextpid) == true)
				{
					Game.instance.g_PlayerData[nextpid].Status = 0;
				}
				
			}
		}

		public static void LogConsole(string log)
		{
		}
		
		/// <summary>
		/// True only when a stored offer date is set, the build is not the China build, the
		/// tutorial flag is not 1, and under 24 hours have passed. The parsed time is compared
		/// directly with UtcNow, so the stored text is treated as UTC. Example: an offer stored at
		/// 10:00 still counts at 09:59 the next day but not at 10:00. A stored value that
		/// DateTime.Parse cannot read makes it throw.
		/// </summary>
		public static bool CanHaveSpecialOffer()
		{ 
			bool returnValue = false;
			//IF offer date is set within last 24hrs
			if (PlayerPrefs.GetString("prefofferdate") != "0000-00-00 00:00:00" && Game.instance.IsChinaBuild == false && PlayerPrefs.GetInt("showtutorial") != 1)
			{
				DateTime date = DateTime.Parse(PlayerPrefs.GetString("prefofferdate"));
				DateTime offerDate = date;
				offerDate = date;
				if (offerDate.AddDays(1.0f) > DateTime.UtcNow) 
				{
					returnValue = true;
				}
			}
			return returnValue;
		}
		
		/// <summary>
		/// Gives the stored offer date while it is under 24 hours old and DateTime.MinValue
		/// otherwise, without the build or tutorial checks. With the unset marker, date stays
		/// MinValue and one day later is still in the past, so MinValue is returned.
		/// </summary>
		public static DateTime GetSpecialOfferDate()
		{ 
			DateTime returnValue = DateTime.MinValue;
			DateTime date = DateTime.MinValue;
			if (PlayerPrefs.GetString("prefofferdate") != "0000-00-00 00:00:00")
			{
				date = DateTime.Parse(PlayerPrefs.GetString("prefofferdate"));
			}

			if (date.AddDays(1.0f) > DateTime.UtcNow) 
			{
				returnValue = date;
			}
			
			return returnValue;
		}
		
		/// <summary>
		/// Sends eventName with perSaveValue and the save slot to AppsFlyer, Unity Analytics and
		/// Facebook, then sends eventName + "Total" (for example MatchWon becomes MatchWonTotal)
		/// with perAccountValue, and finally posts both values and the club data id to the game's
		/// server. extraData keys must not repeat custId, SlotNum or Value, or Dictionary.Add
		/// throws.
		/// </summary>
		public void TrackCustomEvent(int perSaveValue, int perAccountValue, string eventName, Dictionary<string, string> extraData = null)
		{
			string custID = PlayerPrefs.GetString("prefservercid");

			Dictionary<string, object> trackingData = new Dictionary<string, object>();
			trackingData.Add("custId", custID);
			trackingData.Add("SlotNum", Save.currentSlot);
			trackingData.Add("Value", perSaveValue);
			
			Dictionary<string, string> appsFlyerTrackingData = new Dictionary<string, string>();
			appsFlyerTrackingData.Add("custId", custID);
			appsFlyerTrackingData.Add("SlotNum", Save.currentSlot.ToString());
			appsFlyerTrackingData.Add("Value", perSaveValue.ToString());
			
			if (extraData != null)
			{
				foreach (string key in extraData.Keys)
				{
					trackingData.Add(key, extraData[key]);
					appsFlyerTrackingData.Add(key, extraData[key]);
				}
			}

			AppsFlyerPluginWrapper.TrackRichEvent(eventName, appsFlyerTrackingData);
			Analytics.CustomEvent(eventName, trackingData);
			FacebookManager.CustomEvent(eventName, trackingData);
			
			//Totals across all saved games
			trackingData = new Dictionary<string, object>();
			trackingData.Add("custId", custID);
			trackingData.Add("Value", perAccountValue);

			appsFlyerTrackingData = new Dictionary<string, string>() ;
			appsFlyerTrackingData.Add("custId", custID);
			appsFlyerTrackingData.Add("SlotNum", Save.currentSlot.ToString());
			appsFlyerTrackingData.Add("Value", perSaveValue.ToString());
			
			Dictionary<string, string> sendDatabaseTrackingData = new Dictionary<string, string>() ;
			sendDatabaseTrackingData.Add("TotalValue", perAccountValue.ToString());
			sendDatabaseTrackingData.Add("SaveFileValue", perSaveValue.ToString());
			sendDatabaseTrackingData.Add("clubid", Club.GetClubDataID(GetCurrentUserClubID()).ToString());
			
			
			if (extraData != null)
			{
				foreach (string key in extraData.Keys)
				{
					trackingData.Add(key, extraData[key]);
					appsFlyerTrackingData.Add(key, extraData[key]);
				}
			}
			AppsFlyerPluginWrapper.TrackRichEvent(eventName + "Total", appsFlyerTrackingData);
			Analytics.CustomEvent(eventName + "Total", trackingData);
			FacebookManager.CustomEvent(eventName + "Total", trackingData);
			
			SendTrackingToDatabase(eventName, sendDatabaseTrackingData);
		}
		
		/// <summary>
		/// Adds action, startdate, custid and slotnum to the caller's dictionary, so the caller
		/// must not already have set those keys and sees them afterwards. The start date comes from
		/// a PlayerPrefs key built from the customer id and slot; Unity's GetInt returns 0 when
		/// that key is absent. The request is posted asynchronously.
		/// </summary>
		public void SendTrackingToDatabase(string eventName, Dictionary<string, string> trackingData)
		{
			int currentSaveFile = Save.currentSlot;
			string custID = PlayerPrefs.GetString("prefservercid");
			int startDate = PlayerPrefs.GetInt("Slot_" + custID + "_" + currentSaveFile);
			trackingData.Add("action", eventName);
			trackingData.Add("startdate", startDate.ToString());
			trackingData.Add("custid", custID);
			trackingData.Add("slotnum", currentSaveFile.ToString());

			AjaxRequest request = new AjaxRequest();
			request.Post(trackingData, new AjaxRequestWWWCallback(SendTrackingToDatabaseCallback));
		}
		
		private void SendTrackingToDatabaseCallback(WWW response)
		{
		}

		/// <summary>
		/// Sends the player's data id and the managed club's data id under the same event name to
		/// the three analytics sinks.
		/// </summary>
		public static void TrackEvent(string eventName, int playerid)
		{
			AppsFlyerPluginWrapper.TrackRichEvent(eventName,		new Dictionary<string, string> {{"PlayerDataID",	PlayerData.GetPlayerDataID(playerid).ToString()},{"ClubDataID",	Club.GetClubDataID(GetCurrentUserClubID()).ToString()}});		
			Analytics.CustomEvent(eventName,		new Dictionary<string, object> 		   {{"PlayerDataID",	PlayerData.GetPlayerDataID(playerid).ToString()},{"ClubDataID",	Club.GetClubDataID(GetCurrentUserClubID()).ToString()}});		
			FacebookManager.CustomEvent(eventName,	new Dictionary<string, object>		   {{"PlayerDataID",	PlayerData.GetPlayerDataID(playerid).ToString()},{"ClubDataID",	Club.GetClubDataID(GetCurrentUserClubID()).ToString()}});		
		}
		/// <summary>
		/// Saves the club image cache through ES2 under a fixed key; any exception is swallowed so
		/// quitting goes ahead even when the save fails.
		/// </summary>
		void OnApplicationQuit ()
		{
			//SM2015-1165 ignore save fail
			try
			{
				ES2.Save(instance.cachedClubImages, "SM2019_club_image_cache");
			}
			catch
			{

			}
		}

		/// <summary>
		/// Passes the pause state to the IronSource ad SDK, which expects to be told when the app
		/// pauses and resumes.
		/// </summary>
		void OnApplicationPause(bool isPaused) {
			IronSource.Agent.onApplicationPause(isPaused);
        }
	}
}
