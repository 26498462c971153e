using System;
using UnityEngine;

namespace cyberio
{
	/// <summary>
	/// The squad screen (UI.SCREEN.SQUAD).
	/// </summary>
	public class SquadScreen : MonoBehaviour
	{
		public void DrawSquad(short clubID)
		{
			throw new NotImplementedException();
		}
	}
}
