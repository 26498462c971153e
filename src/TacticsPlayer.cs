using UnityEngine;
using UnityEngine.UI;

namespace cyberio
{
	/// <summary>
	/// A player token on the tactics screen (on the pitch or in a list).
	/// </summary>
	public class TacticsPlayer : MonoBehaviour
	{
		public int playerID;
		public UsedFor usedFor;

		/// <summary>
		/// Shows the arrow of the role on the token: the sprite "Tactics/RoleArrows/&lt;ROLE&gt;"
		/// in the child "RoleArrow".
		/// </summary>
		public void SetRoleArrowSprite(Tactics.PlayerRoles role)
		{
			Transform arrow = transform.Find("RoleArrow");
			if (arrow == null)
			{
				return;
			}
			arrow.gameObject.SetActive(true);
			Image image = arrow.GetComponent<Image>();
			if (image != null)
			{
				image.sprite = Resources.Load<Sprite>("Tactics/RoleArrows/" + role.ToString());
			}
		}
	}
}
