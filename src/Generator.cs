using System;
using System.Collections.Generic;
using UnityEngine;

namespace cyberio {
	public class Generator : MonoBehaviour
	{
		public Generator()
		{
		}

		//SM2015-1123
		//This function doesn't generate a new player, it restores a new player and its stats to a previously cleaned up player data slot
		//SM2019-2451 in the case that the age is 0 the player data slot is left as it is
		public static int RollThroughRespawns(int playerid, DateTime thedate, short age, short nationality, int respawnindex)
		{
			int seed = Game.instance.Random.GetSeed();
			// Seeds the shared RNG from the current seed and the inputs, then restores the seed,
			// so later random draws keep their sequence. The seed stays in 0..32767 while the sum
			// is non-negative.
			Game.instance.Random.SetSeed((seed + playerid + age + nationality) * 1234 % 32768);
			if (PlayerData.PlayerExists(playerid) && age > 0 && nationality > 0)
			{
				// SM2019-3921 more realistic dob generations
				DateTime dob = GetPlayerDOB(thedate, age);
				short thisnationality = nationality;
				byte potential = PlayerData.GetPotential(playerid);
				// Starting rating depends on potential: 85 or more gives 75, 75 to 84 gives 70, 70
				// to 74 gives 65, and below 70 gives 60.
				byte rating = 60;
				if (potential >= 85)
				{
					rating = 75;
				}
				else if (potential >= 75)
				{
					rating = 70;
				}
				else if (potential >= 70)
				{
					rating = 65;
				}

				//Enhanced for new master archive respawn system
				Game.instance.g_PlayerData[respawnindex].CountryDataID = thisnationality;
				Game.instance.g_PlayerData[respawnindex].Rating = rating;
				Game.instance.g_PlayerData[respawnindex].DateOfBirth = dob;
				Game.instance.g_PlayerData[respawnindex].SpecialChars = false;
				Game.instance.g_PlayerData[respawnindex].Potential = potential;
				Game.instance.g_PlayerData[respawnindex].InDecline = false;
				Game.instance.g_PlayerData[respawnindex].Status = 2;
			}

			Game.instance.Random.SetSeed(seed);
			return respawnindex;
		}

		public static void VIPRespawn() 
		{
		}

		/// <summary>
		/// Builds a fresh PlayerData copying playerid's appearance and traits. It returns the index
		/// used, or 0 when nothing was done.
		/// </summary>
		public static int RespawnPlayer(int playerid, DateTime thedate, int age, int nationality, int respawnindex)
		{
			int seed = Game.instance.Random.GetSeed();
			Game.instance.Random.SetSeed((seed + playerid + age + nationality) * 1234 % 32768);
			int thisrespawnindex = 0;
			if (PlayerData.PlayerExists(playerid) && age > 0 && nationality > 0)
			{
				// SM2019-3921 more realistic dob generations
				DateTime dob = GetPlayerDOB(thedate, age);
				int thisnationality = nationality;
				int potential = PlayerData.GetPotential(playerid);
				int rating = 60;
				if (potential >= 85)
				{
					rating = 75;
				}
				else if (potential >= 75)
				{
					rating = 70;
				}
				else if (potential >= 70)
				{
					rating = 65;
				}	

				// SM2019-2261 respawnPlayer now returns the actual index they are respawned to and takes a suggested index as a input param
				if (respawnindex != -1) 
				{ 
					thisrespawnindex = respawnindex;
				}
				else
				{
					thisrespawnindex = Game.instance.g_PlayerData_NextPlayerID;
					Game.instance.g_PlayerData_NextPlayerID++;
				}
				
				//SM2015-1146 created new FillPlayerData232() functions for 3 submethods
				string[] thisplayerdata = new string[] {string.Empty, string.Empty, string.Empty,
				                                        PlayerData.GetPosition(playerid).ToString(), PlayerData.GetPreferredPosition(playerid).ToString(),
				                                        thisnationality.ToString(), rating.ToString(), Extensions.GetEpochSeconds(dob).ToString(),
				                                        PlayerData.GetFoot(playerid).ToString(), string.Empty, 
				                                        PlayerData.GetHeight(playerid).ToString(), PlayerData.GetWeight(playerid).ToString(), 
				                                        PlayerData.GetPotential(playerid).ToString(), string.Empty, PlayerData.GetDescription(playerid).ToString(), string.Empty, 
				                                        thisrespawnindex.ToString(), PlayerData.GetHairColour(playerid).ToString(), PlayerData.GetHairStyle(playerid).ToString(), 
				                                        PlayerData.GetSkinColour(playerid).ToString(), PlayerData.GetFacialHair(playerid).ToString()};

				Game.instance.g_PlayerData[thisrespawnindex] = new PlayerData(true);
				Game.instance.g_PlayerData[thisrespawnindex].FillPlayerData(thisplayerdata);
				Game.instance.g_PlayerData[thisrespawnindex].FillPlayerData2(thisplayerdata);
				Game.instance.g_PlayerData[thisrespawnindex].FillPlayerData3(thisplayerdata);
				//Previously PlayerData.GetAttributesRank assignment erroring no dictionary for attributevotes and attribute rank.
				if (PlayerData.GetAttributesRank(playerid) != null && PlayerData.GetAttributesRank(playerid) != string.Empty)
				{
					Game.instance.g_PlayerData[thisrespawnindex].SetAttributeData(new string[] {string.Empty, PlayerData.GetAttributesRankVotes(playerid).ToString(), PlayerData.GetAttributesRank(playerid).ToString()});
				}
				
				Game.instance.g_PlayerData[thisrespawnindex].GeneratedPotential = Player.GetPotential(playerid); //new: copy the original potential.
				Game.instance.g_PlayerData[thisrespawnindex].CacheRating = (byte)rating;
				Game.instance.g_PlayerData[thisrespawnindex].Status = 2;

				// SM2019-444 reset multi-seasons-needed values of respawned players
				Game.instance.g_PlayerData[thisrespawnindex].RespawnDate = thedate;

				//SM2019-10614 set respawned player as respawned (only protects against double respawn due to ordering list. will not respawn more than once for now.)
				Game.instance.g_PlayerData[playerid].IsRespawned = true;
			}

			Game.instance.Random.SetSeed(seed);
			return thisrespawnindex;
		}

		/// <summary>
		/// Birth date is age years before the given date, minus up to a year of random days. For
		/// example, age 20 on 1 Jul gives a date up to one year before 1 Jul twenty years earlier.
		/// </summary>
		public static DateTime GetPlayerDOB(DateTime playerdob, int age)
		{
			DateTime returndate = playerdob;
			returndate = returndate.AddYears(-age);

			if (DateTime.IsLeapYear(returndate.Year))
			{
				returndate = returndate.AddDays(-Game.instance.Random.GetRand(365));
			}
			else
			{
				returndate = returndate.AddDays(-Game.instance.Random.GetRand(364));
			}
			
			return returndate;
		}
		
		/// <summary>
		/// Returns "forename,surname,0", drawn from existing players below firstRespawnPlayerId
		/// with the same country and no special characters. It falls back to John or Smith when
		/// none is found.
		/// </summary>
		public static string GetPlayerName(int playerid, DateTime dob, int countrydataid)
		{ 
			string returnvalue = string.Empty;

			int seed = Game.instance.Random.GetSeed();
			// The seed comes from player and birth date, so the same inputs always give the same
			// name.
			Game.instance.Random.SetSeed(((int)(playerid + Extensions.GetEpochSeconds(dob)) * 1234) % 32768);

			//Updated 2015-1068 to the most recent set of vip players
			Dictionary<int, PlayerData> players = Game.instance.g_PlayerData;
			int firstGenPlayerId = Game.instance.g_player_respawnprofile.firstRespawnPlayerId;
			// firstRespawnPlayerId must be above 0, or the modulo throws. Index 0 is never used.
			int playerData = Game.instance.Random.GetRand() % firstGenPlayerId;
			bool found = false;

			for (int i = 0; i < firstGenPlayerId; i++) 
			{
				if (playerData > 0 && 
				    PlayerData.PlayerExists(playerData) && 
				    players[playerData].CountryDataID == countrydataid &&
					players[playerData].SpecialChars == false &&
				    players[playerData].Forename != string.Empty) 
				{
					//SM2015-1.6.2
					returnvalue += players[playerData].Forename + ",";
					found = true;
					break;
				}
				// Scans forward from the random start and wraps around, so each ID is checked at
				// most once.
				playerData = (playerData + 1) % firstGenPlayerId;
			}
			if (!found) {
				returnvalue += "John,";
			}

			playerData = Game.instance.Random.GetRand() % firstGenPlayerId;
			found = false;

			for (int i = 0; i < firstGenPlayerId; i++) 
			{
				if (playerData > 0 && 
				    PlayerData.PlayerExists(playerData) && 
				    players[playerData].CountryDataID == countrydataid &&
				    players[playerData].SpecialChars == false &&
				    players[playerData].Surname != string.Empty) 
				{
					returnvalue += players[playerData].Surname + ",";
					found = true;
					break;
				}
				playerData = (playerData + 1) % firstGenPlayerId;
			}
			if (!found) {
				returnvalue += "Smith,";
			}
			
			returnvalue += "0";
			
			Game.instance.Random.SetSeed(seed);
			
			return returnvalue;
		}
	}
}
