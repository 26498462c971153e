// The scenes' set-ups: the objects that the scripts find by name, with the components they look up.
using UnityEngine.SceneManagement;

namespace Host
{
	public static class Scenes
	{
		public const string First = "StartScene";

		public static void Register()
		{
			SceneManager.setUps.Clear();
			SceneManager.buildOrder.Clear();
			Add(First, () => { });
		}

		static void Add(string name, System.Action setUp)
		{
			SceneManager.setUps[name] = setUp;
			SceneManager.buildOrder.Add(name);
		}

		public static void LoadFirst() { SceneManager.LoadNow(First); }
	}
}
