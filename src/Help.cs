using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace cyberio
{
	/// <summary>
	/// The help modal: a menu (FAQ, bug report), the bug report form and the support replies.
	/// SubmitBug also serves without a modal (new Help()), so it uses none of the views.
	/// </summary>
	public class Help : MonoBehaviour
	{
		private const string MENU_PATH = "BottomPanel/HelpMenu/HelpPanel/HelpMenuView/HelpInfoPanel";

		private HelpSubmitBugView submitBugView;
		private HelpSupportTicketView supportTicketView;
		private HelpModel model;

		public void Init(HelpSubmitBugView submitBugView, HelpSupportTicketView supportTicketView, HelpModel model)
		{
			this.submitBugView = submitBugView;
			this.supportTicketView = supportTicketView;
			this.model = model;

			Button bugReportBtn = transform.Find(MENU_PATH + "/BugReportBtn").GetComponent<Button>();
			bugReportBtn.onClick.RemoveAllListeners();
			bugReportBtn.onClick.AddListener(ShowBugReport);

			Button faqBtn = transform.Find(MENU_PATH + "/FaqBtn").GetComponent<Button>();
			faqBtn.onClick.RemoveAllListeners();
			faqBtn.onClick.AddListener(() =>
			{
				ModalController.Instance().ShowHelpText(gameObject, this.model.faqSection);
			});

			Button submitBtn = submitBugView.SubmitButton;
			submitBtn.onClick.RemoveAllListeners();
			submitBtn.onClick.AddListener(() =>
			{
				SubmitBug(this.submitBugView.GetMessage());
				this.submitBugView.SetMessage(string.Empty);
			});

			// Replies are shown only while some are unread.
			supportTicketView.Show(Game.instance.NumUnreadSupportMsgs > 0);
		}

		/// <summary>
		/// Opens the bug report form with the message already filled in.
		/// </summary>
		public void DefaultToReportBug(string message)
		{
			ShowBugReport();
			submitBugView.SetMessage(message);
		}

		/// <summary>
		/// Sends the report to the game server (action "submitbug"); a toast confirms it.
		/// </summary>
		public void SubmitBug(string message)
		{
			if (message == null || message.Trim().Length == 0)
			{
				Helpers.ShowToast(Translation.GetText("bug-enter-your-bug-report"));
				return;
			}

			AjaxRequest request = Game.instance.gameObject.AddComponent<AjaxRequest>();
			Dictionary<string, string> param = new Dictionary<string, string>();
			param.Add("action", "submitbug");
			param.Add("custid", PlayerPrefs.GetString("prefservercid"));
			param.Add("message", message);
			param.Add("appversion", Application.version);
			request.Post(param, delegate (WWW response)
			{
				Helpers.ShowToast(Translation.GetText("bug-report-sent"));
			});
		}

		private void ShowBugReport()
		{
			submitBugView.Show(true);
			supportTicketView.Show(false);
		}
	}
}
