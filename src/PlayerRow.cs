using UnityEngine;

namespace cyberio
{
	/// <summary>
	/// The player a squad list row shows, read back when the rows are sorted.
	/// </summary>
	public class PlayerRow : MonoBehaviour
	{
		public int playerID;
		public int playerPosition;
		public bool onLoan;
	}
}
