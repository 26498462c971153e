// The scenes' set-ups: the objects that the scripts find by name, with the components they look up.
// What a script finds and the set-up does not make comes in as a blank placeholder.
using cyberio;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Host
{
	public static class Scenes
	{
		// The build order: the boot scene the player starts in hands on to the game's menu scene
		// (build index 1, which the game reloads to restart).
		public const string Boot = "Boot";
		public const string Menu = "SP_Generated_Scene";

		public static void Register()
		{
			SceneManager.setUps.Clear();
			SceneManager.buildOrder.Clear();
			Add(Boot, () => SceneManager.LoadScene(1));
			Add(Menu, SetUpMenu);
		}

		static void Add(string name, System.Action setUp)
		{
			SceneManager.setUps[name] = setUp;
			SceneManager.buildOrder.Add(name);
		}

		public static void LoadFirst() { SceneManager.LoadNow(Boot); }

		static void SetUpMenu()
		{
			new GameObject("SplashLoadingScreen");
			new GameObject("GameCanvas").AddComponent<Canvas>();
			var overlay = new GameObject("OverlayCanvas");
			overlay.AddComponent<Canvas>();
			var toast = new GameObject("Toast");
			toast.transform.SetParent(overlay.transform);
			toast.AddComponent<Toast>();
			new GameObject("UI").AddComponent<UI>();
			new GameObject("GameContainer").AddComponent<Game>();
		}
	}
}
