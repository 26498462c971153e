// Stand-in for the engine's UnityEngine.UI ScrollRect: keeps the scroll position the scripts set.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class ScrollRect : UIBehaviour
	{
		public float verticalNormalizedPosition { get; set; } = 1f;
	}
}
