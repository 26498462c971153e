using UnityEngine;

namespace cyberio
{
	/// <summary>
	/// The match scene's camera rig: which camera the match is seen through.
	/// </summary>
	public class MatchCameraController : MonoBehaviour
	{
		public static MatchCameraController instance;

		public CameraTypes currentCamType = CameraTypes.TV_CAM;

		void Awake()
		{
			instance = this;
		}

		void OnDestroy()
		{
			if (instance == this)
			{
				instance = null;
			}
		}
	}
}
