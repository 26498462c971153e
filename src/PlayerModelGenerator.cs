using UnityEngine;

namespace cyberio
{
	/// <summary>
	/// Builds the pitch figures from the footballer model: the model's child 0 is the pivot, the
	/// pivot's child 0 the animated object (Animator), whose child 0 is the mesh, child 1 the
	/// goalkeeper extras and child 2 the physio's bag (both hidden until the match controller
	/// shows them). The figure is sized by the player's height and dressed in the kit its type
	/// wears in this fixture.
	/// </summary>
	public class PlayerModelGenerator : MonoBehaviour
	{
		const float MODEL_HEIGHT = 1.8f;

		public GameObject playerModelPrefab;
		public FixtureKitHelper kitHelper;

		public GameObject GeneratePlayer(SeFixtureInfo.SePlayerInfo player, SeController.PitchPlayerType type, SeController.PlayerVisuals visual)
		{
			GameObject model = Instantiate(playerModelPrefab);

			Transform pivot = model.transform.Find("Pivot");
			Transform anim = pivot.Find("Anim");
			Transform mesh = anim.Find("Mesh");
			anim.Find("GoalkeeperExtras").gameObject.SetActive(false);
			anim.Find("PhysioExtras").gameObject.SetActive(false);

			float height = visual.playerHeight > 0f ? visual.playerHeight : MODEL_HEIGHT;
			float scale = height / MODEL_HEIGHT;
			pivot.localScale = new Vector3(scale, scale, scale);

			Material kit = mesh.GetComponent<SkinnedMeshRenderer>().material;
			kit.color = kitHelper.GetColourUsingPlayerType(type)[0];
			kit.SetFloat("_SkinColour", player.skinColour);
			kit.SetFloat("_HairStyle", player.hairStyle);
			kit.SetFloat("_HairColour", player.hairColour);
			kit.SetFloat("_FacialHair", player.facialHair);
			return model;
		}
	}
}
