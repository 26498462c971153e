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
