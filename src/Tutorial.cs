using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace cyberio
{
	/// <summary>
	/// The tutorial overlay (prefab UI/Tutorial): a panel with the current stage's text and the
	/// highlight images that point at what to do. Pref "showtutorial" (1 = on) switches it on;
	/// pref "tutorialstage" keeps the stage across sessions.
	/// </summary>
	public class Tutorial : MonoBehaviour
	{
		class Stage
		{
			public string TextKey;
			public string Highlight;
			public bool WaitForAction;
			public bool WaitForMatch;

			public Stage(string textKey, string highlight, bool waitForAction, bool waitForMatch)
			{
				TextKey = textKey;
				Highlight = highlight;
				WaitForAction = waitForAction;
				WaitForMatch = waitForMatch;
			}
		}

		const string PREF_ENABLED = "showtutorial";
		const string PREF_STAGE = "tutorialstage";

		static readonly Stage[] Stages =
		{
			new Stage("tutorial-welcome", null, false, false),
			new Stage("tutorial-formation", "Formation", true, false),
			new Stage("tutorial-continue", "Continue", false, false),
			new Stage("tutorial-prematch", "PlayMatch", false, true)
		};

		public bool showTutorialOnNextContinue;

		bool skipMatch;
		bool waitingForAction;
		List<GameObject> activeHighlights = new List<GameObject>();

		public bool getEnableTutorial()
		{
			return PlayerPrefs.GetInt(PREF_ENABLED) == 1;
		}

		public void setSkipMatch(bool skip)
		{
			skipMatch = skip;
		}

		/// <summary>
		/// True while the current stage waits for the next match.
		/// </summary>
		public bool getWaitForMatch()
		{
			Stage stage = CurrentStage();
			return stage != null && stage.WaitForMatch;
		}

		/// <summary>
		/// Readies a tutorial made for a scene: nothing highlighted, no action awaited.
		/// </summary>
		public void InitTutorial()
		{
			DisableActiveHighlightImages();
			waitingForAction = false;
		}

		/// <summary>
		/// True at the stage shown on the match day.
		/// </summary>
		public bool isMatchDayTutorial()
		{
			return getWaitForMatch();
		}

		public void GotoNextStage()
		{
			NextStage();
		}

		public bool showPreMatchTutorial()
		{
			return showTutorialOnNextContinue && !skipMatch;
		}

		public void DrawCurrentStage()
		{
			Stage stage = CurrentStage();
			DisableActiveHighlightImages();
			Transform panel = transform.Find("Panel");
			if (stage == null)
			{
				if (panel != null)
				{
					panel.gameObject.SetActive(false);
				}
				waitingForAction = false;
				return;
			}
			gameObject.SetActive(true);
			waitingForAction = stage.WaitForAction;
			if (panel != null)
			{
				panel.gameObject.SetActive(true);
				Transform text = panel.Find("Text");
				if (text != null)
				{
					text.GetComponent<Text>().text = Translation.GetText(stage.TextKey);
				}
				Transform next = panel.Find("NextButton");
				if (next != null)
				{
					// A stage that waits for an action moves on through CompleteAction only.
					next.gameObject.SetActive(!stage.WaitForAction);
					Button button = next.GetComponent<Button>();
					button.onClick.RemoveAllListeners();
					button.onClick.AddListener(delegate ()
					{
						NextStage();
					});
				}
			}
			if (!string.IsNullOrEmpty(stage.Highlight))
			{
				Transform highlight = transform.Find("Highlights/" + stage.Highlight);
				if (highlight != null)
				{
					highlight.gameObject.SetActive(true);
					activeHighlights.Add(highlight.gameObject);
				}
			}
		}

		/// <summary>
		/// True when highlights are showing that no longer point at anything to do.
		/// </summary>
		public bool shouldHideHighlights()
		{
			return activeHighlights.Count > 0 && !waitingForAction;
		}

		public void DisableActiveHighlightImages()
		{
			foreach (GameObject highlight in activeHighlights)
			{
				if (highlight != null)
				{
					highlight.SetActive(false);
				}
			}
			activeHighlights.Clear();
		}

		public bool IsWaitingForAction()
		{
			return getEnableTutorial() && waitingForAction;
		}

		/// <summary>
		/// The player did what the stage asked: on to the next stage.
		/// </summary>
		public void CompleteAction()
		{
			waitingForAction = false;
			NextStage();
		}

		Stage CurrentStage()
		{
			if (!getEnableTutorial())
			{
				return null;
			}
			int index = PlayerPrefs.GetInt(PREF_STAGE);
			return (index >= 0 && index < Stages.Length) ? Stages[index] : null;
		}

		void NextStage()
		{
			int index = PlayerPrefs.GetInt(PREF_STAGE) + 1;
			PlayerPrefs.SetInt(PREF_STAGE, index);
			DisableActiveHighlightImages();
			if (index >= Stages.Length)
			{
				// Done: the tutorial switches itself off.
				PlayerPrefs.SetInt(PREF_ENABLED, 0);
				PlayerPrefs.SetInt(PREF_STAGE, 0);
				showTutorialOnNextContinue = false;
				waitingForAction = false;
				Transform panel = transform.Find("Panel");
				if (panel != null)
				{
					panel.gameObject.SetActive(false);
				}
				return;
			}
			if (Stages[index].WaitForMatch)
			{
				// Shown when the next Continue reaches the match day.
				showTutorialOnNextContinue = true;
				Transform panel = transform.Find("Panel");
				if (panel != null)
				{
					panel.gameObject.SetActive(false);
				}
				return;
			}
			DrawCurrentStage();
		}
	}
}
