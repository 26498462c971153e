using UnityEngine;
using UnityEngine.UI;

namespace cyberio
{
	/// <summary>
	/// A row of tabs: the children of this object. The selected tab is drawn in the highlight
	/// colours, the others in the plain ones.
	/// </summary>
	public class TabsBlue : MonoBehaviour
	{
		private static readonly Color SelectedBackground = new Color32(0, 120, 215, 255);
		private static readonly Color PlainBackground = new Color32(40, 40, 40, 255);
		private static readonly Color SelectedText = Color.white;
		private static readonly Color PlainText = new Color32(160, 160, 160, 255);

		public void TabSelectedIndex(int index)
		{
			for (int i = 0; i < transform.childCount; i++)
			{
				Transform tab = transform.GetChild(i);
				bool selected = i == index;

				Image background = tab.GetComponent<Image>();
				if (background != null)
				{
					background.color = selected ? SelectedBackground : PlainBackground;
				}

				Text label = tab.GetComponentInChildren<Text>(true);
				if (label != null)
				{
					label.color = selected ? SelectedText : PlainText;
				}
			}
		}
	}
}
