using System.Collections.Generic;

namespace cyberio
{
	/// <summary>
	/// What respawning needs to know about the player table: player ids below
	/// firstRespawnPlayerId belong to the database, ids from it on were generated in the game.
	/// </summary>
	public class PlayerRespawnProfile
	{
		public int firstRespawnPlayerId;

		/// <summary>
		/// Sets firstRespawnPlayerId once, to one above the highest id of a database player
		/// (status 0). Generated players carry status 2 and retired ones status 1.
		/// </summary>
		public void FillRespawnProfile()
		{
			if (firstRespawnPlayerId > 0)
			{
				return;
			}
			int highest = 0;
			foreach (KeyValuePair<int, PlayerData> kvp in Game.instance.g_PlayerData)
			{
				if (kvp.Value != null && kvp.Value.Status == 0 && kvp.Key > highest)
				{
					highest = kvp.Key;
				}
			}
			if (highest == 0)
			{
				highest = Game.instance.g_PlayerData_NextPlayerID - 1;
			}
			// Never 0, since Generator.GetPlayerName takes a modulo by it.
			firstRespawnPlayerId = highest > 0 ? highest + 1 : 1;
		}
	}
}
