// Stand-in for the engine's UnityEngine.Object: the base of every engine object, with Unity's
// destroyed-equals-null rule, Destroy at the end of the frame, and Instantiate as a clone.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public enum HideFlags { None = 0, HideAndDontSave = 61, DontSave = 52 }

	public class Object
	{
		static int nextId;
		readonly int id = ++nextId;
		internal bool destroyed;
		string nameValue;
		public virtual string name { get { return nameValue; } set { nameValue = value; } }
		public HideFlags hideFlags { get; set; }

		public Object() { }
		internal Object(string name) { this.name = name; }

		public int GetInstanceID() { return id; }
		public override int GetHashCode() { return id; }
		public override bool Equals(object other) { return ReferenceEquals(this, other) || (other == null && destroyed); }
		public override string ToString() { return name + " (" + GetType().Name + ")"; }

		static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
		public static bool operator ==(Object a, Object b)
		{
			if (IsNull(a) || IsNull(b)) return IsNull(a) && IsNull(b);
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !IsNull(o); }

		public static void Destroy(Object obj, float t = 0f)
		{
			if (IsNull(obj)) return;
			if (t > 0f) { PlayerLoop.Schedule(Time.time + t, () => Destroy(obj)); return; }
			PlayerLoop.destroyQueue.Add(obj);
		}
		/// <summary>
		/// allowDestroyingAssets is ignored and any object is destroyed, while Unity refuses to
		/// destroy an asset unless it is true.
		/// </summary>
		public static void DestroyImmediate(Object obj, bool allowDestroyingAssets = false) { if (!IsNull(obj)) obj.DestroyNow(); }
		// A copy of an object outside the scene graph.
		internal virtual Object Copy() { return (Object)MemberwiseClone(); }
		internal virtual void DestroyNow() { destroyed = true; }

		public static void DontDestroyOnLoad(Object target)
		{
			var go = target as GameObject ?? (target as Component)?.gameObject;
			// Unity applies this only to a root object and warns otherwise; here a child marks its
			// whole root hierarchy to be kept.
			if (go != null) go.transform.root.gameObject.keepOnLoad = true;
		}

		public static T FindObjectOfType<T>() where T : Object { return FindObjectsOfType<T>().FirstOrDefault(); }
		public static Object FindObjectOfType(Type type)
		{
			// Only components are searched, so a GameObject type finds nothing here, unlike Unity.
			return GameObject.All().Where(g => g.activeInHierarchy).SelectMany(g => g.components).FirstOrDefault(type.IsInstanceOfType);
		}
		public static T[] FindObjectsOfType<T>() where T : Object
		{
			// Asking for GameObject gives an empty array here, where Unity returns the active
			// GameObjects.
			return GameObject.All().Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).ToArray();
		}

		public static T Instantiate<T>(T original) where T : Object { return (T)Clone(original, null, true); }
		public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Clone(original, parent, false); }
		public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object { return (T)Clone(original, parent, worldPositionStays); }
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
		{
			var copy = (T)Clone(original, null, true);
			var t = (copy as GameObject)?.transform ?? (copy as Component)?.transform;
			if (t != null) { t.position = position; t.rotation = rotation; }
			return copy;
		}
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
		{
			var copy = (T)Clone(original, parent, true);
			var t = (copy as GameObject)?.transform ?? (copy as Component)?.transform;
			if (t != null) { t.position = position; t.rotation = rotation; }
			return copy;
		}
		public static Object Instantiate(Object original) { return Clone(original, null, true); }
		public static Object Instantiate(Object original, Transform parent) { return Clone(original, parent, false); }
		public static Object Instantiate(Object original, Transform parent, bool worldPositionStays) { return Clone(original, parent, worldPositionStays); }

		// Copies an object; a GameObject (or a component's GameObject) with its whole hierarchy, the
		// references inside it pointed at the copies, as the engine does.
		static Object Clone(Object original, Transform parent, bool worldPositionStays)
		{
			if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
			var go = original as GameObject ?? (original as Component)?.gameObject;
			if (go == null)
			{
				// The base Copy is a shallow MemberwiseClone, so arrays and lists stay shared with
				// the original, while Unity's Instantiate gives the copy its own serialized data.
				var copy = original.Copy();
				copy.name = original.name + "(Clone)";
				return copy;
			}
			var map = new Dictionary<Object, Object>();
			var root = CloneTree(go, map);
			root.name = go.name + "(Clone)";
			foreach (var pair in map.ToList())
				if (pair.Value is Component c) c.RemapAfterClone(map);
			if (parent != null) root.transform.SetParent(parent, worldPositionStays);
			else GameObject.roots.Add(root);
			root.Activate();
			return map[original];
		}

		static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
		{
			var dst = new GameObject(src.name, true) { activeSelfValue = src.activeSelf, tag = src.tag, layer = src.layer, placeholder = src.placeholder, exact = src.exact };
			map[src] = dst;
			foreach (var c in src.components)
			{
				Component copy;
				if (c is Transform t)
				{
					copy = dst.transform;
					dst.transform.CopyFrom(t);
				}
				else
				{
					copy = (Component)c.MemberwiseClone();
					copy.SetOwner(dst);
					copy.awoken = copy.started = copy.enabledCalled = false;
					dst.components.Add(copy);
				}
				map[c] = copy;
			}
			foreach (var child in src.transform.children.ToList())
			{
				var cc = CloneTree(child.gameObject, map);
				cc.transform.parentValue = dst.transform;
				dst.transform.children.Add(cc.transform);
			}
			return dst;
		}

		internal static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();
		internal static FieldInfo[] FieldsOf(Type type)
		{
			if (fieldCache.TryGetValue(type, out var f)) return f;
			var list = new List<FieldInfo>();
			for (var t = type; t != null && t != typeof(Component) && t != typeof(Object); t = t.BaseType)
				list.AddRange(t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly));
			return fieldCache[type] = list.ToArray();
		}
	}

	[AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
	[AttributeUsage(AttributeTargets.Field)] public class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
	[AttributeUsage(AttributeTargets.Field)] public class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
	[AttributeUsage(AttributeTargets.Field)] public class TextAreaAttribute : Attribute { public TextAreaAttribute() { } public TextAreaAttribute(int min, int max) { } }
	[AttributeUsage(AttributeTargets.Field)] public class SpaceAttribute : Attribute { public SpaceAttribute() { } public SpaceAttribute(float height) { } }
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)] public class RequireComponent : Attribute { public readonly Type type; public RequireComponent(Type type) { this.type = type; } }
	[AttributeUsage(AttributeTargets.Class)] public class DisallowMultipleComponent : Attribute { }
	[AttributeUsage(AttributeTargets.Class)] public class ExecuteInEditMode : Attribute { }
	[AttributeUsage(AttributeTargets.Class)] public class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }
	[AttributeUsage(AttributeTargets.Method)] public class ContextMenu : Attribute { public ContextMenu(string itemName) { } }
	[AttributeUsage(AttributeTargets.Method)] public class RuntimeInitializeOnLoadMethodAttribute : Attribute { }
}
