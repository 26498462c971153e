// Stands in for the device's screen and touch: the "screen" is a text dump of the active UI (its texts,
// buttons, toggles and input fields, each with its path), and a "touch" taps or types into an object by
// its path, as the event system would deliver it. Used by the host and the tests.
// A path is the objects' names from a root down, joined with '/'; of siblings with the same name the
// first is named plainly and the n-th (n >= 2) as "Name[n]".
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
	public static class TestScreen
	{
		// The active UI, one line an item in hierarchy order: every root, or only the object at path and
		// what is under it.
		public static string Dump(string path = null)
		{
			var sb = new StringBuilder();
			if (path == null) foreach (var r in GameObject.roots.ToList()) Walk(r, Segment(r), sb);
			else Walk(Lookup(path), PathOf(Lookup(path)), sb);
			return sb.ToString();
		}

		static void Walk(GameObject g, string path, StringBuilder sb)
		{
			if (g.destroyed || !g.activeInHierarchy) return;
			foreach (var c in g.components.OfType<Behaviour>().Where(c => c.enabled))
			{
				if (c is Text t) sb.Append("Text ").Append(path).Append(" = ").Append(Escape(t.text)).Append('\n');
				else if (c is Button b) sb.Append("Button ").Append(path).Append(Interactable(b) ? "" : " (not interactable)").Append('\n');
				else if (c is Toggle o) sb.Append("Toggle ").Append(path).Append(" = ").Append(o.isOn ? "on" : "off").Append(Interactable(o) ? "" : " (not interactable)").Append('\n');
				else if (c is InputField i) sb.Append("InputField ").Append(path).Append(" = ").Append(Escape(i.text)).Append(Interactable(i) ? "" : " (not interactable)").Append('\n');
			}
			foreach (var child in g.transform.children.ToList()) Walk(child.gameObject, path + "/" + Segment(child.gameObject), sb);
		}

		static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\r", "\\r").Replace("\n", "\\n"); }

		static List<GameObject> Siblings(GameObject g)
		{
			var p = g.transform.parentValue;
			return p == null ? GameObject.roots : p.children.Select(c => c.gameObject).ToList();
		}
		static string Segment(GameObject g)
		{
			var same = Siblings(g).Where(s => s.name == g.name).ToList();
			var n = same.IndexOf(g) + 1;
			return n <= 1 ? g.name : g.name + "[" + n + "]";
		}
		static string PathOf(GameObject g)
		{
			var p = g.transform.parentValue;
			return p == null ? Segment(g) : PathOf(p.gameObject) + "/" + Segment(g);
		}

		// The object at a path, as Dump names it; nothing is made on the way.
		static GameObject Lookup(string path)
		{
			if (string.IsNullOrEmpty(path)) throw new ArgumentException("No path given.");
			List<GameObject> level = GameObject.roots.ToList();
			GameObject found = null;
			foreach (var part in path.Trim('/').Split('/'))
			{
				var name = part;
				var n = 1;
				var m = Regex.Match(part, @"^(.*)\[(\d+)\]$");
				if (m.Success && !level.Any(g => g.name == part)) { name = m.Groups[1].Value; n = int.Parse(m.Groups[2].Value); }
				found = level.Where(g => g.name == name && !g.destroyed).Skip(n - 1).FirstOrDefault();
				if (found == null) throw new ArgumentException("No object at '" + path + "': '" + part + "' is missing.");
				level = found.transform.children.Select(c => c.gameObject).ToList();
			}
			return found;
		}

		static GameObject Active(string path)
		{
			var g = Lookup(path);
			if (!g.activeInHierarchy) throw new ArgumentException("The object at '" + path + "' is not active.");
			return g;
		}

		// As the engine's Selectable: interactable, and no CanvasGroup above it says otherwise.
		static bool Interactable(Selectable s)
		{
			return s.interactable && GroupsAllow(s.gameObject, c => c.interactable);
		}
		static bool GroupsAllow(GameObject g, Func<CanvasGroup, bool> allows)
		{
			for (var t = g.transform; t != null; t = t.parentValue)
				foreach (var c in t.gameObject.components.OfType<CanvasGroup>())
					if (c.enabled && !allows(c)) return false;
			return true;
		}

		static bool Handles(Behaviour c) { return c.enabled && (c is Button || c is Toggle || c is EventTrigger); }

		// A touch on the object at path: it goes to the nearest object, from there up, that takes clicks,
		// whose EventTriggers get pointer enter, down and up, then its Buttons are clicked, its Toggles
		// flipped and its EventTriggers' click entries run, then pointer exit. As in the engine, a
		// listener's exception is logged and the touch goes on.
		public static void Tap(string path)
		{
			var g = Active(path);
			var t = g.transform;
			while (t != null && !t.gameObject.components.OfType<Behaviour>().Any(Handles)) t = t.parentValue;
			if (t == null) throw new ArgumentException("Nothing at '" + path + "' takes a tap.");
			var target = t.gameObject;
			if (!GroupsAllow(target, c => c.blocksRaycasts)) throw new ArgumentException("The object at '" + path + "' cannot be touched (a CanvasGroup lets touches through).");
			var handlers = target.components.OfType<Behaviour>().Where(Handles).ToList();
			if (handlers.OfType<Selectable>().Any(s => !Interactable(s))) throw new ArgumentException("The object at '" + path + "' is not interactable.");
			var triggers = handlers.OfType<EventTrigger>().ToList();
			var data = new BaseEventData();
			Run(() => { foreach (var e in triggers) e.Execute(EventTriggerType.PointerEnter, data); });
			Run(() => { foreach (var e in triggers) e.Execute(EventTriggerType.PointerDown, data); });
			Run(() => { foreach (var e in triggers) e.Execute(EventTriggerType.PointerUp, data); });
			foreach (var h in handlers)
			{
				if (h is Button b) Run(() => b.onClick.Invoke());
				else if (h is Toggle o) Run(() => o.isOn = !o.isOn);
				else if (h is EventTrigger e) Run(() => e.Execute(EventTriggerType.PointerClick, data));
			}
			Run(() => { foreach (var e in triggers) e.Execute(EventTriggerType.PointerExit, data); });
		}

		// Types text into the InputField at path: its text is set (onValueChanged fires if it changed),
		// then editing ends (onEndEdit).
		public static void Type(string path, string text)
		{
			var g = Active(path);
			var field = g.components.OfType<InputField>().FirstOrDefault(f => f.enabled);
			if (field == null) throw new ArgumentException("No InputField at '" + path + "'.");
			if (!Interactable(field) || !GroupsAllow(g, c => c.blocksRaycasts)) throw new ArgumentException("The InputField at '" + path + "' is not interactable.");
			Run(() => field.text = text);
			Run(() => field.onEndEdit.Invoke(field.text));
		}

		static void Run(Action a)
		{
			try { a(); }
			catch (Exception e) { Debug.LogException(e); }
		}
	}
}
