// Stand-in for the engine's Component, Behaviour and MonoBehaviour: the messages (Awake, OnEnable, Start,
// Update, LateUpdate, OnDisable, OnDestroy) called as the engine calls them, coroutines and Invoke.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Component : Object
	{
		GameObject owner;
		internal bool awoken, started, enabledCalled;

		internal void SetOwner(GameObject go) { owner = go; }
		public GameObject gameObject { get { return owner; } }
		public Transform transform { get { return owner.transform; } }
		public string tag { get { return owner.tag; } set { owner.tag = value; } }
		public override string name { get { return owner?.name; } set { if (owner != null) owner.name = value; } }

		public T GetComponent<T>() { return owner.GetComponent<T>(); }
		public Component GetComponent(Type type) { return owner.GetComponent(type); }
		public bool TryGetComponent<T>(out T component) { return owner.TryGetComponent(out component); }
		public T[] GetComponents<T>() { return owner.GetComponents<T>(); }
		public T GetComponentInChildren<T>(bool includeInactive = false) { return owner.GetComponentInChildren<T>(includeInactive); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return owner.GetComponentsInChildren<T>(includeInactive); }
		public T GetComponentInParent<T>() { return owner.GetComponentInParent<T>(); }
		public T[] GetComponentsInParent<T>(bool includeInactive = false) { return owner.GetComponentsInParent<T>(includeInactive); }
		public bool CompareTag(string tag) { return owner.CompareTag(tag); }
		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) { owner.SendMessage(methodName, value, options); }
		public void BroadcastMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) { owner.BroadcastMessage(methodName, value, options); }

		static bool IsEngineType(Type t) { return t.Assembly == typeof(Object).Assembly; }

		// As loading a scene would: a script's null engine-typed public or [SerializeField] fields get
		// blank placeholders (a GameObject or component as a child named after the field, art as blank art).
		internal void FillPlaceholders()
		{
			if (IsEngineType(GetType())) return;
			foreach (var f in FieldsOf(GetType()))
			{
				if (!(f.IsPublic || f.IsDefined(typeof(SerializeField), false)) || f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
				var t = f.FieldType;
				// Unity leaves an unassigned reference field null. Here such a field gets a fresh
				// placeholder object, so a script that tests it for null sees an object instead.
				if (!typeof(Object).IsAssignableFrom(t) || !IsEngineType(t) || t.IsAbstract || f.GetValue(this) as Object != null) continue;
				object value;
				if (t == typeof(GameObject)) value = GameObject.Placeholder(f.Name, transform);
				else if (typeof(Component).IsAssignableFrom(t)) value = GameObject.Placeholder(f.Name, transform).GetComponent(t);
				else value = (Object)Activator.CreateInstance(t, true);
				if (value is Object o && !(o is Component) && !(o is GameObject)) o.name = f.Name;
				f.SetValue(this, value);
			}
		}

		// After a clone: references to objects of the copied hierarchy point at their copies.
		internal virtual void RemapAfterClone(Dictionary<Object, Object> map)
		{
			foreach (var f in FieldsOf(GetType()))
			{
				var v = f.GetValue(this);
				if (v is Object o && map.TryGetValue(o, out var copy)) f.SetValue(this, copy);
				else if (v is IList list && !(v is Array && ((Array)v).Rank > 1) && !f.IsInitOnly && typeof(Object).IsAssignableFrom(ElementType(f.FieldType)))
				{
					var fresh = v is Array a ? (IList)a.Clone() : (IList)Activator.CreateInstance(v.GetType(), v);
					for (int i = 0; i < fresh.Count; i++)
						if (fresh[i] is Object e && map.TryGetValue(e, out var ec)) fresh[i] = ec;
					f.SetValue(this, fresh);
				}
			}
			OnCloned();
		}
		static Type ElementType(Type t) { return t.IsArray ? t.GetElementType() : t.IsGenericType ? t.GetGenericArguments()[0] : typeof(object); }
		// Lets an engine component give its copy state of its own (listeners are not shared).
		internal virtual void OnCloned() { }

		internal override void DestroyNow()
		{
			if (destroyed) return;
			(this as Behaviour)?.Sleep();
			if (awoken) (this as MonoBehaviour)?.CallMessage("OnDestroy", null);
			destroyed = true;
			owner.components.Remove(this);
		}
	}

	public class Behaviour : Component
	{
		bool enabledValue = true;
		public bool enabled
		{
			get { return enabledValue; }
			set
			{
				if (value == enabledValue) return;
				enabledValue = value;
				if (gameObject != null && gameObject.activeInHierarchy) { if (value) Wake(); else Sleep(); }
			}
		}
		public bool isActiveAndEnabled { get { return enabledValue && gameObject.activeInHierarchy; } }

		internal void Wake()
		{
			if (destroyed) return;
			if (!awoken) { awoken = true; OnMessage("Awake"); }
			if (enabledValue && !enabledCalled && !destroyed)
			{
				enabledCalled = true;
				OnMessage("OnEnable");
				if (!started) PlayerLoop.starting.Add(this);
			}
		}
		internal void Sleep()
		{
			if (!enabledCalled) return;
			enabledCalled = false;
			(this as MonoBehaviour)?.StopAllCoroutines();
			OnMessage("OnDisable");
		}
		internal virtual void OnMessage(string message) { }
	}

	public class MonoBehaviour : Behaviour
	{
		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
		internal readonly List<Coroutine> coroutines = new List<Coroutine>();
		public bool useGUILayout { get; set; }

		internal static MethodInfo Method(Type type, string name)
		{
			if (methods.TryGetValue((type, name), out var m)) return m;
			for (var t = type; t != null && m == null && t != typeof(MonoBehaviour); t = t.BaseType)
				m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= 1);
			return methods[(type, name)] = m;
		}

		internal override void OnMessage(string message) { CallMessage(message, null); }

		internal object CallMessage(string message, object value)
		{
			var m = Method(GetType(), message);
			if (m == null) return null;
			var args = m.GetParameters().Length == 1 ? new[] { value } : null;
			try
			{
				var result = m.Invoke(this, args);
				if (result is IEnumerator e && (message == "Start" || message == "Awake" || message == "OnEnable")) StartCoroutine(e);
				return result;
			}
			catch (TargetInvocationException ex)
			{
				// The engine logs a script's exception and goes on with the frame.
				Debug.LogException(ex.InnerException);
				return null;
			}
		}

		internal bool Has(string message) { return Method(GetType(), message) != null; }

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (routine == null) throw new NullReferenceException("routine is null");
			var c = new Coroutine(this, routine);
			coroutines.Add(c);
			c.Step();
			return c;
		}
		public Coroutine StartCoroutine(string methodName, object value = null)
		{
			return StartCoroutine((IEnumerator)Method(GetType(), methodName).Invoke(this, Method(GetType(), methodName).GetParameters().Length == 1 ? new[] { value } : null));
		}
		public void StopCoroutine(Coroutine routine) { routine?.Stop(); }
		public void StopCoroutine(IEnumerator routine) { foreach (var c in coroutines.Where(c => c.routine == routine).ToList()) c.Stop(); }
		public void StopCoroutine(string methodName) { foreach (var c in coroutines.Where(c => c.method == methodName).ToList()) c.Stop(); }
		public void StopAllCoroutines() { foreach (var c in coroutines.ToList()) c.Stop(); }

		public void Invoke(string methodName, float time) { PlayerLoop.AddInvoke(this, methodName, time, -1f); }
		public void InvokeRepeating(string methodName, float time, float repeatRate) { PlayerLoop.AddInvoke(this, methodName, time, repeatRate); }
		public void CancelInvoke() { PlayerLoop.invokes.RemoveAll(i => i.target == this); }
		public void CancelInvoke(string methodName) { PlayerLoop.invokes.RemoveAll(i => i.target == this && i.method == methodName); }
		public bool IsInvoking(string methodName) { return PlayerLoop.invokes.Any(i => i.target == this && i.method == methodName); }
		public bool IsInvoking() { return PlayerLoop.invokes.Any(i => i.target == this); }

		public static void print(object message) { Debug.Log(message); }
	}
}
