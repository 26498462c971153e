/*
 * Builds and wires the club-related modals: search filters for squad value and transfer status,
 * manager trait, match report, league picker, scout assignment, level-up rewards, facility and
 * training-drill details, and data-pack selection. Each Show method picks a prefab, usually a
 * desktop or mobile variant, and hands it to DisplayModal with a translated title. It returns
 * early when DisplayModal gives back null; otherwise it finds children by fixed hierarchy paths,
 * fills their text and images, and attaches click handlers. Most handlers push the chosen value
 * into a static screen or game method and then call CloseModal. RefreshFacilityUpgradeModal can
 * also be called on its own to redraw an open facility modal.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Events;
using System;
using System.Collections.Generic;
using System.Linq;

namespace cyberio
{
	public partial class ModalController : MonoBehaviour
	{
		/// <summary>
		/// minVal and maxVal are slider positions in thousands, not raw values. Confirming
		/// multiplies them back by 1000 before handing them to the club search.
		/// </summary>
		public void ShowPlayerValueModal(int minVal, int maxVal)
		{
			GameObject playerValueModal = null;

			// The international build has its own prefabs. On desktop the prefab always comes
			// straight from Resources; on mobile it goes through the asset-bundle-or-Resources
			// loader.
			if (Game.isInternational)
			{
				// Use international version of modal
				if (!Game.isDesktop)
				{
					playerValueModal = UI.GetInstance().LoadScreenFromAssetBundleOrResources(ref playerValueModal, "PlayerValueModal_Int", "Modals");
				}
				else
				{
					playerValueModal = Resources.Load<GameObject>("Modals/" + "PlayerValueModal_Desktop_Int");
				}
			}
			else if (Game.isDesktop) 
			{
				playerValueModal = Resources.Load<GameObject>("Modals/" + "PlayerValueModal_Desktop");
			}
			else
			{
				playerValueModal = UI.GetInstance().LoadScreenFromAssetBundleOrResources(ref playerValueModal, "PlayerValueModal", "Modals");
			}

			// A null result means no modal was shown, so none of the child lookups below are
			// attempted.
			GameObject modal = DisplayModal(playerValueModal, Translation.GetText("Squad-Value"));
			if (modal == null)
				return;

			// These paths must match the prefab hierarchy exactly; Find returns null for a missing
			// child, and the GetComponent call on it then throws.
			Button confirmBtn = modal.transform.Find("BottomPanel/Content/ConfirmBtn").GetComponent<Button>();
			Slider minSlider = modal.transform.Find("BottomPanel/Content/MinValueSlider").GetComponent<Slider>();
			Slider maxSlider = modal.transform.Find("BottomPanel/Content/MaxValueSlider").GetComponent<Slider>();
			Text minText = modal.transform.Find("BottomPanel/Content/MinValueText").GetComponent<Text>();
			Text maxText = modal.transform.Find("BottomPanel/Content/MaxValueText").GetComponent<Text>();

			modal.transform.Find("BottomPanel/Content/MaxValueTitle").GetComponent<Text>().text = Translation.GetText("max") + " " + Translation.GetText("Squad-Value");
			modal.transform.Find("BottomPanel/Content/MinValueTitle").GetComponent<Text>().text = Translation.GetText("min") + " " + Translation.GetText("Squad-Value");

			confirmBtn.transform.Find("Text").GetComponent<Text>().text = Translation.GetText("confirm");
			// The values are set before any listener is attached, so no onValueChanged callback
			// runs here. That is why both labels are filled by hand on the next lines.
			minSlider.value = minVal;
			maxSlider.value = maxVal;
			// Example: a slider at 250 is shown as the text for 250 × 1000 = 250000.
			minText.text = Helpers.GetValueText(minSlider.value * 1000, true);
			maxText.text = Helpers.GetValueText(maxSlider.value * 1000, true);

			FinanceScreen fs = new FinanceScreen();
			// Keeps min ≤ max. Raising min above max drags max up with it. Setting maxSlider.value
			// fires the max listener, but that listener's test fails because the two values are
			// now equal, so the pair cannot keep triggering each other.
			minSlider.onValueChanged.AddListener((float a) =>
			{
				if (minSlider.value > maxSlider.value)
				{
					maxSlider.value = minSlider.value;
				}

				// The top slider position 99999 gets a trailing "+" to show an open-ended upper
				// bound. Every other position shows only the formatted value.
				minText.text = (minSlider.value == 99999) ? Helpers.GetValueText(minSlider.value * 1000, true) + "+" : Helpers.GetValueText(minSlider.value * 1000, true);
			});

			// Mirror of the min listener: lowering max below min pulls min down to match.
			maxSlider.onValueChanged.AddListener((float a) =>
			{
				if (maxSlider.value < minSlider.value)
				{
					minSlider.value = maxSlider.value;
				}

				maxText.text = (maxSlider.value == 99999) ? Helpers.GetValueText(maxSlider.value * 1000, true) + "+" : Helpers.GetValueText(maxSlider.value * 1000, true);
			});

			confirmBtn.onClick.AddListener(() =>
			{
				// The float is cast to int before the multiply. Example: min 120 and max 4500 send
				// 120000 and 4500000.
				ClubSearchScreen.SetValueToSearch((int)minSlider.value * 1000, (int)maxSlider.value * 1000);
				CloseModal();	
			});
		}

		/// <summary>
		/// Lists five transfer-status filters. Each one writes its enum value to the club search
		/// and closes the modal.
		/// </summary>
		public void ShowTransferStatusModal()
		{
			GameObject transferStatusModal = null;
			
			if (Game.isDesktop)
			{
				transferStatusModal = Resources.Load<GameObject>("Modals/" + "TransferStatusModal_Desktop");
			}
			else
			{
				transferStatusModal = UI.GetInstance().LoadScreenFromAssetBundleOrResources(ref transferStatusModal, "TransferStatusModal", "Modals");
			}
			
			GameObject modal = DisplayModal(transferStatusModal, Translation.GetText("transfer-status"));
			
			if (modal == null)
				return;
	
			modal.transform.Find("BottomPanel/ScrollView/Content/Any/Text").GetComponent<Text>().text = Translation.GetText("any");
			modal.transform.Find("BottomPanel/ScrollView/Content/NotListed/Text").GetComponent<Text>().text = Translation.GetText("not-listed");
			modal.transform.Find("BottomPanel/ScrollView/Content/TransferListed/Text").GetComponent<Text>().text = Translation.GetText("transfer-listed");
			modal.transform.Find("BottomPanel/ScrollView/Content/LoanListed/Text").GetComponent<Text>().text = Translation.GetText("loan-listed");
			modal.transform.Find("BottomPanel/ScrollView/Content/FreeAgent/Text").GetComponent<Text>().text = Translation.GetText("free-agent");

			Button any = modal.transform.Find("BottomPanel/ScrollView/Content/Any").GetComponent<Button>();
			Button notListed = modal.transform.Find("BottomPanel/ScrollView/Content/NotListed").GetComponent<Button>();
			Button transferListed = modal.transform.Find("BottomPanel/ScrollView/Content/TransferListed").GetComponent<Button>();
			Button loanListed = modal.transform.Find("BottomPanel/ScrollView/Content/LoanListed").GetComponent<Button>();
			Button freeAgent = modal.transform.Find("BottomPanel/ScrollView/Content/FreeAgent").GetComponent<Button>();

			// Clearing first leaves each button with only the one handler added below, even if it
			// already had listeners attached.
			any.onClick.RemoveAllListeners();
			notListed.onClick.RemoveAllListeners();
			transferListed.onClick.RemoveAllListeners();
			loanListed.onClick.RemoveAllListeners();
			freeAgent.onClick.RemoveAllListeners();

			// Each button maps to exactly one TRANSFER_STATUS value; "any" passes
			// TRANSFER_STATUS.any instead of clearing the filter.
			any.onClick.AddListener(() =>
			{
				ClubSearchScreen.SetTransferStatusToSearch(TRANSFER_STATUS.any);
				CloseModal();
			});

			notListed.onClick.AddListener(() =>
			{
				ClubSearchScreen.SetTransferStatusToSearch(TRANSFER_STATUS.not_listed);
				CloseModal();
			});

			transferListed.onClick.AddListener(() =>
			{
				ClubSearchScreen.SetTransferStatusToSearch(TRANSFER_STATUS.transfer_listed);
				CloseModal();
			});

			loanListed.onClick.AddListener(() =>
			{
				ClubSearchScreen.SetTransferStatusToSearch(TRANSFER_STATUS.loan_listed);
				CloseModal();
			});

			freeAgent.onClick.AddListener(() =>
			{
				ClubSearchScreen.SetTransferStatusToSearch(TRANSFER_STATUS.free_agent);
				CloseModal();
			});
		}

		/// <summary>
		/// selectedTrait is passed to ManagerTraitData to get the name and description. Only those
		/// two text fields are filled here.
		/// </summary>
		public void showManagerTraitModal(int selectedTrait)
		{
			GameObject managerTraitModal = null;
			managerTraitModal = UI.GetInstance().LoadScreenFromAssetBundleOrResources(ref managerTraitModal, "ManagerTraitModal", "Modals");

			GameObject modal = DisplayModal(managerTraitModal, Translation.GetText("manager-traits"));
			if (modal == null)
				return;

			GameObject traitName = modal.transform.Find("BottomPanel/TraitName").gameObject;
			GameObject image = modal.transform.Find("BottomPanel/TraitImage").gameObject;
			GameObject desc = modal.transform.Find("BottomPanel/TraitDesc").gameObject;
			GameObject benefit = modal.transform.Find("BottomPanel/TraitBenefit").gameObject;

			// The trait name and description come from ManagerTraitData keyed by the same
			// selectedTrait index.
			traitName.GetComponent<Text>().text = ManagerTraitData.getName(selectedTrait);
			desc.GetComponent<Text>().text = ManagerTraitData.getDescription(selectedTrait);
		}

		/// <summary>
		/// The screen component on the prefab is initialised first. The fixture from the stack
		/// options is then drawn into it, so the prefab must carry a MatchReportScreen.
		/// </summary>
		public void ShowMatchReportModal(MatchReportScreenStackOpts matchReportOpts)
		{
			GameObject matchReport = null;

			var reportToLoad = Game.isDesktop ? "MatchReportModal_Desktop" : "MatchReportModal";
			matchReport = UI.GetInstance().LoadScreenFromAssetBundleOrResources(ref matchReport, reportToLoad, "Modals");

			GameObject modal = DisplayModal(matchReport, Translation.GetText("MatchReport"));
			if (modal == null) return;

			// InitMatchReportScreen runs before DrawMatchReport so the screen is prepared before
			// the fixture is drawn into it.
			modal.GetComponent<MatchReportScreen>().InitMatchReportScreen();
			modal.GetComponent<MatchReportScreen>().DrawMatchReport(matchReportOpts.fixture);
		}

		/// <summary>
		/// Builds one section per chosen country and one button per league in that country. It does
		/// this by cloning two inactive template children, ChosenCountry and Leagues/LeagueBtn, and
		/// activating the copies.
		/// </summary>
		public void showLeagueSelectModal()
		{
			GameObject matchTypeModal = null;

			var modalToLoad = Game.isDesktop ? "LeagueSelectModal_Desktop" : "LeagueSelectModal";
			matchTypeModal = UI.GetInstance().LoadScreenFromAssetBundleOrResources(ref matchTypeModal, modalToLoad, "Modals");

			GameObject modal = DisplayModal(matchTypeModal, Translation.GetText("league-select"));
			if (modal == null)
				return;

			// The container holds the template rows; the clones are added to it as siblings of the
			// template.
			GameObject container = modal.transform.Find("BottomPanel/ScrollView/Container").gameObject;
			GameObject chosenCountry = container.transform.Find("ChosenCountry").gameObject;
			List<int> chosenCountries = Game.instance.ChosenCountries;

			List<League> leagues = Game.instance.g_season.Leagues;

			// The countries come from Game.instance.ChosenCountries in list order. Leagues are
			// then matched to each one by AssocID.
			foreach (int chosenCountry_AssocID in chosenCountries)
			{
				// ~ Instantiate a gameobject from the prefab
				GameObject newCountry = UnityEngine.Object.Instantiate(chosenCountry);
				// SetParent keeps the world transform by default, which can change the local
				// scale. Copying the template's localScale afterwards keeps the clone the same
				// size as the template.
				newCountry.transform.SetParent(container.transform);
				newCountry.transform.localScale = chosenCountry.transform.localScale;
				newCountry.SetActive(true);

				// ~ Set up the country
				newCountry.transform.Find("CountryDetails/Image").GetComponent<Image>().sprite = ImageController.GetCountryFlag(CountryData.GetCode(chosenCountry_AssocID));
				newCountry.transform.Find("CountryDetails/Text").GetComponent<Text>().text = CountryData.GetName(chosenCountry_AssocID);

				// ~ Set up the leagues
				GameObject countryLeague = newCountry.transform.Find("Leagues/LeagueBtn").gameObject;
				// Every season league is scanned for every chosen country. A league whose AssocID
				// matches no chosen country gets no button.
				for (int i = 0; i < leagues.Count; i++)
				{
					// league is declared inside the loop body, so each button's click lambda
					// captures its own league. Capturing i and reading leagues[i] in the lambda
					// would instead see the final loop value.
					League league = leagues[i];
					// The photo filename is looked up for every league, including those skipped by
					// the country test below.
					string leaguePhotoFilename = Game.instance.g_LeagueData[league.LeagueDataID].PhotoFilename;

					// ~ Add each league of the country
					if (chosenCountry_AssocID == leagues[i].AssocID)
					{
						GameObject newCountryLeague = UnityEngine.Object.Instantiate(countryLeague);
						newCountryLeague.transform.SetParent(newCountry.transform.Find("Leagues"));
						newCountryLeague.transform.localScale = countryLeague.transform.localScale;
						newCountryLeague.SetActive(true);
						newCountryLeague.transform.Find("Text").GetComponent<Text>().text = LeagueData.GetName(league.LeagueDataID);

						// An empty filename uses the default badge. Otherwise an image-loading
						// coroutine runs on this MonoBehaviour, using the league image cache
						// dictionary and its cache key, so the badge may fill in after the modal
						// is already visible.
						if (leaguePhotoFilename.Length == 0)
							Game.instance.LoadDefaultImage("https://images.soccer-game.example/images/logos/leagues/", newCountryLeague.transform.Find("LeagueBadge").GetComponent<Image>());
						else StartCoroutine(Game.instance.LoadImage(Helpers.GetLeagueImageUrl(leaguePhotoFilename), leaguePhotoFilename, newCountryLeague.transform.Find("LeagueBadge").GetComponent<Image>(), Game.instance.cachedLeagueImages, "SM2018_league_image_cache", "https://images.soccer-game.example/images/logos/leagues/"));

						// ~  Set up the button
						newCountryLeague.GetComponent<Button>().onClick.AddListener(() =>
						{
							// Clicking redraws the league tables for that league, switches the
							// competition menu to its country, and then closes the modal.
							UI.GetInstance().leagueTablesScreen.drawLeagueTablesScreen(league.LeagueDataID);
							UI.GetInstance().ChangeCompMenuToMatchCountry(league.AssocID, league.LeagueDataID);
							CloseModal();
						});
					}
				}
			}
		}

		/// <summary>
		/// Unlike the other Show methods, this one returns the displayed modal, which may be null,
		/// and leaves all filling and wiring to the caller.
		/// </summary>
		public GameObject ShowAssignScoutModal()
		{
			var modalToLoad = Game.isDesktop ? "AssignScoutModal_Desktop" : "AssignScoutModal";

			GameObject assignScout = null;
			assignScout = UI.GetInstance().LoadScreenFromAssetBundleOrResources(ref assignScout, modalToLoad, "Modals");

			GameObject modal = DisplayModal(assignScout, Translation.GetText("scouting-assignment"));
			return modal;
		}

		/// <summary>
		/// managerLevel drives the reward lookup, the "Number" placeholder in the unlock message
		/// and the sprite name. For example, 5 loads Managerlevels/managerlevel5.
		/// </summary>
		public void ShowLevelUpModal(int managerLevel)
		{
			GameObject LevelupModal = null;
			LevelupModal = UI.GetInstance().LoadScreenFromAssetBundleOrResources(ref LevelupModal, "LevelupModal", "Modals");

			GameObject modal = DisplayModal(LevelupModal, Translation.GetText("congratulations"));
			if (modal == null)
				return;

			// The close button is wired only if the prefab has one at this path, so a variant
			// without it does not throw.
			if (modal.transform.Find("TopPanel/CloseBtn") != null)
			{
				modal.transform.Find("TopPanel/CloseBtn").GetComponent<Button>().onClick.AddListener(() =>
				{
					CloseModal();
				});
			}

			modal.transform.Find("BottomPanel/RewardsPanel/RewardsTopBar/RewardsText").GetComponent<Text>().text = Translation.GetText("rewards");

			GameObject text = modal.transform.Find("BottomPanel/Text").gameObject;
			GameObject credits = modal.transform.Find("BottomPanel/RewardsPanel/CreditsBox/CreditsAmount").gameObject;
			GameObject points = modal.transform.Find("BottomPanel/RewardsPanel/PointsBox/ClubPointsAmount").gameObject;

			// China builds swap the club-point icon for the sprite under ChinaShop.
			if (Game.instance.IsChinaBuild)
			{
				modal.transform.Find("BottomPanel/RewardsPanel/PointsBox/Clubpoint").GetComponent<Image>().sprite = Resources.Load<Sprite>("ChinaShop/clubpoint");
			}
			
			modal.transform.Find("BottomPanel/Text").GetComponent<Text>().text = Translation.GetText("rewards");
			text.GetComponent<Text>().text = Translation.TemplateReplace(
				Translation.GetText("manager-level-unlocked"),
				new Dictionary<string, string>()
				{
					{"Manager Level", Translation.GetText("manager-level") },
					{"Number", managerLevel.ToString()}
				});

			int clubId = Game.instance.ManagedClub[Game.instance.g_currUser].ClubID;
			// managerLevel indexes the reward table directly, so every level that can reach this
			// modal needs an entry there.
			ManagerLevelReward rewards = Constants.CONST_MANAGER_LEVEL_REWARDS[managerLevel];
			credits.GetComponent<Text>().text = rewards.Credits.ToString() + " " + Translation.GetText("upgrades-sm-credits");
			points.GetComponent<Text>().text = Translation.TemplateReplace(Translation.GetText("number-of-club-points"), new Dictionary<string, string>() { { "Number", rewards.ClubPoints.ToString() } });
			// The sprite name is the prefix plus the level number; if no such sprite exists,
			// Resources.Load gives null and the image shows no sprite.
			modal.transform.Find("BottomPanel/Image").GetComponent<Image>().sprite = Resources.Load<Sprite>("Managerlevels/" + "managerlevel" + managerLevel);
		}

		/// <summary>
		/// The unlockable's FacilityUnlockable component supplies the title, description, cost,
		/// image path and ID. The ID is reused for the refresh and for the upgrade button.
		/// </summary>
		public void ShowFacilityUpgradeModal(GameObject unlockable)
		{
			GameObject upgradeFacilityModal = null;

			FacilityUnlockable facilityInfo = unlockable.GetComponent<FacilityUnlockable>();

			if (Game.isDesktop)
			{
				upgradeFacilityModal = Resources.Load<GameObject>("Modals/" + "FacilityUpgradeModal_Desktop");
			}
			else
			{
				upgradeFacilityModal = null;
				upgradeFacilityModal = UI.GetInstance().LoadScreenFromAssetBundleOrResources(ref upgradeFacilityModal, "FacilityUpgradeModal", "Modals");
			}

			// facilityInfo.Name is treated as a translation key, as is Description below.
			GameObject modal = DisplayModal(upgradeFacilityModal, Translation.GetText(facilityInfo.Name));
			if (modal == null)
				return;

			modal.transform.Find("BottomPanel/FacilityDesc").GetComponent<Text>().text = Translation.GetText(facilityInfo.Description);
			modal.transform.Find("BottomPanel/Panel (1)/BenefitsTitle").GetComponent<Text>().text = Translation.GetText("benefits");
			// Passing the modal directly skips the name-based search in
			// RefreshFacilityUpgradeModal, which matters because the modal was just created.
			RefreshFacilityUpgradeModal(facilityInfo.ID, modal);

			// Cost 1 uses the singular string. Any other cost, including 0, goes through the
			// numbered template, e.g. cost 3 gives the "number-of-club-points" text with Number =
			// 3.
			if(facilityInfo.Cost == 1)
			{
				modal.transform.Find("BottomPanel/UpgradeBtn/Text").GetComponent<Text>().text = Translation.GetText("one-club-point");
			}
			else
			{
				modal.transform.Find("BottomPanel/UpgradeBtn/Text").GetComponent<Text>().text = Translation.TemplateReplace(Translation.GetText("number-of-club-points"), new Dictionary<string, string>() { { "Number", facilityInfo.Cost.ToString() } });
			}

			// The lambda captures this modal so UpgradeFacility can act on the same instance after
			// the click.
			modal.transform.Find("BottomPanel/UpgradeBtn").GetComponent<Button>().onClick.AddListener(() => UpgradeFacility(facilityInfo.ID, modal));
			modal.transform.Find("BottomPanel/Image").GetComponent<Image>().sprite = Resources.Load<Sprite>(facilityInfo.imagePath);
		}

		/// <summary>
		/// Refresh Facility Upgrade Modal
		/// </summary>
		public void RefreshFacilityUpgradeModal(int id, GameObject modal = null)
		{
			// device picks the same suffix the desktop prefab uses, so the search path matches the
			// instantiated clone's name.
			string device = string.Empty;

			if (Game.isDesktop) device = "_Desktop";

			//Find the canvas menu...
			var canvasOverlayMenu = GameObject.Find("OverlayCanvas");

			//...then use this to find the modal, if there is one
			Transform foundModal = modal != null ? modal.transform : canvasOverlayMenu.transform.Find("ModalPanel(Clone)/FacilityUpgradeModal" + device + "(Clone)");
			// When no modal is passed, it is looked for by the Instantiate-style "(Clone)" names
			// under OverlayCanvas. If it is not found the method does nothing, so calling it while
			// the modal is closed is harmless.
			modal = foundModal != null ? foundModal.gameObject : null;

			// Level, maximum level and benefits are all re-read from Facilities on each call, so
			// after an upgrade a refresh shows the new level.
			if (modal != null)
			{
				FacilityUnlockable upgrade = Facilities.GetFacilityUnlockable(id);
				int tree_id = Facilities.GetFacilityTree(id);
				string branch = Facilities.GetFacilityBranch(id);

				int currentLevel = Facilities.GetFacilityLevel(id);
				int maxLevel = Facilities.GetFacilityNumLevels(id);
				// A facility is unlockable when its tier is at most one above the highest fully
				// unlocked tier in its branch. Example: highest is 2, so a tier-3 facility hides
				// the Locked overlay and a tier-4 one keeps it.
				int highestUnlockedTierInBranch = Facilities.GetHighestFullyUnlockedFacilityTier(tree_id, branch);

				// If facility can be unlocked then hide the locked text
				if (upgrade.Tier <= highestUnlockedTierInBranch + 1)
					modal.transform.Find("BottomPanel/Locked").gameObject.SetActive(false);

				// Set the panel text
				modal.transform.Find("BottomPanel/Panel (3)/Text").GetComponent<Text>().text = (currentLevel > 0) ? (Translation.GetText("facilities-level") + " " + (currentLevel)) : string.Empty;

				// Example: level 2 of 5 shows "2/5"; level 0 shows "0/5" while the panel text
				// above stays empty.
				modal.transform.Find("BottomPanel/Image (1)/Text").GetComponent<Text>().text = currentLevel + "/" + maxLevel;

				// Locked and NoBorder are only ever deactivated here, never reactivated, so
				// repeated refreshes can remove them but not bring them back.
				if (currentLevel > 0)
					modal.transform.Find("BottomPanel/NoBorder").gameObject.SetActive(false);
				// The benefit text is built from the unlockable and the current level by
				// Facilities and replaces the previous text on each refresh.
				string benefitText = Facilities.GetFacilityBenefitsString(upgrade, currentLevel, false);
				modal.transform.Find("BottomPanel/Benefits").GetComponent<Text>().text = benefitText;
			}
		}

		/// <summary>
		/// Basic drills are always shown as unlocked at level 1 with their attribute list. Other
		/// drills map to a facility in the training tree and show that facility's benefits and
		/// level.
		/// </summary>
		public void ShowTrainingDrillModal(int trainingDrillId)
		{
			GameObject TrainingDrillModal = null;
			TrainingDrillModal = UI.GetInstance().LoadScreenFromAssetBundleOrResources(ref TrainingDrillModal, "TrainingDrillModal", "Modals");

			GameObject modal = DisplayModal(TrainingDrillModal, TrainingDrills.getDrillName(trainingDrillId));
			if (modal == null)
				return;

			modal.transform.Find("BottomPanel/BenefitsTitle").GetComponent<Text>().text = Translation.GetText("benefits");

			string benefitText = string.Empty;
			if (TrainingDrills.IsBasicDrill(trainingDrillId))
			{
				// The bullet is followed by U+FEFF, a zero-width no-break space, before the
				// attribute string.
				benefitText += " •\uFEFF ";
				benefitText += TrainingScreen.getDrillAttributesString(trainingDrillId);
				modal.transform.Find("BottomPanel/Panel (3)/Text").GetComponent<Text>().text = Translation.GetText("facilities-level") + " 1";
				modal.transform.Find("BottomPanel/Locked").gameObject.SetActive(false);
			}
			else
			{
				// The unlockable is resolved against the training tech tree specifically, through
				// the facility ID derived from the drill ID.
				FacilityTree tree = Constants.CONST_FACILITY_TECH_TREES[(int)FacilityTrees.TYPE.Training];
				int facilityId = TrainingDrills.Drill2FacilityID(trainingDrillId);
				FacilityUnlockable upgrade = Facilities.GetFacilityUnlockable(facilityId, tree);

				int currentLevel = Facilities.GetFacilityLevel(facilityId);
				int maxLevel = Facilities.GetFacilityNumLevels(facilityId);

				if (upgrade.Benefits != null)
				{
					foreach (FacilityBenefit benefit in upgrade.Benefits)
					{
						// Each benefit becomes one line. Increase is "+1" at level 0 or 1 and
						// "+1-N" at higher levels, e.g. level 3 gives "+1-3".
						benefitText += Translation.TemplateReplace(Translation.GetText(benefit.TemplateText), new Dictionary<string, string>()
						{
							{"Beneficiary", Translation.GetText(benefit.Beneficiary) },
							{"Increase", ("+" + 1 + (currentLevel > 1 ? "-" + currentLevel : string.Empty))}
						});
						benefitText += Environment.NewLine;
					}
				}
				// Level 0 shows the "locked" text and leaves the Locked overlay active; any higher
				// level shows the level and hides the overlay.
				modal.transform.Find("BottomPanel/Panel (3)/Text").GetComponent<Text>().text = (currentLevel > 0) ? (Translation.GetText("facilities-level") + " " + (currentLevel)) : (Translation.GetText("locked"));

				if (currentLevel > 0)
					modal.transform.Find("BottomPanel/Locked").gameObject.SetActive(false);
			}
			modal.transform.Find("BottomPanel/Benefits").GetComponent<Text>().text = benefitText;

			modal.transform.Find("BottomPanel/Image").GetComponent<Image>().sprite = TrainingDrills.GetDrillSprite(trainingDrillId);

		}

		/// <summary>
		/// showInfoPanel opens a simpler intro panel first; its choose button reveals the full list
		/// in BottomPanel. showCloseBtn false removes the close button so the modal has to be
		/// dismissed by picking a pack.
		/// </summary>
		public void ShowDataPackModal(bool showInfoPanel, bool showCloseBtn = true)
		{
			GameObject dataPackModal = null;

			// Don't duplicate datapack modal
			if (GameObject.Find("DataPackModal")) return;

			// Unlike the other modals, both variants load straight from Resources, and the mobile
			// prefab lives under StartUpFiles rather than Modals.
			if (Game.isDesktop)
			{
				dataPackModal = Resources.Load<GameObject>("Modals/DataPackModal_Desktop");
			}
			else
			{
				dataPackModal = Resources.Load<GameObject>("StartUpFiles/DataPackModal");
			}
			
			GameObject modal = DisplayModal(dataPackModal, Translation.GetText("choose-data-pack"));

			if (modal == null)
				return;

			// Renaming the clone lets the GameObject.Find guard above detect it on the next call,
			// which blocks a second copy while this one is active.
			modal.transform.name = "DataPackModal";
			
			GameObject bottomPanel = modal.transform.Find("BottomPanel").gameObject;
			// China builds use InfoPanel, others InfoPanelWest; only the chosen panel is toggled
			// below.
			GameObject infoPanel = Game.instance.IsChinaBuild ? modal.transform.Find("InfoPanel").gameObject : modal.transform.Find("InfoPanelWest").gameObject;

			GameObject text = modal.transform.Find("BottomPanel/PleaseWaitText").gameObject;
			text.GetComponent<Text>().text = Translation.GetText("please-wait");
			text.SetActive(true);

			// display error
			if (Game.ShowOffineText)
			{
				// When the offline flag is set, the wait text is replaced by the server error
				// message but stays visible.
				text.GetComponent<Text>().text = Translation.GetText("error-server");
			}
				

			if (Game.isDesktop)
			{
				// Desktop hack to change scrollbar size
				GameObject scrollbar = modal.transform.Find("BottomPanel/ScrollView/Scrollbar").gameObject;
				RectTransform rt = scrollbar.GetComponent<RectTransform>();
				rt.sizeDelta = new Vector2(1100, 10);
			}

			// The report control is hidden every time the modal opens.
			GameObject reportPack = modal.transform.Find("BottomPanel/ReportPack").gameObject;
			reportPack.SetActive(false);			

			Text footerText = modal.transform.Find("BottomPanel/FooterText").GetComponent<Text>();
			string footerString = Translation.GetText("data-pack-info-link");
			footerText.text = Translation.TemplateReplace(footerString, new Dictionary<string, string>()
			{
				{"Click here", Translation.GetText("click-here") },
				{"Data Packs", Translation.GetText("data-packs") }
			});

			modal.transform.Find("BottomPanel/FooterText").gameObject.SetActive(true);
			modal.transform.Find("BottomPanel/FooterText").GetComponent<Button>().onClick.RemoveAllListeners();
			modal.transform.Find("BottomPanel/FooterText").GetComponent<Button>().onClick.AddListener(() =>
			{
				Application.OpenURL("https://soccer-game.example/data-packs/");
			});
			
			// ~ Data Pack Description ~
			GameObject desc = modal.transform.Find("BottomPanel/Description").gameObject;
			desc.SetActive(true);

			Text infoText = desc.transform.Find("Text").GetComponent<Text>();
			// The three description paragraphs alternate with line breaks and are joined into one
			// string for the single Text component.
			string[] desclines = new string[5];

			desclines[0] = Translation.TemplateReplace(Translation.GetText("data-pack-info1"), new Dictionary<string, string>() { { "Soccer Manager", Constants.CONST_SOCCER_MANAGER } });
			desclines[1] = Environment.NewLine;
			desclines[2] = Translation.TemplateReplace(Translation.GetText("data-pack-info2"), new Dictionary<string, string>() { { "Soccer Manager", Constants.CONST_SOCCER_MANAGER }, { "Data Pack", Translation.GetText("datapack") } });
			desclines[3] = Environment.NewLine;
			desclines[4] = Translation.TemplateReplace(Translation.GetText("data-pack-info3"), new Dictionary<string, string>() { { "Data Pack", Translation.GetText("datapack") } });

			// string.Concat joins the five entries with no separator, so the NewLine entries
			// provide the only spacing between paragraphs.
			infoText.text = string.Concat(desclines);

			desc.transform.Find("Link/Text").GetComponent<Text>().text = Translation.GetText("community-data-packs");
			desc.transform.Find("Link").GetComponent<Button>().onClick.AddListener(() =>
			{
				Application.OpenURL("https://soccer-game.example/community-data-packs.php");
			});

			if (Game.isDesktop)
			{
				// Desktop hack to change scrollview size
				modal.transform.Find("BottomPanel/ScrollView").GetComponent<LayoutElement>().minHeight = 1100;
			}

			// Hide close button if needed
			if (!showCloseBtn) modal.transform.Find("TopPanel/CloseBtn").gameObject.SetActive(false);

			// Load the namepack list
			Game.instance.GetNamePackList();

			// If don't have a DP, opens the info panel
			if (showInfoPanel)
			{
				// The intro panel replaces BottomPanel rather than overlaying it, so only one of
				// the two is active at a time.
				bottomPanel.SetActive(false);
				infoPanel.SetActive(true);

				Text officalText = infoPanel.transform.Find("OfficalGameText").GetComponent<Text>();
				string officalInfoText = Translation.GetText("official-game-csl");
				// The placeholder is mapped to an empty string; the WikiText below is handled the
				// same way.
				officalText.text = Translation.TemplateReplace(officalInfoText, new Dictionary<string, string>()
				{
					{"CSL", string.Empty }
				});

				Text wikiText = infoPanel.transform.Find("WikiText").GetComponent<Text>();
				string wikiInfoText = Translation.GetText("powered-by-soccer-wiki");
				wikiText.text = Translation.TemplateReplace(wikiInfoText, new Dictionary<string, string>()
				{
					{"Soccer Wiki", string.Empty }
				});

				infoPanel.transform.Find("Title").GetComponent<Text>().text = Translation.GetText("pick-your-data-pack");
				infoPanel.transform.Find("Description").GetComponent<Text>().text = Translation.GetText("data-pack-info");

				Button useHighestDPBtn = infoPanel.transform.Find("HighestRating").GetComponent<Button>();
				Button chooseDPBtn = infoPanel.transform.Find("DataPackBtn").GetComponent<Button>();

				useHighestDPBtn.transform.Find("Text").GetComponent<Text>().text = Translation.GetText("use-highest-rated-data-pack");
				chooseDPBtn.transform.Find("Text").GetComponent<Text>().text = Translation.GetText("choose-data-pack");

				// This picks a fixed name pack by ID and name and closes the modal without ever
				// showing the full list.
				useHighestDPBtn.onClick.AddListener(() =>
				{
					// Set data pack to the highest world pack
					Game.instance.ChangeNamePack(16, "Ultra World Pack");

					CloseModal();
				});

				// Swaps back to BottomPanel, where the pack list requested above by
				// GetNamePackList is shown.
				chooseDPBtn.onClick.AddListener(() =>
				{
					bottomPanel.SetActive(true);
					infoPanel.SetActive(false);
				});
			}
		}
	}
}
