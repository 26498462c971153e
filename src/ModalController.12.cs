using UnityEngine;

namespace cyberio
{
	public partial class ModalController : MonoBehaviour
	{
		/// <summary>
		/// The upgrade pop-up's button: upgrades the facility, or tells why it cannot; then the
		/// pop-up, the club points and the facilities screen show the new level.
		/// </summary>
		public void UpgradeFacility(int id, GameObject modal)
		{
			string refusal = Facilities.GetUpgradeRefusal(id);
			if (refusal != null)
			{
				Helpers.ShowToast(Translation.GetText(refusal));
				return;
			}

			Facilities.UpgradeFacility(id);
			RefreshFacilityUpgradeModal(id, modal);
			UI.GetInstance().UpdateClubPointsBlobs();
			UI.GetInstance().updateBottomBar();
			FacilitiesScreen.Redraw();
			Save.SaveData(Save.currentSlot, true);
		}
	}
}
