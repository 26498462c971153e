// Stand-in for the engine's UnityEngine.Events: UnityEvent and UnityEvent<T0> with the listeners that the
// scripts add at run time, really called on Invoke, and the UnityAction delegates.
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);

	public class UnityEvent
	{
		readonly List<UnityAction> listeners = new List<UnityAction>();
		public void AddListener(UnityAction call) { listeners.Add(call); }
		public void RemoveListener(UnityAction call) { listeners.RemoveAll(l => l == call); }
		public void RemoveAllListeners() { listeners.Clear(); }
		// As in the engine, the listeners are those there when Invoke starts.
		public void Invoke() { foreach (var l in listeners.ToArray()) l(); }
	}

	public abstract class UnityEvent<T0>
	{
		readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();
		public void AddListener(UnityAction<T0> call) { listeners.Add(call); }
		public void RemoveListener(UnityAction<T0> call) { listeners.RemoveAll(l => l == call); }
		public void RemoveAllListeners() { listeners.Clear(); }
		public void Invoke(T0 arg0) { foreach (var l in listeners.ToArray()) l(arg0); }
	}
}
