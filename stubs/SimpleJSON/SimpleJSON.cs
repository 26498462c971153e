// Stand-in for SimpleJSON (the JSONClass-era version): a tree of JSONNode (JSONClass, JSONArray, JSONData)
// read from JSON text by System.Text.Json. As in that version every value is kept as its text (a JSON
// null is the text "null"), ToString quotes values, and a missing key or index reads as a null-like node
// (equal to null, Value "", AsInt 0, as a string null).
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.Json;

namespace SimpleJSON
{
	public class JSONNode
	{
		public virtual JSONNode this[int aIndex] { get { return new JSONLazyCreator(); } }
		public virtual JSONNode this[string aKey] { get { return new JSONLazyCreator(); } }
		public virtual string Value { get { return ""; } }
		public virtual int Count { get { return 0; } }
		public virtual IEnumerable<JSONNode> Childs { get { yield break; } }

		public virtual int AsInt { get { int v; return int.TryParse(Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out v) ? v : 0; } }
		public virtual bool AsBool { get { bool v; return bool.TryParse(Value, out v) ? v : !string.IsNullOrEmpty(Value); } }
		public virtual JSONArray AsArray { get { return this as JSONArray; } }

		public static implicit operator string(JSONNode d) { return d == null ? null : d.Value; }
		public static bool operator ==(JSONNode a, object b)
		{
			if (b == null && a is JSONLazyCreator) return true;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(JSONNode a, object b) { return !(a == b); }
		public override bool Equals(object obj) { return ReferenceEquals(this, obj); }
		public override int GetHashCode() { return base.GetHashCode(); }

		internal static string Escape(string s)
		{
			var sb = new StringBuilder();
			foreach (char c in s)
			{
				switch (c)
				{
					case '\\': sb.Append("\\\\"); break;
					case '"': sb.Append("\\\""); break;
					case '\n': sb.Append("\\n"); break;
					case '\r': sb.Append("\\r"); break;
					case '\t': sb.Append("\\t"); break;
					case '\b': sb.Append("\\b"); break;
					case '\f': sb.Append("\\f"); break;
					default: sb.Append(c); break;
				}
			}
			return sb.ToString();
		}

		// Text that is not JSON, or JSON that is not an object or array, parses to null.
		public static JSONNode Parse(string aJSON)
		{
			if (string.IsNullOrEmpty(aJSON)) return null;
			try
			{
				using (var doc = JsonDocument.Parse(aJSON, new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip }))
				{
					var root = doc.RootElement.ValueKind;
					return root == JsonValueKind.Object || root == JsonValueKind.Array ? From(doc.RootElement) : null;
				}
			}
			catch (JsonException) { return null; }
		}

		static JSONNode From(JsonElement e)
		{
			switch (e.ValueKind)
			{
				case JsonValueKind.Object:
					var obj = new JSONClass();
					foreach (var p in e.EnumerateObject()) obj.Add(p.Name, From(p.Value));
					return obj;
				case JsonValueKind.Array:
					var arr = new JSONArray();
					foreach (var item in e.EnumerateArray()) arr.Add(From(item));
					return arr;
				case JsonValueKind.String: return new JSONData(e.GetString());
				default: return new JSONData(e.GetRawText());
			}
		}
	}

	public class JSONArray : JSONNode, IEnumerable<JSONNode>
	{
		readonly List<JSONNode> list = new List<JSONNode>();
		public override JSONNode this[int aIndex] { get { return aIndex < 0 || aIndex >= list.Count ? new JSONLazyCreator() : list[aIndex]; } }
		public override int Count { get { return list.Count; } }
		public override IEnumerable<JSONNode> Childs { get { return list; } }
		internal void Add(JSONNode aItem) { list.Add(aItem); }
		public IEnumerator<JSONNode> GetEnumerator() { return list.GetEnumerator(); }
		IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
		public override string ToString() { return "[" + string.Join(",", list.Select(n => n.ToString())) + "]"; }
	}

	public class JSONClass : JSONNode
	{
		readonly Dictionary<string, JSONNode> dict = new Dictionary<string, JSONNode>();
		public override JSONNode this[string aKey] { get { JSONNode n; return dict.TryGetValue(aKey, out n) ? n : new JSONLazyCreator(); } }
		public override JSONNode this[int aIndex] { get { return aIndex < 0 || aIndex >= dict.Count ? new JSONLazyCreator() : dict.ElementAt(aIndex).Value; } }
		internal void Add(string aKey, JSONNode aItem) { dict[aKey] = aItem; }
		public override int Count { get { return dict.Count; } }
		public override IEnumerable<JSONNode> Childs { get { return dict.Values; } }
		public override string ToString() { return "{" + string.Join(",", dict.Select(p => "\"" + Escape(p.Key) + "\":" + p.Value.ToString())) + "}"; }
	}

	// A value, kept as its text; ToString gives it quoted, as that version does for every value.
	public class JSONData : JSONNode
	{
		readonly string data;
		public JSONData(string aData) { data = aData; }
		public override string Value { get { return data; } }
		public override string ToString() { return "\"" + Escape(data ?? "") + "\""; }
	}

	// What a missing key or index reads as: equal to null, Value "", an empty array as AsArray.
	internal class JSONLazyCreator : JSONNode
	{
		public override JSONArray AsArray { get { return new JSONArray(); } }
		public override string ToString() { return ""; }
	}

	public static class JSON
	{
		public static JSONNode Parse(string aJSON) { return JSONNode.Parse(aJSON); }
	}
}
