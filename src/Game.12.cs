using UnityEngine;

namespace cyberio
{
	public partial class Game : MonoBehaviour
	{
		/// <summary>
		/// The screens that the sync reply checks for, numbered as UI.SCREEN.
		/// </summary>
		public enum Screen
		{
			StartScreen = (int)UI.SCREEN.START,
			ManagerScreen = (int)UI.SCREEN.MANAGER
		}
	}
}
