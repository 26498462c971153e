using UnityEngine;
using UnityEngine.UI;

namespace cyberio
{
	/// <summary>
	/// A player card: name, position, nationality, age, the overall rating star (OVRRATING), the
	/// photo and a small attributes panel, OutfieldAttrs or GKAttrs. Each child of the attributes
	/// panel shows one grouped attribute in its "Num" text, in the order of
	/// Attributes.GetAttributesForDisplay from index 2 on (0 is the overall rating, 1 the second
	/// headline value).
	/// </summary>
	public class PlayerCard : MonoBehaviour
	{
		private const string DEFAULT_PLAYER_IMAGE = "https://cdn.example/images/player/";

		/// <summary>
		/// Back to the outfield panel with its values cleared, before a player is drawn.
		/// </summary>
		public void InitAttributesPanel()
		{
			GameObject outfield = transform.Find("OutfieldAttrs").gameObject;
			GameObject keeper = transform.Find("GKAttrs").gameObject;
			outfield.SetActive(true);
			keeper.SetActive(false);

			foreach (Transform attribute in outfield.transform)
			{
				attribute.Find("Num").GetComponent<Text>().text = "0";
			}
			foreach (Transform attribute in keeper.transform)
			{
				attribute.Find("Num").GetComponent<Text>().text = "0";
			}
		}

		public void FillPlayerDetails(int playerID)
		{
			PlayerAttributes attributes = Attributes.GetAttributesForDisplay(playerID);
			int rating = attributes.groupedAttrs[0];
			Color positionColour = Player.GetPositionColour(playerID);

			transform.Find("PlayerNameBox/Text").GetComponent<Text>().text = Player.GetName(playerID, false);
			transform.Find("OVRRATING/Num").GetComponent<Text>().text = rating == -1 ? "??" : rating.ToString();
			transform.Find("Position/Text").GetComponent<Text>().text = Helpers.GetPlayerPositionString(Player.GetPosition(playerID, true));
			transform.Find("Position/Text").GetComponent<Text>().color = positionColour;
			transform.Find("Age/Text").GetComponent<Text>().text = Player.GetAge(playerID).ToString();
			transform.Find("Nation").GetComponent<Image>().sprite = ImageController.GetCountryFlag(CountryData.GetCode(PlayerData.GetCountryDataID(playerID)));
		}

		public void DrawPlayerMiniAttributes(int playerID)
		{
			DrawPlayerMiniAttributes(playerID, false);
		}

		/// <summary>
		/// Fills the keeper or outfield panel. With colourByValue each value takes the rating
		/// colour scale; otherwise the texts keep their colour. An unknown value (-1) shows "??".
		/// </summary>
		public void DrawPlayerMiniAttributes(int playerID, bool colourByValue)
		{
			PlayerAttributes attributes = Attributes.GetAttributesForDisplay(playerID);
			GameObject outfield = transform.Find("OutfieldAttrs").gameObject;
			GameObject keeper = transform.Find("GKAttrs").gameObject;
			outfield.SetActive(!attributes.isKeeper);
			keeper.SetActive(attributes.isKeeper);

			GameObject panel = attributes.isKeeper ? keeper : outfield;
			int idx = 2;
			foreach (Transform attribute in panel.transform)
			{
				Text num = attribute.Find("Num").GetComponent<Text>();
				int value = idx < attributes.groupedAttrs.Length ? attributes.groupedAttrs[idx] : -1;
				num.text = value == -1 ? "??" : value.ToString();
				if (colourByValue && value != -1)
				{
					num.color = Game.instance.getColourForText(value / 10f);
				}
				idx++;
			}
		}

		/// <summary>
		/// The photo from the name pack, through the game's image cache; the placeholder without one.
		/// </summary>
		public void GetPlayerImage(int playerID)
		{
			Image image = transform.Find("PlayerImage").GetComponent<Image>();
			string photo = Game.instance.g_PlayerData[playerID].PhotoFileName;

			if (string.IsNullOrEmpty(photo))
			{
				Game.instance.LoadDefaultImage(DEFAULT_PLAYER_IMAGE, image);
			}
			else
			{
				Game.instance.StartCoroutine(Game.instance.LoadImage(Helpers.GetPlayerImageUrl(photo), photo, image, Game.instance.cachedPlayerImages, "player_image_cache", DEFAULT_PLAYER_IMAGE));
			}
		}
	}
}
