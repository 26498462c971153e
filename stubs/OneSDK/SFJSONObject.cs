// Stand-in for OneSDK's SFJSONObject: a JSON object read from text (by System.Text.Json); get gives a
// value as a string, long, double, bool, a nested SFJSONObject, a List<object> or null.
using System.Collections.Generic;
using System.Text.Json;

public class SFJSONObject
{
	readonly Dictionary<string, object> values = new Dictionary<string, object>();

	public SFJSONObject() { }
	public SFJSONObject(string json)
	{
		using (var doc = JsonDocument.Parse(json))
			foreach (var p in doc.RootElement.EnumerateObject()) values[p.Name] = From(p.Value);
	}

	SFJSONObject(JsonElement e)
	{
		foreach (var p in e.EnumerateObject()) values[p.Name] = From(p.Value);
	}

	static object From(JsonElement e)
	{
		switch (e.ValueKind)
		{
			case JsonValueKind.Object: return new SFJSONObject(e);
			case JsonValueKind.Array:
				var list = new List<object>();
				foreach (var item in e.EnumerateArray()) list.Add(From(item));
				return list;
			case JsonValueKind.String: return e.GetString();
			case JsonValueKind.Number: long l; return e.TryGetInt64(out l) ? (object)l : e.GetDouble();
			case JsonValueKind.True: return true;
			case JsonValueKind.False: return false;
			default: return null;
		}
	}

	public object get(string key) { object v; return values.TryGetValue(key, out v) ? v : null; }
}
