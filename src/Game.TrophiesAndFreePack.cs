using System;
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

		// A free pack is given again this many hours after the last one, as "freepack-time" tells.
		public const int FREE_PACK_HOURS = 4;

		/// <summary>
		/// The free pack's state from the time the last one was given: available once
		/// FREE_PACK_HOURS have passed on the server's clock, waited for before.
		/// </summary>
		public void SetFreePackState()
		{
			freePackState = IsFreePackDue(freePackDate) ? PackState.PackAvailable : PackState.WaitForNextPack;
		}

		/// <summary>
		/// Whether a pack last given at packDate (Unix seconds, server time) may be given again.
		/// </summary>
		public bool IsFreePackDue(int packDate)
		{
			int serverNow = (int)(DateTime.UtcNow - epochStart).TotalSeconds + serverTimeDifference;
			return serverNow >= packDate + FREE_PACK_HOURS * 3600;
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
