// Stand-in for the engine's JsonUtility (real JSON through System.Text.Json, by the engine's rule of what
// is serialized) and Social with its UnityEngine.SocialPlatforms interfaces (nobody signs in on this
// player unless a platform, such as a sign-in stand-in, is made active), the Android bridge (no device), AssetBundle
// and SortingLayer.
using System;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization.Metadata;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
	public static class JsonUtility
	{
		static readonly JsonSerializerOptions options = new JsonSerializerOptions { TypeInfoResolver = new DefaultJsonTypeInfoResolver { Modifiers = { EngineFields } } };

		// The engine writes and reads an object's fields: public ones and [SerializeField] ones, never
		// static, readonly or [NonSerialized] ones, and never properties.
		static void EngineFields(JsonTypeInfo info)
		{
			if (info.Kind != JsonTypeInfoKind.Object) return;
			info.Properties.Clear();
			foreach (var f in info.Type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
			{
				if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false) || !(f.IsPublic || f.IsDefined(typeof(SerializeField), false))) continue;
				var p = info.CreateJsonPropertyInfo(f.FieldType, f.Name);
				p.Get = f.GetValue;
				p.Set = f.SetValue;
				info.Properties.Add(p);
			}
		}

		public static T FromJson<T>(string json) { return (T)FromJson(json, typeof(T)); }
		public static object FromJson(string json, Type type)
		{
			if (string.IsNullOrEmpty(json)) return null;
			try { return JsonSerializer.Deserialize(json, type, options); }
			catch (JsonException e) { throw new ArgumentException("JSON parse error: " + e.Message, e); }
		}
	}

	public static class Social
	{
		public static ISocialPlatform Active { get; set; } = new NoPlatform();
		public static ILocalUser localUser { get { return Active.localUser; } }

		class NoPlatform : ISocialPlatform { public ILocalUser localUser { get; } = new NoUser(); }
		class NoUser : ILocalUser
		{
			public bool authenticated { get { return false; } }
			public string id { get { return "0"; } }
			public string userName { get { return ""; } }
			public void Authenticate(Action<bool, string> callback) { callback?.Invoke(false, "Not signed in"); }
		}
	}
}

namespace UnityEngine.SocialPlatforms
{
	public interface IUserProfile
	{
		string id { get; }
		string userName { get; }
	}
	public interface ILocalUser : IUserProfile
	{
		bool authenticated { get; }
		void Authenticate(Action<bool, string> callback);
	}
	public interface ISocialPlatform
	{
		ILocalUser localUser { get; }
	}
}

namespace UnityEngine
{
	// The Android bridge: this player is no Android device, so a call reaches no Java code and does nothing.
	public class AndroidJavaObject
	{
		public AndroidJavaObject(string className, params object[] args) { }
		public void Call(string methodName, params object[] args) { }
	}
	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
		public T GetStatic<T>(string fieldName) { return (T)System.Activator.CreateInstance(typeof(T), fieldName, new object[0]); }
	}

	// An asset bundle: this player downloads none, so no bundle is ever loaded and none holds an asset.
	public class AssetBundle : Object
	{
		public T LoadAsset<T>(string name) where T : Object { return null; }
		public void Unload(bool unloadAllLoadedObjects) { }
	}

	// The sorting layers by name, each given an id the first time it is named.
	public static class SortingLayer
	{
		static readonly System.Collections.Generic.List<string> names = new System.Collections.Generic.List<string> { "Default" };
		public static int NameToID(string name)
		{
			if (!names.Contains(name)) names.Add(name);
			return names.IndexOf(name);
		}
	}
}
