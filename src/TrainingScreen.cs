using System;
using UnityEngine;

namespace cyberio
{
	/// <summary>
	/// The training screen.
	/// </summary>
	public class TrainingScreen : MonoBehaviour
	{
		/// <summary>
		/// The attributes a drill trains, as one line of translated names.
		/// </summary>
		public static string getDrillAttributesString(int trainingDrillId)
		{
			throw new NotImplementedException();
		}
	}
}
