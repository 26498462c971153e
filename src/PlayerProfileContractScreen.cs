using System;
using UnityEngine;

namespace cyberio
{
	/// <summary>
	/// The contract offer page of the player profile.
	/// </summary>
	public class PlayerProfileContractScreen : MonoBehaviour
	{
		public void RefreshContractWageDemandsPanel()
		{
			throw new NotImplementedException();
		}
	}
}
