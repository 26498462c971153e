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

		/// <summary>
		/// Builds the club's ground for the match: the shared materials are made once (the seats in
		/// the club's colours), the crowd is shown or not, and the stands under construction too.
		/// </summary>
		public void GenerateStadium(short clubID, bool showCrowd, bool showConstruction)
		{
			Club club = Game.instance.g_ClubData[clubID];
			if (seatsMaterial == null)
			{
				seatsMaterial = new Material(Shader.Find("Standard")) { color = club.HomeColour1 };
				seatsMaterialAway = new Material(Shader.Find("Standard")) { color = club.AwayColour1 };
				crowdMaterial = new Material(Shader.Find("Standard"));
				pitchMaterial = new Material(Shader.Find("Standard")) { color = Color.green };
			}
			transform.Find("Crowd").gameObject.SetActive(showCrowd);
			transform.Find("Construction").gameObject.SetActive(showConstruction);
		}

		public void HideStandLowerLevelRoof()
		{
			transform.Find("LowerLevelRoof").gameObject.SetActive(false);
		}
	}
}
