using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace cyberio
{
	/// <summary>
	/// The manager screen (UI.SCREEN.MANAGER, "Home"), where every Continue stops: the manager's
	/// name, level and points, the board's confidence and the trophy cabinet (Trophies/ScrollView/
	/// Content holds the hidden "TrophyRow" template; a row per competition with the seasons the
	/// managed club won it). Its buttons open the settings, the manager traits, training and
	/// facilities.
	/// </summary>
	public class ManagerScreen : MonoBehaviour
	{
		private const string ROWS_PATH = "Trophies/ScrollView/Content";
		private const string TEMPLATE_NAME = "TrophyRow";

		public void DrawManagerScreen()
		{
			Game game = Game.instance;
			transform.Find("Title").GetComponent<Text>().text = Translation.GetText("home");
			transform.Find("Manager/Name").GetComponent<Text>().text = ManagerData.GetName(0);
			transform.Find("Manager/Level").GetComponent<Text>().text = Translation.GetText("manager-level") + " " + game.ManagerLevel;
			// The points count towards the next level, while there is one.
			string points = game.ManagerPoints.ToString();
			if (game.ManagerLevel < Constants.CONST_MANAGER_LEVEL_POINTS.Length)
			{
				points += "/" + Constants.CONST_MANAGER_LEVEL_POINTS[game.ManagerLevel];
			}
			transform.Find("Manager/Points").GetComponent<Text>().text = Translation.GetText("manager-points") + " " + points;
			transform.Find("BoardConfidence").GetComponent<Text>().text = Translation.GetText("board-confidence") + " " + game.g_boardConfidencePercentage + "%";

			SetButton("SettingsBtn", "settings", () =>
			{
				ModalController.Instance().ShowSettingsModal();
			});
			SetButton("TraitsBtn", "manager-traits", () =>
			{
				UI.GetInstance().ChangeScreen((int)UI.SCREEN.MANAGER_TRAITS, null);
				UI.screens[(int)UI.SCREEN.MANAGER_TRAITS].GetComponent<ManagerTraitsScreen>().drawManagerTraitsScreen();
			});
			SetButton("TrainingBtn", "training", () =>
			{
				UI.GetInstance().ChangeScreen((int)UI.SCREEN.TRAINING, null);
			});
			SetButton("FacilitiesBtn", "facilities", () =>
			{
				UI.GetInstance().ChangeScreen((int)UI.SCREEN.FACILITIES, null);
			});

			DrawTrophies();
		}

		private void DrawTrophies()
		{
			transform.Find("Trophies/Title").GetComponent<Text>().text = Translation.GetText("trophy-cabinet");
			Transform rows = transform.Find(ROWS_PATH);
			GameObject template = rows.Find(TEMPLATE_NAME).gameObject;

			Helpers.ClearRows(rows, template);

			// A trophy lists each season's winner; the managed club's seasons are shown.
			short clubID = Game.GetCurrentUserClubID();
			template.SetActive(true);
			foreach (Trophy trophy in Game.instance.g_trophies.Values)
			{
				List<string> seasons = new List<string>();
				for (int i = 0; i < trophy.ClubIDs.Count; i++)
				{
					if (trophy.ClubIDs[i] == clubID)
					{
						seasons.Add(trophy.Years[i].ToString());
					}
				}

				GameObject row = Instantiate(template, rows, false);
				row.transform.localScale = template.transform.localScale;
				row.name = trophy.ID;
				row.transform.Find("Name").GetComponent<Text>().text = trophy.Name;
				row.transform.Find("Wins").GetComponent<Text>().text = seasons.Count.ToString();
				row.transform.Find("Seasons").GetComponent<Text>().text = string.Join(", ", seasons.ToArray());
				row.SetActive(true);
			}
			template.SetActive(false);
		}

		private void SetButton(string buttonName, string labelKey, UnityEngine.Events.UnityAction action)
		{
			Button button = transform.Find(buttonName).GetComponent<Button>();
			button.transform.Find("Text").GetComponent<Text>().text = Translation.GetText(labelKey);
			button.onClick.RemoveAllListeners();
			button.onClick.AddListener(action);
		}
	}
}
