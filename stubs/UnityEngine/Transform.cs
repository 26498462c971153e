// Stand-in for the engine's Transform and RectTransform: the hierarchy, Find by relative path (a missing
// object on the path is made as a blank placeholder, unless a prefab's layout lists its parent's children), and positions, rotations and sizes kept as plain
// values. Every object's transform is a RectTransform, as on a UI canvas.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum Space { World, Self }

	public class Transform : Component, IEnumerable
	{
		internal Transform parentValue;
		internal readonly List<Transform> children = new List<Transform>();
		public Vector3 localPosition { get; set; }
		public Quaternion localRotation { get; set; } = Quaternion.identity;
		public Vector3 localScale { get; set; } = Vector3.one;

		internal void CopyFrom(Transform t)
		{
			localPosition = t.localPosition; localRotation = t.localRotation; localScale = t.localScale;
			if (this is RectTransform r && t is RectTransform s) r.CopyRect(s);
		}

		public Transform parent { get { return parentValue; } set { SetParent(value, true); } }
		public Transform root { get { var t = this; while (t.parentValue != null) t = t.parentValue; return t; } }
		public int childCount { get { return children.Count; } }
		// A placeholder has what is asked of it: its missing children are made blank.
		public Transform GetChild(int index)
		{
			while (gameObject.placeholder && !gameObject.exact && index >= children.Count) GameObject.Placeholder("Child" + children.Count, this);
			return children[index];
		}
		public IEnumerator GetEnumerator() { return children.ToList().GetEnumerator(); }
		public bool IsChildOf(Transform parent) { for (var t = this; t != null; t = t.parentValue) if (t == parent) return true; return false; }

		public void SetParent(Transform p) { SetParent(p, true); }
		public void SetParent(Transform p, bool worldPositionStays)
		{
			if (p == parentValue) return;
			var wasActive = gameObject.activeInHierarchy;
			var world = position;
			if (parentValue != null) parentValue.children.Remove(this); else GameObject.roots.Remove(gameObject);
			parentValue = p;
			if (p != null) p.children.Add(this); else GameObject.roots.Add(gameObject);
			if (worldPositionStays) position = world;
			if (!wasActive) gameObject.Activate();
		}

		public int GetSiblingIndex() { return parentValue == null ? GameObject.roots.IndexOf(gameObject) : parentValue.children.IndexOf(this); }
		public void SetSiblingIndex(int index)
		{
			// For a root object this does nothing. In the engine, a root's sibling index orders it
			// among the scene's root objects.
			if (parentValue == null) return;
			var list = parentValue.children;
			list.Remove(this);
			list.Insert(Math.Max(0, Math.Min(index, list.Count)), this);
		}
		public void SetAsFirstSibling() { SetSiblingIndex(0); }
		public void SetAsLastSibling() { SetSiblingIndex(int.MaxValue); }
		public void DetachChildren() { foreach (var c in children.ToList()) c.SetParent(null); }

		// A path relative to this object, inactive children included; what is missing is made as a placeholder,
		// but below a part that a layout lists the children of, a missing child is null.
		public Transform Find(string path)
		{
			var t = this;
			foreach (var part in path.Split('/'))
			{
				if (part.Length == 0) continue;
				var next = t.children.FirstOrDefault(c => c.name == part);
				if (next == null && t.gameObject.exact) return null;
				t = next ?? GameObject.Placeholder(part, t).transform;
			}
			return t;
		}
		public Transform FindChild(string path) { return Find(path); }

		public Vector3 position
		{
			get { return parentValue == null ? localPosition : parentValue.TransformPoint(localPosition); }
			set { localPosition = parentValue == null ? value : parentValue.InverseTransformPoint(value); }
		}
		public Quaternion rotation
		{
			get { return parentValue == null ? localRotation : parentValue.rotation * localRotation; }
			set { localRotation = parentValue == null ? value : Quaternion.Inverse(parentValue.rotation) * value; }
		}
		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		public Vector3 localEulerAngles { get { return localRotation.eulerAngles; } set { localRotation = Quaternion.Euler(value); } }
		public Vector3 lossyScale { get { return parentValue == null ? localScale : Vector3.Scale(parentValue.lossyScale, localScale); } }
		public Vector3 forward { get { return rotation * Vector3.forward; } set { rotation = Quaternion.LookRotation(value); } }
		public Vector3 right { get { return rotation * Vector3.right; } }
		public Vector3 up { get { return rotation * Vector3.up; } }

		public Vector3 TransformPoint(Vector3 p) { return position + rotation * Vector3.Scale(lossyScale, p); }
		public Vector3 InverseTransformPoint(Vector3 p)
		{
			var s = lossyScale;
			var local = Quaternion.Inverse(rotation) * (p - position);
			return new Vector3(s.x == 0 ? 0 : local.x / s.x, s.y == 0 ? 0 : local.y / s.y, s.z == 0 ? 0 : local.z / s.z);
		}
		public Vector3 TransformDirection(Vector3 d) { return rotation * d; }
		public Vector3 InverseTransformDirection(Vector3 d) { return Quaternion.Inverse(rotation) * d; }

		public void Translate(Vector3 translation, Space relativeTo = Space.Self)
		{
			position += relativeTo == Space.Self ? TransformDirection(translation) : translation;
		}
		public void Translate(float x, float y, float z, Space relativeTo = Space.Self) { Translate(new Vector3(x, y, z), relativeTo); }
		public void Rotate(Vector3 eulers, Space relativeTo = Space.Self)
		{
			var q = Quaternion.Euler(eulers);
			if (relativeTo == Space.Self) localRotation = localRotation * q; else rotation = q * rotation;
		}
		public void Rotate(float x, float y, float z, Space relativeTo = Space.Self) { Rotate(new Vector3(x, y, z), relativeTo); }
		public void LookAt(Vector3 worldPosition) { var d = worldPosition - position; if (d != Vector3.zero) rotation = Quaternion.LookRotation(d); }
		public void LookAt(Transform target) { LookAt(target.position); }
	}

	public class RectTransform : Transform
	{
		public Vector2 anchorMin { get; set; } = new Vector2(0.5f, 0.5f);
		public Vector2 anchorMax { get; set; } = new Vector2(0.5f, 0.5f);
		public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);
		public Vector2 sizeDelta { get; set; } = new Vector2(100f, 100f);
		/// <summary>
		/// The anchored position is taken as the local position itself, whatever the anchors are.
		/// In the engine it is measured from the anchors' reference point, so the two values agree
		/// only when that point lies at the parent's pivot. For example, anchors in a parent's
		/// corner give different values in the engine but the same here.
		/// </summary>
		public Vector2 anchoredPosition { get { return localPosition; } set { localPosition = new Vector3(value.x, value.y, localPosition.z); } }
		public Vector3 anchoredPosition3D { get { return localPosition; } set { localPosition = value; } }
		public Vector2 offsetMin
		{
			get { return anchoredPosition - Vector2.Scale(sizeDelta, pivot); }
			set { var d = value - offsetMin; sizeDelta -= d; anchoredPosition += Vector2.Scale(d, Vector2.one - pivot); }
		}
		public Vector2 offsetMax
		{
			get { return anchoredPosition + Vector2.Scale(sizeDelta, Vector2.one - pivot); }
			set { var d = value - offsetMax; sizeDelta += d; anchoredPosition += Vector2.Scale(d, pivot); }
		}
		// The parent's size stands for the anchors' span; a root is taken as the screen.
		Vector2 ParentSize { get { var p = parentValue as RectTransform; return p == null ? new Vector2(Screen.width, Screen.height) : p.rect.size; } }
		public Rect rect
		{
			get
			{
				var size = sizeDelta + Vector2.Scale(anchorMax - anchorMin, ParentSize);
				return new Rect(-pivot.x * size.x, -pivot.y * size.y, size.x, size.y);
			}
		}
		public void SetSizeWithCurrentAnchors(RectTransform.Axis axis, float size)
		{
			var extra = Vector2.Scale(anchorMax - anchorMin, ParentSize);
			sizeDelta = axis == Axis.Horizontal ? new Vector2(size - extra.x, sizeDelta.y) : new Vector2(sizeDelta.x, size - extra.y);
		}
		/// <summary>
		/// Only the size along the edge's axis is set here. The inset is ignored, and the anchors
		/// and position are left as they were. The engine also moves the anchors to that edge and
		/// places the rect the inset away from it.
		/// </summary>
		public void SetInsetAndSizeFromParentEdge(RectTransform.Edge edge, float inset, float size) { SetSizeWithCurrentAnchors(edge == Edge.Left || edge == Edge.Right ? Axis.Horizontal : Axis.Vertical, size); }
		public void GetWorldCorners(Vector3[] corners)
		{
			var r = rect;
			corners[0] = TransformPoint(new Vector3(r.xMin, r.yMin)); corners[1] = TransformPoint(new Vector3(r.xMin, r.yMax));
			corners[2] = TransformPoint(new Vector3(r.xMax, r.yMax)); corners[3] = TransformPoint(new Vector3(r.xMax, r.yMin));
		}
		internal void CopyRect(RectTransform s) { anchorMin = s.anchorMin; anchorMax = s.anchorMax; pivot = s.pivot; sizeDelta = s.sizeDelta; }

		public enum Axis { Horizontal, Vertical }
		public enum Edge { Left, Right, Top, Bottom }
	}
}
