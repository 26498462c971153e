// Stand-in for the engine's UnityEngine.SceneManagement. Scenes are not loaded from files: loading one
// runs the set-up that the host registered under its name (the objects that the scripts find by name).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Single, Additive }

	public struct Scene
	{
		internal string sceneName;
		public string name { get { return sceneName; } }
		/// <summary>
		/// The path here is the scene's name. The engine gives the scene asset's path instead.
		/// </summary>
		public string path { get { return sceneName; } }
		public int buildIndex { get { return SceneManager.buildOrder.IndexOf(sceneName); } }
		public bool isLoaded { get { return SceneManager.loaded.Contains(sceneName); } }
		public bool IsValid() { return sceneName != null; }
		public int rootCount { get { return GetRootGameObjects().Length; } }
		public GameObject[] GetRootGameObjects() { var n = sceneName; return GameObject.roots.Where(g => g.sceneName == n).ToArray(); }
	}

	public static class SceneManager
	{
		// The scenes' set-ups, by name, in build order: the host fills these in.
		public static readonly Dictionary<string, Action> setUps = new Dictionary<string, Action>();
		public static readonly List<string> buildOrder = new List<string>();
		internal static readonly List<string> loaded = new List<string>();
		static string active;
		static readonly List<(string name, LoadSceneMode mode, AsyncOperation op)> pending = new List<(string, LoadSceneMode, AsyncOperation)>();

		public static event Action<Scene, LoadSceneMode> sceneLoaded;
		public static event Action<Scene> sceneUnloaded;
		public static event Action<Scene, Scene> activeSceneChanged;

		public static int sceneCount { get { return loaded.Count; } }
		public static int sceneCountInBuildSettings { get { return buildOrder.Count; } }
		public static Scene GetActiveScene() { return new Scene { sceneName = active }; }
		public static Scene GetSceneByName(string name) { return new Scene { sceneName = loaded.Contains(name) ? name : null }; }
		public static Scene GetSceneAt(int index) { return new Scene { sceneName = loaded[index] }; }
		/// <summary>
		/// This always returns true and makes any scene active, even one that is not loaded or not
		/// valid. The engine refuses such a scene and returns false.
		/// </summary>
		public static bool SetActiveScene(Scene scene) { var old = GetActiveScene(); active = scene.name; activeSceneChanged?.Invoke(old, scene); return true; }
		internal static string Current { get { return active; } }

		static string NameOf(int index) { return buildOrder[index]; }

		// As in the engine, a scene asked for during a frame is loaded when the frame ends.
		public static void LoadScene(string sceneName) { LoadScene(sceneName, LoadSceneMode.Single); }
		public static void LoadScene(int sceneBuildIndex) { LoadScene(NameOf(sceneBuildIndex), LoadSceneMode.Single); }
		public static void LoadScene(string sceneName, LoadSceneMode mode) { pending.Add((sceneName, mode, null)); }
		public static AsyncOperation LoadSceneAsync(string sceneName) { return LoadSceneAsync(sceneName, LoadSceneMode.Single); }
		public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) { return LoadSceneAsync(NameOf(sceneBuildIndex), LoadSceneMode.Single); }
		/// <summary>
		/// The load finishes at the end of this same frame, in RunPending, and the operation is
		/// then complete. In the engine an async load runs over several frames.
		/// </summary>
		public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
		{
			var op = new AsyncOperation();
			pending.Add((sceneName, mode, op));
			return op;
		}
		public static AsyncOperation UnloadSceneAsync(string sceneName)
		{
			var op = new AsyncOperation();
			// Unloading here happens at once, inside the call, and the operation is already done
			// when it is returned. In the engine it runs over later frames.
			Unload(sceneName);
			op.Complete();
			return op;
		}
		public static AsyncOperation UnloadSceneAsync(int sceneBuildIndex) { return UnloadSceneAsync(NameOf(sceneBuildIndex)); }
		public static AsyncOperation UnloadSceneAsync(Scene scene) { return UnloadSceneAsync(scene.name); }

		static void Unload(string sceneName)
		{
			foreach (var g in GameObject.roots.Where(g => g.sceneName == sceneName && !g.keepOnLoad).ToList()) g.DestroyNow();
			if (loaded.Remove(sceneName)) sceneUnloaded?.Invoke(new Scene { sceneName = sceneName });
			if (active == sceneName) active = loaded.LastOrDefault();
		}

		// Loads a scene at once: what the host does for the first scene, and the loop at a frame's end.
		public static void LoadNow(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
		{
			// A scene with no set-up throws here, at the end of the frame that asked for it. The
			// engine logs an error instead.
			if (!setUps.TryGetValue(sceneName, out var setUp)) throw new ArgumentException("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings");
			if (mode == LoadSceneMode.Single)
				foreach (var s in loaded.ToList()) Unload(s);
			var previous = active;
			loaded.Add(sceneName);
			active = mode == LoadSceneMode.Single || previous == null ? sceneName : previous;
			var building = loadingScene;
			loadingScene = sceneName;
			try { setUp(); }
			finally { loadingScene = building; }
			Time.LevelLoaded();
			sceneLoaded?.Invoke(new Scene { sceneName = sceneName }, mode);
		}
		internal static string loadingScene;

		internal static void RunPending()
		{
			while (pending.Count > 0)
			{
				var (name, mode, op) = pending[0];
				pending.RemoveAt(0);
				LoadNow(name, mode);
				op?.Complete();
			}
		}

		internal static void Reset() { pending.Clear(); loaded.Clear(); active = null; }
	}
}
