// The scenes' set-ups: the objects that the scripts find by name, with the components they look up.
// Below them, what a script finds by a relative path and the set-up does not make comes in as a blank
// placeholder; a GameObject.Find of what is not there is null.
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
			SetUpPrefabs();
		}

		// What the prefabs hold beyond their children: the match report pop-up's report is drawn in
		// its modal layout.
		static void SetUpPrefabs()
		{
			Resources.Load<GameObject>("Modals/MatchReportModal").GetComponent<MatchReportScreen>().isModal = true;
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
			Child(overlay, "Toast").AddComponent<Toast>();
			new GameObject("UI").AddComponent<UI>();
			new GameObject("AdsController").AddComponent<AdsController>();
			new GameObject("AudioController").AddComponent<AudioController>();
			new GameObject("GameContainer").AddComponent<Game>();
		}

		// The match scene: the pitch holding the match's controller, its overlay canvas, the cameras,
		// the stadium with its hoardings (two materials: the board and its advert), the goals with their
		// netting, the sun, night lights and weather, the billboards' scrolling curve and the player
		// model generator with its model's animations.
		static void SetUpMatch()
		{
			new GameObject("OverlayCanvasMatch").AddComponent<Canvas>();
			new GameObject("OverlayCanvas").AddComponent<Canvas>();
			new GameObject("UI").AddComponent<UI>();
			new GameObject("AudioController").AddComponent<AudioController>();
			var cameras = new GameObject("MatchCameras");
			cameras.AddComponent<MatchCameraController>();
			Child(Child(cameras, "TVCamera"), "DirectionTarget");
			var gameCamera = Child(Child(new GameObject("SceneManager"), "CameraAnchor"), "GameCamera");
			gameCamera.AddComponent<Camera>();
			gameCamera.AddComponent<AudioListener>();
			var extras = new GameObject("PitchExtras");
			extras.AddComponent<StadiumGenerator>();
			foreach (var side in new[] { "E", "N", "W", "S" })
				Child(extras, "Hoardings" + side).AddComponent<MeshRenderer>().sharedMaterials = new[] { new Material(), new Material() };
			var goals = Child(extras, "Goals");
			foreach (var goal in new[] { "GoalEast", "GoalWest" })
				Child(Child(goals, goal), "Netting").AddComponent<Cloth>();
			var sun = Child(Child(extras, "SunRotationCorrector"), "Sun");
			sun.AddComponent<Light>();
			sun.AddComponent<MatchTimeOfDay>();
			var night = new GameObject("NightMatchLighting");
			night.AddComponent<Light>();
			Child(night, "NightMatchLights").AddComponent<Light>();
			var weather = new GameObject("WeatherEffects");
			foreach (var effect in new[] { "HeavyRain", "LightRain", "HeavySnow", "LightSnow" })
				Child(weather, effect).AddComponent<ParticleSystem>();
			var billboards = new GameObject("Billboards").AddComponent<MatchBillboardController>();
			billboards.scrollingAnimCurves = new List<AnimationCurve> { new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 1f)) };
			PlayerModel.SetUp(new GameObject("PlayerGenerator").AddComponent<PlayerModelGenerator>());
			new GameObject("PitchHolder").AddComponent<SeController>();
		}

		static GameObject Child(GameObject parent, string name)
		{
			var child = new GameObject(name);
			child.transform.SetParent(parent.transform);
			return child;
		}
	}
}
