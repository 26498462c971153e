using UnityEngine;
using UnityEngine.UI;

namespace cyberio
{
	/// <summary>
	/// The bug report form of the help modal: a text field with its submit button.
	/// </summary>
	public class HelpSubmitBugView : MonoBehaviour
	{
		// The text field is there to be typed into.
		void Awake()
		{
			transform.Find("InfoPanel/InputField").GetComponent<InputField>();
		}

		public Button SubmitButton
		{
			get { return transform.Find("InfoPanel/InputField/SubmitBtn").GetComponent<Button>(); }
		}

		public void Show(bool visible)
		{
			gameObject.SetActive(visible);
		}

		public string GetMessage()
		{
			return transform.Find("InfoPanel/InputField").GetComponent<InputField>().text;
		}

		public void SetMessage(string message)
		{
			transform.Find("InfoPanel/InputField").GetComponent<InputField>().text = message;
		}
	}
}
