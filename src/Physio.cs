using System;

namespace cyberio
{
	/// <summary>
	/// The managed club's physio. Each morning he reports the players of the squad whose injury
	/// ended since the day before (Game.g_injuredPlayers) fit again.
	/// </summary>
	public static class Physio
	{
		/// <summary>
		/// True when a player came back, so that the game stops to show the physio's message.
		/// </summary>
		public static bool Process()
		{
			Game game = Game.instance;
			short clubID = Game.GetCurrentUserClubID();
			if (clubID == 0 || game.g_injuredPlayers == null)
			{
				return false;
			}

			DateTime today = game.CurrentDate;
			DateTime yesterday = today.AddDays(-1);
			bool recovered = false;
			foreach (int playerID in Club.GetPlayers(clubID))
			{
				ListDate ends;
				if (!game.g_injuredPlayers.InjuryEnd.TryGetValue(playerID, out ends) || Player.IsInjured(playerID, today))
				{
					continue;
				}
				foreach (DateTime end in ends)
				{
					if (end > yesterday && end <= today)
					{
						Messages.Add(Messages.INJURY_RECOVERED, new object[] { playerID });
						recovered = true;
						break;
					}
				}
			}
			return recovered;
		}
	}
}
