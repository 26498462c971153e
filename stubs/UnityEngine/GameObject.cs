// Stand-in for the engine's GameObject and its scene graph. A scene is not loaded from a file: it holds
// what the host's set-up makes. Below it, a Transform.Find of a child that is not there makes a blank
// placeholder, and GetComponent on a placeholder adds the component asked for, so the scene's unwritten
// parts fill in as the scripts ask for them; GameObject.Find finds only what is there.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public class GameObject : Object
	{
		internal static readonly List<GameObject> roots = new List<GameObject>();
		internal readonly List<Component> components = new List<Component>();
		internal bool activeSelfValue = true;
		internal bool keepOnLoad;
		// Made by the stand-in for a path or a prefab that no file holds.
		internal bool placeholder;
		// A part whose children a prefab's layout lists: a Find below it makes nothing.
		internal bool exact;
		public string tag { get; set; } = "Untagged";
		public int layer { get; set; }
		public bool isStatic { get; set; }

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, true) { roots.Add(this); }
		// The scene the object was made in, which unloads it.
		internal string sceneName = SceneManager.loadingScene ?? SceneManager.Current;
		public GameObject(string name, params Type[] components) : this(name)
		{
			foreach (var t in components) AddComponent(t);
		}
		internal GameObject(string name, bool detached) : base(name)
		{
			components.Add(new RectTransform());
			components[0].SetOwner(this);
		}

		// A prefab that no file holds: a blank placeholder outside the scene, woken only in its copies.
		internal bool asset;
		internal static GameObject Asset(string name) { return new GameObject(name, true) { placeholder = true, asset = true }; }

		internal static GameObject Placeholder(string name, Transform parent)
		{
			var go = new GameObject(name, true) { placeholder = true };
			if (parent == null) roots.Add(go);
			else { go.transform.parentValue = parent; parent.children.Add(go.transform); }
			return go;
		}

		public Transform transform { get { return (Transform)components[0]; } }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return activeSelfValue; } }
		public bool activeInHierarchy
		{
			get { return !destroyed && !asset && activeSelfValue && (transform.parentValue == null || transform.parentValue.gameObject.activeInHierarchy); }
		}
		public Scene scene { get { return SceneManager.GetSceneByName(transform.root.gameObject.sceneName); } }

		public void SetActive(bool value)
		{
			if (value == activeSelfValue) return;
			if (!value) Deactivate();
			activeSelfValue = value;
			if (value) Activate();
		}

		// Runs Awake and OnEnable on what became active, as the engine does on activation.
		internal void Activate()
		{
			if (!activeInHierarchy) return;
			foreach (var c in components.ToList()) (c as Behaviour)?.Wake();
			foreach (var child in transform.children.ToList()) child.gameObject.Activate();
		}

		void Deactivate()
		{
			if (!activeInHierarchy) return;
			foreach (var child in transform.children.ToList()) child.gameObject.Deactivate();
			foreach (var c in components.ToList()) (c as Behaviour)?.Sleep();
		}

		public static IEnumerable<GameObject> All()
		{
			foreach (var r in roots.ToList())
				foreach (var g in r.Tree()) yield return g;
		}
		internal IEnumerable<GameObject> Tree()
		{
			yield return this;
			foreach (var c in transform.children.ToList())
				foreach (var g in c.gameObject.Tree()) yield return g;
		}

		// The first active object so named, or at the end of a path of names (from a root where the path
		// starts with '/'); null when there is none, as the engine answers. Nothing is made on the way.
		public static GameObject Find(string name)
		{
			var parts = name.Trim('/').Split('/');
			return All().FirstOrDefault(g => g.activeInHierarchy && g.IsAt(parts, parts.Length - 1, name.StartsWith("/")));
		}
		bool IsAt(string[] parts, int i, bool fromRoot)
		{
			if (this.name != parts[i]) return false;
			var p = transform.parentValue;
			if (i == 0) return !fromRoot || p == null;
			return p != null && p.gameObject.IsAt(parts, i - 1, fromRoot);
		}
		public static GameObject FindWithTag(string tag) { return All().FirstOrDefault(g => g.tag == tag && g.activeInHierarchy); }
		public static GameObject FindGameObjectWithTag(string tag) { return FindWithTag(tag); }
		public static GameObject[] FindGameObjectsWithTag(string tag) { return All().Where(g => g.tag == tag && g.activeInHierarchy).ToArray(); }
		public bool CompareTag(string tag) { return this.tag == tag; }

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type type)
		{
			if (type == typeof(Transform) || type == typeof(RectTransform)) return transform;
			var c = (Component)Activator.CreateInstance(type, true);
			c.SetOwner(this);
			components.Add(c);
			foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
				if (!components.Any(x => r.type.IsInstanceOfType(x))) AddComponent(r.type);
			c.FillPlaceholders();
			if (activeInHierarchy) (c as Behaviour)?.Wake();
			return c;
		}

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public Component GetComponent(Type type)
		{
			var c = components.FirstOrDefault(x => type.IsInstanceOfType(x));
			if (c == null && placeholder && typeof(Component).IsAssignableFrom(type) && !type.IsAbstract && !type.IsInterface) c = AddComponent(type);
			return c;
		}
		public Component GetComponent(string type) { return components.FirstOrDefault(x => x.GetType().Name == type); }
		public bool TryGetComponent<T>(out T component) { component = components.OfType<T>().FirstOrDefault(); return component != null; }
		public T[] GetComponents<T>() { return components.OfType<T>().ToArray(); }
		public T GetComponentInChildren<T>(bool includeInactive = false) { return GetComponentsInChildren<T>(includeInactive).FirstOrDefault() ?? (placeholder ? GetComponent<T>() : default(T)); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			return Tree().Where(g => includeInactive || g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).ToArray();
		}
		public void GetComponentsInChildren<T>(bool includeInactive, List<T> result) { result.Clear(); result.AddRange(GetComponentsInChildren<T>(includeInactive)); }
		public T GetComponentInParent<T>()
		{
			for (var t = transform; t != null; t = t.parentValue)
			{
				var c = t.gameObject.components.OfType<T>().FirstOrDefault();
				if (c != null) return c;
			}
			return default(T);
		}
		public T[] GetComponentsInParent<T>(bool includeInactive = false)
		{
			var list = new List<T>();
			for (var t = transform; t != null; t = t.parentValue) list.AddRange(t.gameObject.components.OfType<T>());
			return list.ToArray();
		}

		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			foreach (var c in components.OfType<MonoBehaviour>().ToList()) c.CallMessage(methodName, value);
		}
		public void BroadcastMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			foreach (var g in Tree().ToList()) g.SendMessage(methodName, value, options);
		}

		internal override void DestroyNow()
		{
			if (destroyed) return;
			Deactivate();
			foreach (var child in transform.children.ToList()) child.gameObject.DestroyNow();
			foreach (var c in components.Skip(1).ToList()) c.DestroyNow();
			transform.destroyed = true;
			destroyed = true;
			if (transform.parentValue != null) transform.parentValue.children.Remove(transform);
			roots.Remove(this);
		}
	}

	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
}
