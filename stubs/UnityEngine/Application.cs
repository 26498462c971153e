// Stand-in for the engine's Application (a desktop player), Debug (to standard output), PlayerPrefs (kept
// in a file in the data folder), Screen, Input, SystemInfo and Resources (files from the build's
// Resources folder; prefabs and art, which are not written, load as blank placeholders).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
	public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16, WebGLPlayer = 17 }
	public enum SystemLanguage { Chinese = 6, English = 10, French = 14, German = 15, Italian = 21, Japanese = 22, Korean = 23, Portuguese = 28, Russian = 30, Spanish = 34, ChineseSimplified = 40, ChineseTraditional = 41, Unknown = 42 }
	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
	public enum LogType { Error, Assert, Warning, Log, Exception }

	public static class Application
	{
		// The folder of saves and PlayerPrefs: the GAME_DATA_DIR setting, else data/ in the working folder.
		static string dataFolder;
		public static string persistentDataPath
		{
			get
			{
				if (dataFolder == null) dataFolder = Path.GetFullPath(Environment.GetEnvironmentVariable("GAME_DATA_DIR") ?? "data");
				Directory.CreateDirectory(dataFolder);
				return dataFolder;
			}
			// Unity's persistentDataPath has no setter; here setting it moves saves to another
			// folder and at once reloads PlayerPrefs from the file there, so values kept in the
			// old folder are no longer seen.
			set { dataFolder = value; PlayerPrefs.Load(); }
		}
		public static string dataPath { get { return AppContext.BaseDirectory; } }
		public static string streamingAssetsPath { get { return Path.Combine(AppContext.BaseDirectory, "StreamingAssets"); } }
		public static string temporaryCachePath { get { return Path.GetTempPath(); } }
		/// <summary>
		/// Fixed to a Windows player whatever the machine runs, where Unity reports the real
		/// platform.
		/// </summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.WindowsPlayer; } }
		public static bool isMobilePlatform { get { return false; } }
		public static bool isEditor { get { return false; } }
		public static bool isPlaying { get { return true; } }
		public static bool isFocused { get { return true; } }
		public static string version { get; set; } = "1.0.0";
		public static string identifier { get; set; } = "com.example.game";
		public static string productName { get; set; } = "Game";
		public static string companyName { get; set; } = "";
		public static string unityVersion { get { return "2019.4.0f1"; } }
		public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;
		public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
		public static int targetFrameRate { get; set; } = -1;
		public static bool runInBackground { get; set; }
		// Addresses the game asked the player's browser to open.
		public static readonly List<string> openedUrls = new List<string>();
		public static void OpenURL(string url) { openedUrls.Add(url); Debug.Log("OpenURL: " + url); }
		public static bool quitRequested { get; private set; }
		/// <summary>
		/// Only raises quitRequested: unlike Unity, the player keeps running, and the exit code of
		/// the other overload is dropped.
		/// </summary>
		public static void Quit() { quitRequested = true; }
		public static void Quit(int exitCode) { quitRequested = true; }
		public delegate void AdvertisingIdentifierCallback(string advertisingId, bool trackingEnabled, string errorMsg);
		public static bool RequestAdvertisingIdentifierAsync(AdvertisingIdentifierCallback callback) { return false; }
		public delegate void LogCallback(string condition, string stackTrace, LogType type);
		public static event LogCallback logMessageReceived;
		internal static void RaiseLog(string text, string stack, LogType type) { logMessageReceived?.Invoke(text, stack, type); }
	}

	public static class Debug
	{
		public static bool isDebugBuild { get { return false; } }
		// When false, the log is kept from standard output (tests may turn it off).
		public static bool toConsole = true;
		static void Write(LogType type, object message, string stack = "")
		{
			var text = message?.ToString() ?? "Null";
			if (toConsole) Console.WriteLine(type == LogType.Log ? text : type + ": " + text);
			Application.RaiseLog(text, stack, type);
		}
		public static void Log(object message) { Write(LogType.Log, message); }
		public static void Log(object message, Object context) { Write(LogType.Log, message); }
		public static void LogFormat(string format, params object[] args) { Write(LogType.Log, string.Format(format, args)); }
		public static void LogWarning(object message) { Write(LogType.Warning, message); }
		public static void LogWarning(object message, Object context) { Write(LogType.Warning, message); }
		public static void LogWarningFormat(string format, params object[] args) { Write(LogType.Warning, string.Format(format, args)); }
		public static void LogError(object message) { Write(LogType.Error, message); }
		public static void LogError(object message, Object context) { Write(LogType.Error, message); }
		public static void LogErrorFormat(string format, params object[] args) { Write(LogType.Error, string.Format(format, args)); }
		public static void LogException(Exception exception) { Write(LogType.Exception, exception, exception?.StackTrace); }
		public static void LogException(Exception exception, Object context) { LogException(exception); }
		public static void Assert(bool condition) { if (!condition) Write(LogType.Assert, "Assertion failed"); }
		public static void Assert(bool condition, object message) { if (!condition) Write(LogType.Assert, message); }
		public static void DrawLine(Vector3 start, Vector3 end) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration = 0f) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration = 0f) { }
		public static void Break() { }
	}

	public static class PlayerPrefs
	{
		static Dictionary<string, JsonElement> values = new Dictionary<string, JsonElement>();
		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "playerprefs.json"); } }

		internal static void Load()
		{
			values = File.Exists(FilePath)
				? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(FilePath))
				: new Dictionary<string, JsonElement>();
		}
		static void Set(string key, object value)
		{
			values[key] = JsonSerializer.SerializeToElement(value);
			// Writes the whole file at each change, where Unity writes only at Save or when the
			// application quits.
			Save();
		}
		public static void Save() { File.WriteAllText(FilePath, JsonSerializer.Serialize(values)); }

		static PlayerPrefs() { Load(); }
		public static bool HasKey(string key) { return values.ContainsKey(key); }
		public static void DeleteKey(string key) { if (values.Remove(key)) Save(); }
		public static void DeleteAll() { values.Clear(); Save(); }
		public static void SetString(string key, string value) { Set(key, value ?? ""); }
		public static void SetInt(string key, int value) { Set(key, value); }
		public static void SetFloat(string key, float value) { Set(key, value); }
		public static string GetString(string key, string defaultValue = "")
		{
			return values.TryGetValue(key, out var v) && v.ValueKind == JsonValueKind.String ? v.GetString() : defaultValue;
		}
		public static int GetInt(string key, int defaultValue = 0)
		{
			return values.TryGetValue(key, out var v) && v.ValueKind == JsonValueKind.Number && v.TryGetInt32(out var i) ? i : defaultValue;
		}
		public static float GetFloat(string key, float defaultValue = 0f)
		{
			return values.TryGetValue(key, out var v) && v.ValueKind == JsonValueKind.Number ? v.GetSingle() : defaultValue;
		}
	}

	public static class Screen
	{
		public static int width { get; set; } = 1920;
		public static int height { get; set; } = 1080;
		public static float dpi { get { return 96f; } }
		public static int sleepTimeout { get; set; }
		public static bool fullScreen { get; set; }
		public static ScreenOrientation orientation { get; set; } = ScreenOrientation.LandscapeLeft;
		public static Rect safeArea { get { return new Rect(0, 0, width, height); } }
		public static void SetResolution(int w, int h, bool full) { width = w; height = h; fullScreen = full; }
	}
	public enum ScreenOrientation { Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, LandscapeRight = 4, AutoRotation = 5 }
	public static class SleepTimeout { public const int NeverSleep = -1; public const int SystemSetting = -2; }

	public enum KeyCode { None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32, A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z, RightShift = 303, LeftShift = 304, RightControl = 305, LeftControl = 306, Mouse0 = 323 }

	// No keyboard or mouse: a desktop player with no key down.
	public static class Input
	{
		public static bool GetKey(KeyCode key) { return false; }
		public static bool GetKeyDown(KeyCode key) { return false; }
		public static bool GetKeyUp(KeyCode key) { return false; }
		public static bool GetMouseButton(int button) { return false; }
		public static bool GetMouseButtonDown(int button) { return false; }
		public static bool GetMouseButtonUp(int button) { return false; }
		public static Vector3 mousePosition { get { return Vector3.zero; } }
		public static int touchCount { get { return 0; } }
		public static bool anyKeyDown { get { return false; } }
		public static string inputString { get { return ""; } }
	}

	public static class SystemInfo
	{
		/// <summary>
		/// Built from the machine name, so two machines with the same name share it; Unity gives a
		/// hashed id instead.
		/// </summary>
		public static string deviceUniqueIdentifier { get { return "desktop-" + Environment.MachineName; } }
		public static string deviceModel { get { return "Desktop"; } }
		public static string deviceName { get { return Environment.MachineName; } }
		public static string operatingSystem { get { return Environment.OSVersion.ToString(); } }
		/// <summary>
		/// Fixed at 4096 megabytes, not the machine's memory as in Unity.
		/// </summary>
		public static int systemMemorySize { get { return 4096; } }
	}

	public static class Resources
	{
		static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();
		static string Root { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

		static string FindFile(string path)
		{
			var dir = Path.Combine(Root, Path.GetDirectoryName(path) ?? "");
			if (!Directory.Exists(dir)) return null;
			var name = Path.GetFileName(path);
			// The engine matches a path in any case.
			return Directory.GetFiles(dir).FirstOrDefault(f => string.Equals(Path.GetFileName(f), name, StringComparison.OrdinalIgnoreCase) || string.Equals(Path.GetFileNameWithoutExtension(f), name, StringComparison.OrdinalIgnoreCase));
		}

		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static Object Load(string path, Type type)
		{
			var key = type.Name + ":" + path;
			if (assets.TryGetValue(key, out var cached)) return cached;
			Object asset;
			// A name matches with or without its extension, so a path written with its extension
			// loads here, though Unity's Resources.Load finds nothing for it.
			var file = FindFile(path);
			if (type == typeof(TextAsset) || (type == typeof(Object) && file != null))
				asset = file == null ? null : new TextAsset(File.ReadAllBytes(file)) { name = Path.GetFileName(path) };
			else if (type == typeof(GameObject) || type == typeof(Object))
				asset = Prefab(path);
			else if (typeof(Component).IsAssignableFrom(type))
				asset = Prefab(path).GetComponent(type);
			else
				asset = (Object)Activator.CreateInstance(type, true);
			if (asset != null && asset.name == null) asset.name = Path.GetFileName(path);
			return assets[key] = asset;
		}
		// A prefab's blank placeholder. A layout beside it ("Name.layout.txt", which gives the prefab its name
		// as written there) names, a line each, a part that the prefab holds ("Part/Path"), or a part and all
		// its children ("Part/Path: Child, Child (1)"; an empty path is the prefab itself), so a Find below
		// that part answers exactly.
		static GameObject Prefab(string path)
		{
			var prefab = GameObject.Asset(Path.GetFileName(path));
			var layout = FindFile(path + ".layout.txt");
			if (layout == null) return prefab;
			prefab.name = Path.GetFileName(layout).Substring(0, Path.GetFileName(layout).Length - ".layout.txt".Length);
			var exact = new List<GameObject>();
			foreach (var line in File.ReadAllLines(layout).Select(l => l.Split(':')).Where(l => l[0].Trim().Length > 0 || l.Length > 1))
			{
				var part = prefab.transform.Find(line[0].Trim());
				if (line.Length < 2) continue;
				foreach (var child in line[1].Split(',').Select(c => c.Trim()).Where(c => c.Length > 0)) part.Find(child);
				exact.Add(part.gameObject);
			}
			foreach (var part in exact) part.exact = true;
			return prefab;
		}
		/// <summary>
		/// Gives at most the one asset at that exact path, where Unity loads every asset in a
		/// folder.
		/// </summary>
		public static T[] LoadAll<T>(string path) where T : Object { var one = Load<T>(path); return one == null ? new T[0] : new[] { one }; }
		/// <summary>
		/// Does nothing; every loaded asset stays in the cache above.
		/// </summary>
		public static void UnloadUnusedAssets() { }
	}

	public class TextAsset : Object
	{
		readonly byte[] data;
		public TextAsset() : this(new byte[0]) { }
		public TextAsset(string text) : this(Encoding.UTF8.GetBytes(text)) { }
		internal TextAsset(byte[] data) { this.data = data; }
		public string text { get { return Encoding.UTF8.GetString(data); } }
		public byte[] bytes { get { return data; } }
		public override string ToString() { return text; }
	}

	// Art is blank: textures, sprites, materials and sounds keep what is set on them and draw nothing.
	public class Texture : Object
	{
		public virtual int width { get; set; }
		public virtual int height { get; set; }
		public FilterMode filterMode { get; set; }
		public TextureWrapMode wrapMode { get; set; }
	}
	public enum FilterMode { Point, Bilinear, Trilinear }
	public enum TextureWrapMode { Repeat, Clamp }
	public enum TextureFormat { Alpha8 = 1, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, DXT1 = 10, DXT5 = 12, BGRA32 = 14 }
	public class Texture2D : Texture
	{
		public byte[] data = new byte[0];
		public Texture2D() { }
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
		public Texture2D(int width, int height, TextureFormat format, bool mipChain) : this(width, height) { }
		// Takes the size from a PNG's header; the pixels are not decoded.
		public bool LoadImage(byte[] bytes)
		{
			data = bytes ?? new byte[0];
			if (data.Length >= 24 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G')
			{
				width = data[16] << 24 | data[17] << 16 | data[18] << 8 | data[19];
				height = data[20] << 24 | data[21] << 16 | data[22] << 8 | data[23];
				return true;
			}
			// Any other non-empty bytes count as a loaded image and leave the size as it was;
			// Unity returns false for data that is neither PNG nor JPEG.
			return data.Length > 0;
		}
		public bool LoadImage(byte[] bytes, bool markNonReadable) { return LoadImage(bytes); }
		/// <summary>
		/// Gives back the bytes last loaded, unchanged, instead of encoding the pixels; a texture
		/// never loaded gives an empty array.
		/// </summary>
		public byte[] EncodeToPNG() { return data; }
		public void Apply() { }
		/// <summary>
		/// Pixels are not kept: SetPixel is dropped and every GetPixel is clear.
		/// </summary>
		public void SetPixel(int x, int y, Color color) { }
		public Color GetPixel(int x, int y) { return Color.clear; }
	}
	public class Sprite : Object
	{
		public Texture2D texture { get; private set; }
		public Rect rect { get; private set; }
		public Vector2 pivot { get; private set; }
		public Bounds bounds { get { return new Bounds(Vector3.zero, new Vector3(rect.width, rect.height, 0)); } }
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return new Sprite { texture = texture, rect = rect, pivot = pivot, name = texture?.name }; }
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit) { return Create(texture, rect, pivot); }
	}
	public struct Bounds
	{
		public Vector3 center, size;
		public Bounds(Vector3 center, Vector3 size) { this.center = center; this.size = size; }
		public Vector3 extents { get { return size * 0.5f; } }
	}
	public class Material : Object
	{
		public Color color { get; set; } = Color.white;
		public Texture mainTexture { get; set; }
		public Shader shader { get; set; }
		public Material() { }
		Dictionary<string, object> properties = new Dictionary<string, object>();
		public Material(Material source) { color = source.color; mainTexture = source.mainTexture; shader = source.shader; properties = new Dictionary<string, object>(source.properties); }
		public Material(Shader shader) { this.shader = shader; }
		internal override Object Copy() { var m = new Material(this); return m; }
		public void SetColor(string property, Color value) { properties[property] = value; }
		public Color GetColor(string property) { return properties.TryGetValue(property, out var v) ? (Color)v : Color.white; }
		public void SetFloat(string property, float value) { properties[property] = value; }
		public float GetFloat(string property) { return properties.TryGetValue(property, out var v) ? (float)v : 0f; }
		public void SetTexture(string property, Texture value) { properties[property] = value; }
		public Texture GetTexture(string property) { return properties.TryGetValue(property, out var v) ? (Texture)v : null; }
		public void SetTextureOffset(string property, Vector2 offset) { properties[property + "_offset"] = offset; }
		public Vector2 GetTextureOffset(string property) { return properties.TryGetValue(property + "_offset", out var v) ? (Vector2)v : Vector2.zero; }
		public void SetTextureScale(string property, Vector2 scale) { properties[property + "_scale"] = scale; }
		public Vector2 GetTextureScale(string property) { return properties.TryGetValue(property + "_scale", out var v) ? (Vector2)v : Vector2.one; }
		/// <summary>
		/// Always true, where Unity answers from the material's shader.
		/// </summary>
		public bool HasProperty(string property) { return true; }
	}
	/// <summary>
	/// Any name gives a new shader; Unity returns null for a name it cannot find.
	/// </summary>
	public class Shader : Object { public static Shader Find(string name) { return new Shader { name = name }; } }
	public class AudioClip : Object { public float length { get; set; } }
	public class Font : Object { }
	public class Mesh : Object { }
}
