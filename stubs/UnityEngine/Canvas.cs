// Stand-in for the engine's Canvas and CanvasGroup: they keep what the scripts set; a CanvasGroup that is
// not interactable or does not block raycasts keeps a touch (TestScreen.Tap) from the controls under it.
namespace UnityEngine
{
	public class Canvas : Behaviour
	{
		public Camera worldCamera { get; set; }
		public int sortingOrder { get; set; }
		public int sortingLayerID { get; set; }
	}

	public class CanvasGroup : Behaviour
	{
		public float alpha { get; set; } = 1f;
		public bool interactable { get; set; } = true;
		public bool blocksRaycasts { get; set; } = true;
	}
}
