using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace cyberio
{
	/// <summary>
	/// A button with an on/off state, e.g. a column header sorting up or down. Each click flips
	/// isOn and calls onClick with the new state.
	/// </summary>
	public class ToggleButton : MonoBehaviour
	{
		[Serializable]
		public class ToggleButtonEvent : UnityEvent<bool>
		{
		}

		public ToggleButtonEvent onClick = new ToggleButtonEvent();
		public bool isOn;

		void Awake()
		{
			Button button = GetComponent<Button>();
			if (button == null)
			{
				button = gameObject.AddComponent<Button>();
			}
			button.onClick.AddListener(Toggle);
		}

		private void Toggle()
		{
			isOn = !isOn;
			onClick.Invoke(isOn);
		}
	}
}
