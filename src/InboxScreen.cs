using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

namespace cyberio
{
	/// <summary>
	/// The managed club's messages: a list of rows (date and first line, oldest first) and the
	/// chosen message in full. It draws into the inbox screen or into the inbox message modal; both
	/// have the same layout under "BottomPanel/Inbox".
	/// </summary>
	public class InboxScreen : MonoBehaviour
	{
		public const int SUMMARY_LENGTH = 60;
		private const string LIST_PATH = "BottomPanel/Inbox/InboxContainer/ScrollView/Content";
		private const string CONTENT_PATH = "BottomPanel/Inbox/MessageContainer";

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

				int msgID = i;
				row.GetComponent<Button>().onClick.AddListener(() =>
				{
					SelectMessage(root, msgID);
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
				return;
			}

			CultureInfo culture = CultureInfo.CreateSpecificCulture(Helpers.GetLocale());
			date.text = messages[msgID].Date.ToString("ddd dd MMM yyyy", culture);
			text.text = messages[msgID].Text;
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
