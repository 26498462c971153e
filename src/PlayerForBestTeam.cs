/*
 * Holds one entry of a PlayerForBestTeamList: a player with his position, position text, average
 * and club.
 */
namespace cyberio
{
	public class PlayerForBestTeam
	{
		public int playerID;
		public int playerPosition;
		public string posString;
		public float playerAvg;
		public short clubID;
	}
}
