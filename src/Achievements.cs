using UnityEngine;

namespace cyberio
{
	/// <summary>
	/// The user's achievements, kept in PlayerPrefs as 1 once earned.
	/// </summary>
	public static class Achievements
	{
		const string PREF_UPGRADE_STADIUM = "achievementupgradestadium";

		public static void SetUpradeStadium()
		{
			PlayerPrefs.SetInt(PREF_UPGRADE_STADIUM, 1);
			PlayerPrefs.Save();
		}
	}
}
