using UnityEngine;

namespace cyberio
{
	/// <summary>
	/// Builds the match stadium under "PitchExtras". The materials are shared between matches and
	/// cleared when the game returns from the match scene.
	/// </summary>
	public class StadiumGenerator : MonoBehaviour
	{
		public static Material seatsMaterial;
		public static Material seatsMaterialAway;
		public static Material crowdMaterial;
		public static Material pitchMaterial;
	}
}
