using UnityEngine;
using UnityEngine.UI;

namespace cyberio
{
	/// <summary>
	/// The circle under a pitch figure: the player's name above it and, in the 2D view, the disc in
	/// the kit colour.
	/// </summary>
	public class PlayerDetailsCircleController : MonoBehaviour
	{
		public string playerName = string.Empty;
		public Color colour2D = Color.white;

		public void SetName(string name)
		{
			playerName = name ?? string.Empty;
			transform.Find("Name").GetComponent<Text>().text = playerName;
		}

		public void Set2DColour(Color colour)
		{
			colour2D = colour;
			transform.Find("Circle2D").GetComponent<SpriteRenderer>().color = colour;
		}
	}
}
