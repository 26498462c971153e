/*
 * One league's best player, as BestPlayerDictionary stores it under that league's index.
 */
namespace cyberio
{
	public class BestPlayer
	{
		public int playerID;
		public short clubID;
		public int averagePoints;
		public string leagueName;
	}
}
