using System;
using System.Collections.Generic;

namespace cyberio
{
	/// <summary>
	/// A club's squad: player ids in players[0..NumPlys-1] with the date each joined in
	/// joined[]. Slots past NumPlys hold 0.
	/// </summary>
	public class ClubPlayer
	{
		public int[] players = new int[32];
		public DateTime[] joined = new DateTime[32];
		public short NumPlys;

		/// <summary>
		/// Adds the player to the club's squad (once), creating the squad if needed.
		/// </summary>
		public static void AddPlayer(short clubID, int playerID, DateTime date)
		{
			Dictionary<short, ClubPlayer> squads = Game.instance.g_ClubPlayer;
			if (!squads.ContainsKey(clubID))
			{
				squads.Add(clubID, new ClubPlayer());
			}
			ClubPlayer squad = squads[clubID];
			if (Array.IndexOf(squad.players, playerID, 0, squad.NumPlys) >= 0)
			{
				return;
			}
			if (squad.NumPlys == squad.players.Length)
			{
				Array.Resize(ref squad.players, squad.players.Length * 2);
				Array.Resize(ref squad.joined, squad.joined.Length * 2);
			}
			squad.players[squad.NumPlys] = playerID;
			squad.joined[squad.NumPlys] = date;
			squad.NumPlys++;
		}

		/// <summary>
		/// Removes the player from the club's squad; the later players move up one slot.
		/// </summary>
		public static void RemovePlayer(short clubID, int playerID)
		{
			ClubPlayer squad;
			if (!Game.instance.g_ClubPlayer.TryGetValue(clubID, out squad))
			{
				return;
			}
			int index = Array.IndexOf(squad.players, playerID, 0, squad.NumPlys);
			if (index < 0)
			{
				return;
			}
			for (int i = index; i < squad.NumPlys - 1; i++)
			{
				squad.players[i] = squad.players[i + 1];
				squad.joined[i] = squad.joined[i + 1];
			}
			squad.NumPlys--;
			squad.players[squad.NumPlys] = 0;
			squad.joined[squad.NumPlys] = DateTime.MinValue;
		}

		/// <summary>
		/// A new list of the squad's player ids; empty for a club without a squad.
		/// </summary>
		public static List<int> GetPlayers(short clubID)
		{
			List<int> result = new List<int>();
			ClubPlayer squad;
			if (Game.instance.g_ClubPlayer.TryGetValue(clubID, out squad))
			{
				for (int i = 0; i < squad.NumPlys; i++)
				{
					result.Add(squad.players[i]);
				}
			}
			return result;
		}

		/// <summary>
		/// Orders every squad by current rating, best first, so squad order is rating order.
		/// </summary>
		public static void RefreshRatings()
		{
			foreach (ClubPlayer squad in Game.instance.g_ClubPlayer.Values)
			{
				int count = squad.NumPlys;
				int[] ratings = new int[count];
				for (int i = 0; i < count; i++)
				{
					ratings[i] = (int)Player.GetRating(squad.players[i]);
				}
				// A stable insertion sort keeps players of equal rating in their old order.
				for (int i = 1; i < count; i++)
				{
					int rating = ratings[i];
					int player = squad.players[i];
					DateTime date = squad.joined[i];
					int j = i - 1;
					while (j >= 0 && ratings[j] < rating)
					{
						ratings[j + 1] = ratings[j];
						squad.players[j + 1] = squad.players[j];
						squad.joined[j + 1] = squad.joined[j];
						j--;
					}
					ratings[j + 1] = rating;
					squad.players[j + 1] = player;
					squad.joined[j + 1] = date;
				}
			}
		}
	}
}
