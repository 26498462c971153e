using UnityEngine;

namespace cyberio
{
	public partial class ModalController : MonoBehaviour
	{
		/// <summary>
		/// The top bar's free pack, given as the reward videos give it: a video for the free pack
		/// when it is due, or for the extra pack while the free one is waited for. Without a video
		/// to watch, the bonus pop-up opens the pack, tells when the next is ready or, offline,
		/// asks the server again.
		/// </summary>
		public void OfferFreePack()
		{
			Game game = Game.instance;
			if (game.freePackState != Game.PackState.Offline)
			{
				game.SetFreePackState();
			}

			bool video = AdsController.Instance != null && AdsController.Instance.IsRewardVideoAvailable();
			if (video && game.freePackState == Game.PackState.PackAvailable)
			{
				AdsController.Instance.ShowRewardVideo(RewardVideoType.FirstFreePackReward);
			}
			else if (video && game.freePackState == Game.PackState.WaitForNextPack && game.IsFreePackDue(game.RewardVideoFreePackDate))
			{
				AdsController.Instance.ShowRewardVideo(RewardVideoType.ExtraFreePackReward);
			}
			else
			{
				ShowFreeBonusModal();
			}
		}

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
