using UnityEngine;
using UnityEngine.SceneManagement;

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

		void OnEnable()
		{
			SceneManager.sceneLoaded += OnSceneLoaded;
		}

		void OnDisable()
		{
			SceneManager.sceneLoaded -= OnSceneLoaded;
		}

		/// <summary>
		/// A competition's winner goes into the trophy cabinet, under the season's starting year.
		/// </summary>
		public void RecordTrophy(string name, short clubID, int year)
		{
			Trophy trophy;
			if (name != null && g_trophies.TryGetValue(name, out trophy))
			{
				trophy.ClubIDs.Add(clubID);
				trophy.Years.Add(year);
			}
		}

		// Back in the menu scene (build index 1) after a match, the career resumes.
		void OnSceneLoaded(Scene scene, LoadSceneMode mode)
		{
			if (instance == this && scene.buildIndex == 1)
			{
				ResumeGameAfterMatch();
			}
		}
	}
}
