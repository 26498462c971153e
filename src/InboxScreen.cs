using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace cyberio
{
	/// <summary>
	/// The managed club's messages: a list of rows (date and first line, oldest first) and the
	/// chosen message in full, with a button that opens what the message announces. It draws into
	/// the inbox screen or into the inbox message modal; both have the same layout under
	/// "BottomPanel".
	/// </summary>
	public class InboxScreen : MonoBehaviour
	{
		public const int SUMMARY_LENGTH = 60;
		private const string LIST_PATH = "BottomPanel/Inbox/InboxContainer/ScrollView/Content";
		private const string CONTENT_PATH = "BottomPanel/Inbox/MessageContainer";
		private const string VIEW_PATH = "BottomPanel/Buttons/ViewBtn";

		public void DrawInbox(GameObject root, int selectedMsgID, bool isModal)
		{
			List<Message> messages = Game.instance.ManagedClub[Game.instance.g_currUser].messages;
			CultureInfo culture = CultureInfo.CreateSpecificCulture(Helpers.GetLocale());

			// The modal sets its own headings.
			if (!isModal)
			{
				root.transform.Find("BottomPanel/Inbox/InboxContainer/Inbox/Text").GetComponent<Text>().text = Translation.GetText("inbox");
			}

			Transform list = root.transform.Find(LIST_PATH);
			GameObject template = list.Find("MessageRow").gameObject;
			template.SetActive(false);
			foreach (Transform child in list)
			{
				if (child.gameObject != template)
				{
					Destroy(child.gameObject);
				}
			}

			for (int i = 0; i < messages.Count; i++)
			{
				Message message = messages[i];
				GameObject row = Instantiate(template, list, false);
				row.name = "Message" + i;
				row.transform.Find("Date").GetComponent<Text>().text = message.Date.ToString("ddd dd MMM yyyy", culture);
				row.transform.Find("Text").GetComponent<Text>().text = Summary(message.Text);
				row.transform.Find("Selected").gameObject.SetActive(i == selectedMsgID);

				// On the screen a message opens in the message pop-up; in the pop-up it is shown there.
				int msgID = i;
				row.GetComponent<Button>().onClick.AddListener(() =>
				{
					if (isModal)
					{
						SelectMessage(root, msgID);
					}
					else
					{
						ModalController.Instance().showInboxModal(msgID);
					}
				});
				row.SetActive(true);
			}
		}

		/// <summary>
		/// The message in full; an id outside the list clears the panel.
		/// </summary>
		public void DisplayMessageContent(GameObject root, int msgID)
		{
			List<Message> messages = Game.instance.ManagedClub[Game.instance.g_currUser].messages;
			Transform content = root.transform.Find(CONTENT_PATH);
			Text date = content.Find("Date").GetComponent<Text>();
			Text text = content.Find("Text").GetComponent<Text>();

			if (msgID < 0 || msgID >= messages.Count)
			{
				date.text = string.Empty;
				text.text = string.Empty;
				DrawViewButton(root, null);
				return;
			}

			CultureInfo culture = CultureInfo.CreateSpecificCulture(Helpers.GetLocale());
			date.text = messages[msgID].Date.ToString("ddd dd MMM yyyy", culture);
			text.text = messages[msgID].Text;
			DrawViewButton(root, GetViewAction(messages[msgID]));
		}

		private static void DrawViewButton(GameObject root, UnityAction view)
		{
			Button button = root.transform.Find(VIEW_PATH).GetComponent<Button>();
			button.onClick.RemoveAllListeners();
			button.gameObject.SetActive(view != null);
			if (view != null)
			{
				button.transform.Find("Text").GetComponent<Text>().text = Translation.GetText("view");
				button.onClick.AddListener(view);
			}
		}

		/// <summary>
		/// What the message announces: the match day's opposition report, the Team of the Month or
		/// the Team of the Season (the team sent with it; from a loaded save, the one kept under its
		/// month or its season's first year). Null for the other messages.
		/// </summary>
		private static UnityAction GetViewAction(Message message)
		{
			Dictionary<int, BestTeamDictionary> teams = Game.instance.g_TeamOfTheMonth;
			BestTeamDictionary team = message.Params.Length > 0 ? message.Params[0] as BestTeamDictionary : null;
			switch (message.Type)
			{
				case 1009:
					short home = Convert.ToInt16(message.Params[0]);
					short opponent = home == Game.GetCurrentUserClubID() ? Convert.ToInt16(message.Params[1]) : home;
					return () => ModalController.Instance().ShowNextMatchPreviewModal(opponent, message.Params);
				case 904:
					DateTime month = message.Date.AddDays(-28);
					if (team != null || teams.TryGetValue(month.Month, out team))
					{
						return () => ModalController.Instance().showTeamOfTheMonth(team, month);
					}
					break;
				case 1004:
					if (team != null || teams.TryGetValue(message.Date.Year - 1, out team))
					{
						return () => ModalController.Instance().showTeamOfTheSeason(team);
					}
					break;
			}
			return null;
		}

		private void SelectMessage(GameObject root, int msgID)
		{
			foreach (Transform row in root.transform.Find(LIST_PATH))
			{
				if (row.name.StartsWith("Message") && row.name != "MessageRow")
				{
					row.Find("Selected").gameObject.SetActive(row.name == "Message" + msgID);
				}
			}
			DisplayMessageContent(root, msgID);
		}

		// The first line, cut to SUMMARY_LENGTH characters.
		private static string Summary(string text)
		{
			if (string.IsNullOrEmpty(text))
			{
				return string.Empty;
			}

			string firstLine = text.Split('\n')[0];
			return firstLine.Length > SUMMARY_LENGTH ? firstLine.Substring(0, SUMMARY_LENGTH) + "..." : firstLine;
		}
	}
}
