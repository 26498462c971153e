using UnityEngine;

namespace cyberio
{
	/// <summary>
	/// The support replies part of the help modal.
	/// </summary>
	public class HelpSupportTicketView : MonoBehaviour
	{
		public void Show(bool visible)
		{
			gameObject.SetActive(visible);
		}
	}
}
