using UnityEngine;
using UnityEngine.UI;

namespace cyberio
{
	/// <summary>
	/// The beta tester's bug report modal: a text field with a submit button. Reports are sent
	/// through Help.SubmitBug, marked "BETA: ".
	/// </summary>
	public class HelpSubmitBetaBugReport : MonoBehaviour
	{
		void Awake()
		{
			Button submitBtn = transform.Find("BottomPanel/InputField/SubmitBtn").GetComponent<Button>();
			submitBtn.onClick.AddListener(() =>
			{
				InputField input = transform.Find("BottomPanel/InputField").GetComponent<InputField>();
				if (input.text.Trim().Length == 0)
				{
					new Help().SubmitBug(input.text);
					return;
				}
				new Help().SubmitBug("BETA: " + input.text);
				ModalController.Instance().CloseModal();
			});
		}

		public void DefaultToReportBug(string message)
		{
			transform.Find("BottomPanel/InputField").GetComponent<InputField>().text = message;
		}
	}
}
