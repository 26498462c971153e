// Stand-in for the engine's UnityEngine.EventSystems: the UI components' base (UIBehaviour), the event
// data, and EventTrigger, whose entries run when a touch (TestScreen.Tap) reaches their object.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.EventSystems
{
	public abstract class UIBehaviour : MonoBehaviour { }

	public class BaseEventData { }

	public enum EventTriggerType { PointerEnter = 0, PointerExit = 1, PointerDown = 2, PointerUp = 3, PointerClick = 4, Drag = 5, Drop = 6, Scroll = 7, UpdateSelected = 8, Select = 9, Deselect = 10, Move = 11, InitializePotentialDrag = 12, BeginDrag = 13, EndDrag = 14, Submit = 15, Cancel = 16 }

	public class EventTrigger : MonoBehaviour
	{
		public class TriggerEvent : UnityEvent<BaseEventData> { }
		public class Entry
		{
			public EventTriggerType eventID = EventTriggerType.PointerClick;
			public TriggerEvent callback = new TriggerEvent();
		}

		public List<Entry> triggers = new List<Entry>();

		// Runs the entries for one event, in order, as the event system does.
		internal void Execute(EventTriggerType id, BaseEventData data)
		{
			foreach (var e in triggers.ToList()) if (e.eventID == id) e.callback.Invoke(data);
		}

		// A copy keeps its entries but not the listeners added at run time, as in the engine.
		internal override void OnCloned()
		{
			triggers = triggers.Select(e => new Entry { eventID = e.eventID }).ToList();
		}
	}
}
