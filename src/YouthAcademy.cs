namespace cyberio
{
	/// <summary>
	/// The managed club's youth academy: the players asked of it (Game.g_RequiredYouthPlayer)
	/// and those it has brought into the squad (Game.g_PromotedYouthPlayers).
	/// </summary>
	public static class YouthAcademy
	{
		public static void ClearYouthPlayersList()
		{
			Game game = Game.instance;
			game.g_RequiredYouthPlayer.Clear();
			game.g_PromotedYouthPlayers.Clear();
			game.g_NewPromotedYouthPlayers = 0;
		}

		/// <summary>
		/// Daily: each youth player who is due joins the squad.
		/// </summary>
		public static void Process()
		{
			Game game = Game.instance;
			ManagedClub club = Game.GetCurrentUserClub(game.g_currUser);
			if (club == null || club.ClubID == 0)
			{
				return;
			}
			for (int i = 0; i < game.g_RequiredYouthPlayer.Count; i++)
			{
				RequiredYouthPlayer required = game.g_RequiredYouthPlayer[i];
				if (required.Date > game.CurrentDate)
				{
					continue;
				}
				int positionIndex = (required.PositionIndex >= 0 && required.PositionIndex < 3) ? required.PositionIndex : game.Random.GetRand() % 3;
				int playerId = Transfers.giveRespawnToManagedClub(club.ClubID, Constants.outfieldPos[positionIndex]);
				game.g_PromotedYouthPlayers.Add(playerId);
				game.g_NewPromotedYouthPlayers++;
				Messages.Add(Messages.YOUTH_PLAYER_PROMOTED, new object[] { playerId });
				game.g_RequiredYouthPlayer.RemoveAt(i);
				i--;
			}
		}
	}
}
