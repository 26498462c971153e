// The scenes' set-ups: the objects that the scripts find by name, with the components they look up.
// What a script finds and the set-up does not make comes in as a blank placeholder.
using System.Collections.Generic;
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
		public const string Match = "Match";

		public static void Register()
		{
			SceneManager.setUps.Clear();
			SceneManager.buildOrder.Clear();
			Add(Boot, () => SceneManager.LoadScene(1));
			Add(Menu, SetUpMenu);
			Add(Match, SetUpMatch);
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

		// The match scene: the pitch holding the match's controller, its overlay canvas, the cameras,
		// the stadium with its hoardings (two materials: the board and its advert) and the billboards'
		// scrolling curve.
		static void SetUpMatch()
		{
			new GameObject("OverlayCanvasMatch").AddComponent<Canvas>();
			new GameObject("MatchCameras").AddComponent<MatchCameraController>();
			var extras = new GameObject("PitchExtras");
			extras.AddComponent<StadiumGenerator>();
			var hoardings = new GameObject("HoardingsE");
			hoardings.transform.SetParent(extras.transform);
			hoardings.AddComponent<MeshRenderer>().sharedMaterials = new[] { new Material(), new Material() };
			var billboards = new GameObject("Billboards").AddComponent<MatchBillboardController>();
			billboards.scrollingAnimCurves = new List<AnimationCurve> { new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 1f)) };
			new GameObject("PitchHolder").AddComponent<SeController>();
		}
	}
}
