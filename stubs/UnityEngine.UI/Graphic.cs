// Stand-in for the engine's UI graphics (UnityEngine.UI Graphic, MaskableGraphic, Text, Image): plain
// components that keep what the scripts set and draw nothing; TestScreen.Dump shows the texts.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public abstract class Graphic : UIBehaviour
	{
		public virtual Color color { get; set; } = Color.white;
	}

	public abstract class MaskableGraphic : Graphic { }

	public class Text : MaskableGraphic
	{
		string textValue = "";
		public virtual string text { get { return textValue; } set { textValue = value ?? ""; } }
	}

	public class Image : MaskableGraphic
	{
		public Sprite sprite { get; set; }
		public float alphaHitTestMinimumThreshold { get; set; }
	}
}
