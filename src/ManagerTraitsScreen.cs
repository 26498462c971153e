/*
 * Fills the manager traits panel. For each unlock level up to currentLevel, which is fixed at 2 so
 * only Level2 qualifies, it takes the next three entries from the available traits. It then
 * reveals each slot's icon and name, hides the Unknown marker, and wires the slot's button to open
 * that trait's modal.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace cyberio
{
    public class ManagerTraitsScreen : MonoBehaviour
    {
		public void drawManagerTraitsScreen()
		{
			Game game = Game.instance;
			GameObject HUDCanvas = UI.GetInstance().gameCanvas;
			GameObject HUDPanel = HUDCanvas.transform.Find("managerTraitsScreen").gameObject;

			var levels = new List<int> {
				2, 4, 6, 8, 10
			};

			var currentLevel = 2;
			var allChosenTraits = ManagerTraits.getAvailableTraits();

			var traitChosenIndex = 0;

			foreach (var level in levels)
			{
				if (level <= currentLevel)
				{
					GameObject traitLevel = HUDPanel.transform.Find("Level" + level).gameObject;

					for (var i = 1; i <= 3; i++)
					{
						// traitChosenIndex keeps counting across levels, so a second shown level
						// would read entries 3 to 5.
						var currentTrait = allChosenTraits[traitChosenIndex];
						var traitSlot = traitLevel.transform.Find("Trait" + i).gameObject;
						var traitIcon = traitSlot.transform.Find("TraitIcon").gameObject;
						var traitName = traitSlot.transform.Find("TraitName").gameObject;
						var traitUnknown = traitSlot.transform.Find("Unknown").gameObject;

						traitUnknown.SetActive(false);
						traitIcon.SetActive(true);
						traitName.SetActive(true);

						traitName.GetComponent<Text>().text = ManagerTraitData.getName(currentTrait);

						// currentTrait is declared inside the loop, so each lambda captures its
						// own trait ID rather than the last one.
						traitSlot.GetComponent<Button>().onClick.AddListener(() => ModalController.Instance().showManagerTraitModal(currentTrait));

						traitChosenIndex++;
					}
				}
			}
		}
	}
}
