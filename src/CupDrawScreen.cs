using System;
using UnityEngine;

namespace cyberio
{
	/// <summary>
	/// The cup and continental draw screen (UI.SCREEN.CUP_DRAW). compid is the continental
	/// competition whose draw is on show, -1 for none.
	/// </summary>
	public class CupDrawScreen : MonoBehaviour
	{
		public int compid = -1;

		public void finishContinentalDraw()
		{
			throw new NotImplementedException();
		}
	}
}
