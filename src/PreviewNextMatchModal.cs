using System;
using UnityEngine;

namespace cyberio
{
	/// <summary>
	/// The scout report on the next opponent, shown in the opposition report modal.
	/// </summary>
	public class PreviewNextMatchModal : MonoBehaviour
	{
		public void DrawNextMatchPreview(int oppositionClubID, object[] parameters)
		{
			throw new NotImplementedException();
		}
	}
}
