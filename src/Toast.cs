using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace cyberio
{
	/// <summary>
	/// A short message over the screen. The component sits on the scene object "Toast", which stays
	/// active so it can be found by name; its "Panel" child is shown for DISPLAY_SECONDS.
	/// </summary>
	public class Toast : MonoBehaviour
	{
		public const float DISPLAY_SECONDS = 2.5f;

		private Coroutine hideRoutine;

		public void ShowToast(string message)
		{
			GameObject panel = transform.Find("Panel").gameObject;
			panel.transform.Find("Text").GetComponent<Text>().text = message;
			panel.SetActive(true);

			if (hideRoutine != null)
			{
				StopCoroutine(hideRoutine);
			}
			hideRoutine = StartCoroutine(HideAfterDelay(panel));
		}

		private IEnumerator HideAfterDelay(GameObject panel)
		{
			yield return new WaitForSeconds(DISPLAY_SECONDS);
			panel.SetActive(false);
			hideRoutine = null;
		}
	}
}
