// Stand-in for Easy Save 2's ES2: Save writes a value as JSON (public fields and properties that have a
// setter) to a file named by the identifier in the data folder; Load reads it back and throws when the
// file is not there, as Easy Save does.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Text.Json.Serialization.Metadata;
using UnityEngine;

public static class ES2
{
	static readonly JsonSerializerOptions options = new JsonSerializerOptions
	{
		IncludeFields = true,
		ReferenceHandler = ReferenceHandler.IgnoreCycles,
		NumberHandling = JsonNumberHandling.AllowNamedFloatingPointLiterals,
		TypeInfoResolver = new DefaultJsonTypeInfoResolver { Modifiers = { FieldsAndSettableProperties } }
	};

	// Keeps a type's public fields and the properties that have a setter (a private one is used on
	// loading); computed properties such as Vector3.normalized are left out.
	static void FieldsAndSettableProperties(JsonTypeInfo info)
	{
		if (info.Kind != JsonTypeInfoKind.Object) return;
		foreach (var p in info.Properties.ToList())
		{
			var prop = p.AttributeProvider as PropertyInfo;
			if (prop == null) continue;
			var setter = prop.GetSetMethod(true);
			if (setter == null) info.Properties.Remove(p);
			else if (p.Set == null) p.Set = (obj, value) => prop.SetValue(obj, value);
		}
	}

	static string PathOf(string identifier)
	{
		return Path.IsPathRooted(identifier) ? identifier : Path.Combine(Application.persistentDataPath, identifier);
	}

	public static void Init() { Directory.CreateDirectory(Application.persistentDataPath); }

	public static void Save<T>(T param, string identifier)
	{
		File.WriteAllText(PathOf(identifier), JsonSerializer.Serialize(param, options));
	}

	public static T Load<T>(string identifier)
	{
		var path = PathOf(identifier);
		if (!File.Exists(path)) throw new FileNotFoundException("ES2: no data saved for " + identifier, path);
		return JsonSerializer.Deserialize<T>(File.ReadAllText(path), options);
	}
}

namespace ES2Types
{
	// Easy Save's namespace of type writers; src only names the namespace.
	public sealed class ES2_int { }
}
