// Stand-in for the engine's UI controls (UnityEngine.UI Selectable, Button, Toggle, Slider, InputField,
// Dropdown): plain components that keep what the scripts set. Setting a Toggle's isOn, a Slider's value,
// an InputField's text or a Dropdown's value fires onValueChanged when the value changes, as in the
// engine; a touch (TestScreen.Tap) clicks a Button or flips a Toggle. A copy (Instantiate) gets events of
// its own, without the listeners added at run time, as in the engine.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class Selectable : UIBehaviour
	{
		public enum Transition { None, ColorTint, SpriteSwap, Animation }
		public bool interactable { get; set; } = true;
		public Transition transition { get; set; } = Transition.ColorTint;
	}

	public class Button : Selectable
	{
		public class ButtonClickedEvent : UnityEvent { }
		public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
		internal override void OnCloned() { onClick = new ButtonClickedEvent(); }
	}

	public class Toggle : Selectable
	{
		public class ToggleEvent : UnityEvent<bool> { }
		public ToggleEvent onValueChanged = new ToggleEvent();
		bool isOnValue = true;
		public bool isOn
		{
			get { return isOnValue; }
			set
			{
				if (value == isOnValue) return;
				isOnValue = value;
				onValueChanged.Invoke(value);
			}
		}
		internal override void OnCloned() { onValueChanged = new ToggleEvent(); }
	}

	public class Slider : Selectable
	{
		public class SliderEvent : UnityEvent<float> { }
		public SliderEvent onValueChanged { get; set; } = new SliderEvent();
		public float minValue { get; set; }
		public float maxValue { get; set; } = 1f;
		// Not clamped to the range: the scene, which would give the range, is not written, and a
		// placeholder's 0..1 would cut off what the scripts set.
		float valueValue;
		public float value
		{
			get { return valueValue; }
			set
			{
				if (value == valueValue) return;
				valueValue = value;
				onValueChanged.Invoke(value);
			}
		}
		internal override void OnCloned() { onValueChanged = new SliderEvent(); }
	}

	public class InputField : Selectable
	{
		public class OnChangeEvent : UnityEvent<string> { }
		public class SubmitEvent : UnityEvent<string> { }
		public OnChangeEvent onValueChanged { get; set; } = new OnChangeEvent();
		public SubmitEvent onEndEdit { get; set; } = new SubmitEvent();
		string textValue = "";
		public string text
		{
			get { return textValue; }
			set
			{
				value = value ?? "";
				if (value == textValue) return;
				textValue = value;
				onValueChanged.Invoke(value);
			}
		}
		internal override void OnCloned() { onValueChanged = new OnChangeEvent(); onEndEdit = new SubmitEvent(); }
	}

	public class Dropdown : Selectable
	{
		public class DropdownEvent : UnityEvent<int> { }
		public class OptionData
		{
			public string text { get; set; }
			public Sprite image { get; set; }
			public OptionData() { }
			public OptionData(string text) { this.text = text; }
		}
		public DropdownEvent onValueChanged { get; set; } = new DropdownEvent();
		public List<OptionData> options { get; set; } = new List<OptionData>();
		int valueValue;
		// As in the engine: kept within the options, and unchanged (with no event) when there are none.
		public int value
		{
			get { return valueValue; }
			set
			{
				if (value == valueValue || options.Count == 0) return;
				valueValue = Mathf.Clamp(value, 0, options.Count - 1);
				onValueChanged.Invoke(valueValue);
			}
		}
		public void ClearOptions() { options.Clear(); valueValue = 0; }
		public void AddOptions(List<string> options) { this.options.AddRange(options.Select(o => new OptionData(o))); }
		internal override void OnCloned()
		{
			onValueChanged = new DropdownEvent();
			options = options.Select(o => new OptionData(o.text) { image = o.image }).ToList();
		}
	}
}
