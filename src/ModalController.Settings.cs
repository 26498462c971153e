/*
 * Builds and wires the settings modal and the screens reached from it, and tears down a running
 * game to return to the menu scene. ShowSettingsModal instantiates the prefab, renames it
 * "SettingsModal", fills every row from PlayerPrefs and Translation, and attaches click listeners
 * that open other modals or toggle settings. ToggleMusic and ToggleSFX later find that modal by
 * name under activeModalPanel, so they only work while it is open. ExitGame shows a loading
 * overlay and then runs ExecuteExitCode, which clears game state, unloads asset bundles and loads
 * scene 1. Currency and ad-consent changes reopen or refresh the UI afterwards, because labels and
 * listeners are fixed when they are built.
 */
using Facebook.Unity;
using cyberio;
using System;
using System.Collections;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace cyberio
{
    public partial class ModalController : MonoBehaviour
    {
		public void ShowSettingsModal()
		{
			// The prefab path comes from GetCorrectSettingsModalString, so the layout can differ
			// by platform or state; every Find below assumes the child paths exist in whichever
			// prefab is returned.
			string correctSettingsModalString = this.GetCorrectSettingsModalString();
			GameObject modalPrefab = Resources.Load<GameObject>(correctSettingsModalString);
			GameObject modal = this.DisplayModal(modalPrefab, Translation.GetText("settings"));
			// DisplayModal can refuse to show a modal by returning null; returning here means
			// settingsPanelActive is not set for a modal that never appeared.
			if (modal == null)
			{
				return;
			}
			this.settingsPanelActive = true;
			// The fixed name matters: ToggleMusic and ToggleSFX look up
			// "SettingsModal/BottomPanel/SettingsContents" under activeModalPanel.
			modal.name = "SettingsModal";
			string customerID = PlayerPrefs.GetString("prefservercid", string.Empty);
			if (!string.IsNullOrEmpty(customerID))
			{
				// The stored customer ID is parsed as a decimal int and shown as upper-case hex
				// between "#D" and "X"; for example "255" becomes "FF" and is shown as "#DFFX". A
				// non-numeric stored value makes Convert.ToInt32 throw, and the rest of the modal
				// is not built.
				customerID = "#D" + Convert.ToString(Convert.ToInt32(customerID), 16).ToUpper() + "X";
			}
			modal.transform.Find("TopPanel/CustomerID").GetComponent<Text>().text = customerID;
			GameObject settingsContents = modal.transform.Find("BottomPanel/SettingsContents").gameObject;
			GameObject languageButton = settingsContents.transform.Find("Language/Button").gameObject;
			languageButton.GetComponent<Button>().onClick.AddListener(delegate ()
			{
				Instance().ShowLanguageModal();
			});
			// Tutorial, LinkDevice and PlayCentre rows are always hidden, although the Tutorial
			// label is still translated further down.
			settingsContents.transform.Find("Tutorial").gameObject.SetActive(false);
			// The rate-app row exists only off desktop; on mobile both the row text and the button
			// text get the same translated string.
			if (!Game.isDesktop)
			{
				Button btn = settingsContents.transform.Find("RateAppBtn/Button").GetComponent<Button>();
				btn.transform.Find("Text").GetComponent<Text>().text = Translation.GetText("rate-app");
				GameObject rateAppText = settingsContents.transform.Find("RateAppBtn/Text").gameObject;
				rateAppText.transform.GetComponent<Text>().text = Translation.GetText("rate-app");

				settingsContents.transform.Find("RateAppBtn").gameObject.SetActive(true);
				btn.onClick.AddListener(delegate ()
				{
					ShowRateAppModal(true);
				});
			}
			else
			{
				settingsContents.transform.Find("RateAppBtn").gameObject.SetActive(false);
			}
			settingsContents.transform.Find("LinkDevice").gameObject.SetActive(false);
			settingsContents.transform.Find("PlayCentre").gameObject.SetActive(false);

			string savedLanguage = Translation.GetSavedLanguage();
			settingsContents.transform.Find("Language/Button/Text").GetComponent<Text>().text =Constants.AVAILABLE_LANGUAGES[savedLanguage];
			settingsContents.transform.Find("Music/Text").GetComponent<Text>().text = Translation.GetText("music");
			// Music counts as on only when the pref is 1; GetInt returns 0 for a missing key, so a
			// fresh install shows music as off. Green and red backgrounds mark on and off.
			if (PlayerPrefs.GetInt("Music") == 1)
			{
				settingsContents.transform.Find("Music/Button/Text").GetComponent<Text>().text = Translation.GetText("on");
				settingsContents.transform.Find("Music/Button").GetComponent<Image>().color = Helpers.HexToColour("00AC7BFF");
			}
			else
			{
				settingsContents.transform.Find("Music/Button/Text").GetComponent<Text>().text = Translation.GetText("off");
				settingsContents.transform.Find("Music/Button").GetComponent<Image>().color = Helpers.HexToColour("FF0000FF");

			}
			settingsContents.transform.Find("Music/Button").GetComponent<Button>().onClick.AddListener(delegate ()
			{
				Settings.ToggleMusic(settingsContents.transform.Find("Music").gameObject);
			});

			// SFX uses the opposite encoding: 0 means on, so a missing key shows sound effects as
			// on.
			if (PlayerPrefs.GetInt("SFX") == 0)
			{
				settingsContents.transform.Find("SFX/Button/Text").GetComponent<Text>().text = Translation.GetText("on");
				settingsContents.transform.Find("SFX/Button").GetComponent<Image>().color = Helpers.HexToColour("00AC7BFF");
			}
			else
			{
				settingsContents.transform.Find("SFX/Button/Text").GetComponent<Text>().text =Translation.GetText("off");
				settingsContents.transform.Find("SFX/Button").GetComponent<Image>().color = Helpers.HexToColour("FF0000FF");
			}
			settingsContents.transform.Find("SFX/Button").GetComponent<Button>().onClick.AddListener(delegate ()
			{
				Settings.ToggleSFX(settingsContents.transform.Find("SFX").gameObject);
			});

			// Shadows use 0 for off, so a missing key shows them as off.
			if (PlayerPrefs.GetInt("ShadowsEnabled") == 0)
			{
				settingsContents.transform.Find("Shadows/Button/Text").GetComponent<Text>().text = Translation.GetText("off");
				settingsContents.transform.Find("Shadows/Button").GetComponent<Image>().color = Helpers.HexToColour("FF0000FF");
			}
			else
			{
				settingsContents.transform.Find("Shadows/Button/Text").GetComponent<Text>().text = Translation.GetText("on");
				settingsContents.transform.Find("Shadows/Button").GetComponent<Image>().color = Helpers.HexToColour("00AC7BFF");
			}
			settingsContents.transform.Find("Shadows/Button").GetComponent<Button>().onClick.AddListener(delegate ()
			{
				Settings.ToggleShadows(settingsContents.transform.Find("Shadows").gameObject);
			});
			Button facebookBtn = settingsContents.transform.Find("FacebookConnect/Button").GetComponent<Button>();
			string facebookStatusText;
			// A stored Facebook id of "0" counts as disconnected, the same as having no key. This
			// status is set up even though the whole FacebookConnect row is hidden near the end of
			// this method.
			if (PlayerPrefs.HasKey("preffacebookid") && PlayerPrefs.GetString("preffacebookid").ToLower() != "0")
			{
				facebookStatusText = Translation.GetText("settings-connected");
				facebookBtn.GetComponent<Image>().color = Helpers.HexToColour("00AC7BFF");
			}
			else
			{
				facebookStatusText = Translation.GetText("settings-disconnected");
				facebookBtn.GetComponent<Image>().color = Helpers.HexToColour("FF0000FF");
			}
			settingsContents.transform.Find("FacebookConnect/FacebookText").GetComponent<Text>().text = Translation.GetText("facebook");
			facebookBtn.transform.Find("FacebookConnectText").GetComponent<Text>().text = facebookStatusText;
			facebookBtn.onClick.AddListener(delegate ()
			{
				Settings.FacebookConnectToggle(facebookBtn);
			});
			settingsContents.transform.Find("SFX/Text").GetComponent<Text>().text = Translation.GetText("sfx");
			settingsContents.transform.Find("Shadows/Text").GetComponent<Text>().text = Translation.GetText("shadows");
			settingsContents.transform.Find("Language/Text").GetComponent<Text>().text = Translation.GetText("language");
			settingsContents.transform.Find("Tutorial/Text").GetComponent<Text>().text = Translation.GetText("tutorial");
			settingsContents.transform.Find("Exit/Text").GetComponent<Text>().text = Translation.GetText("exit");
			settingsContents.transform.Find("Exit/Button/Text").GetComponent<Text>().text = Translation.GetText("exit");
			settingsContents.transform.Find("Save/Text").GetComponent<Text>().text = Translation.GetText("save");
			settingsContents.transform.Find("Save/Button/Text").GetComponent<Text>().text = Translation.GetText("save");
			settingsContents.transform.Find("Help/Button/Text").GetComponent<Text>().text = Translation.GetText("select");
			settingsContents.transform.Find("Currency/Text").GetComponent<Text>().text = Translation.GetText("currency");
			settingsContents.transform.Find("ChangeName/Text").GetComponent<Text>().text = Translation.GetText("change-name");
			settingsContents.transform.Find("ChangeName/Button").GetComponent<Button>().onClick.AddListener(delegate ()
			{
				Instance().ShowUsernameChangeModal(false);
			});
			// The change-name button label shows the name returned by ManagerData.GetName(0)
			// rather than a translated string.
			settingsContents.transform.Find("ChangeName/Button/Text").GetComponent<Text>().text = ManagerData.GetName(0);
            settingsContents.transform.Find("MusicTracks").gameObject.SetActive(true);
          
          
            settingsContents.transform.Find("MusicTracks/Button/Text").GetComponent<Text>().text = Translation.GetText("view");
            Button btnMusicTracks = settingsContents.transform.Find("MusicTracks/Button").GetComponent<Button>();
            btnMusicTracks.onClick.AddListener(delegate ()
            {
                Instance().ShowMusicTracksModal();
            });
			// China builds hide the Help row entirely and attach no listener; the unread-messages
			// badge below is still updated inside the hidden row.
			if(Game.instance.IsChinaBuild) {
				settingsContents.transform.Find("Help").gameObject.SetActive(false);
            } else {
				settingsContents.transform.Find("Help").gameObject.SetActive(true);

				Button btnHelp = settingsContents.transform.Find("Help/Button").GetComponent<Button>();
				btnHelp.onClick.AddListener(delegate ()
				{
					Instance().ShowHelpModal();
				});
				settingsContents.transform.Find("Help/Text").GetComponent<Text>().text = Translation.GetText("help");
			}
			// Support blob images are refreshed first, then the badge shows the unread support
			// message count, for example 3 shows "3"; a count of zero or less hides it.
			UI.GetInstance().UpdateSupportBlobImages(true);
			if (Game.instance.NumUnreadSupportMsgs > 0)
			{
				settingsContents.transform.Find("Help/Button/HelpBlob").gameObject.SetActive(true);
				settingsContents.transform.Find("Help/Button/HelpBlob/Text").GetComponent<Text>().text = Game.instance.NumUnreadSupportMsgs.ToString();
			}
			else
			{
				settingsContents.transform.Find("Help/Button/HelpBlob").gameObject.SetActive(false);
			}
			
			Button submitBugButton = settingsContents.transform.Find("SubmitBug/Button").GetComponent<Button>();
			submitBugButton.onClick.AddListener(delegate ()
			{
				Instance().showSubmitBugModal();
			});
			submitBugButton.transform.Find("Text").GetComponent<Text>().text = Translation.GetText("submit-bug");
			settingsContents.transform.Find("SubmitBug/Text").GetComponent<Text>().text = Translation.GetText("submit-bug");
			// A nonzero current club ID means a game is loaded. Then Save is shown and Exit goes
			// back to the menu through ExitGame. Otherwise, on the menu, Exit quits the
			// application and DataPack is offered.
			if (Game.GetCurrentUserClubID() != 0)
			{
				settingsContents.transform.Find("MatchdayType").gameObject.SetActive(false);
				settingsContents.transform.Find("ChangeClub").gameObject.SetActive(false);
				settingsContents.transform.Find("ForceResults").gameObject.SetActive(false);
                settingsContents.transform.Find("TrainingDebug").gameObject.SetActive(false);
                settingsContents.transform.Find("DataPack").gameObject.SetActive(false);
                settingsContents.transform.Find("Save").gameObject.SetActive(true);
				settingsContents.transform.Find("Load").gameObject.SetActive(false);

				settingsContents.transform.Find("Save/Button").GetComponent<Button>().onClick.AddListener(delegate ()
				{
					Instance().ShowSaveLoadModal(false, false);
				});
				settingsContents.transform.Find("Load/Button").GetComponent<Button>().onClick.AddListener(delegate ()
				{
					Instance().ShowSaveLoadModal(true, false);
				});
				settingsContents.transform.Find("Exit/Button").GetComponent<Button>().onClick.AddListener(delegate ()
				{
					Instance().ExitGame();
				});
				settingsContents.transform.Find("Save/Text").GetComponent<Text>().text  = Translation.GetText("save");
				settingsContents.transform.Find("Save/Button/Text").GetComponent<Text>().text  = Translation.GetText("save");
				 
				// The beta bug button is wired only in beta mode, and the row's visibility follows
				// the same constant on the next statement.
				if (Constants.CYBERIO_BETA_MODE)
				{
					Button button2 = settingsContents.transform.Find("BETA/Button").GetComponent<Button>();
					button2.onClick.AddListener(delegate ()
					{
						Instance().ShowSubmitBetaBugModal(string.Empty);
					});
					button2.transform.Find("Text").GetComponent<Text>().text = "BETA: " + Translation.GetText("submit-bug");
					settingsContents.transform.Find("BETA/Text").GetComponent<Text>().text = "BETA: " + Translation.GetText("submit-bug");
				}
				// Outside a loaded game the BETA row is always hidden, whatever the beta constant
				// says.
				settingsContents.transform.Find("BETA").gameObject.SetActive(Constants.CYBERIO_BETA_MODE);
			}
			else
			{
				settingsContents.transform.Find("MatchdayType").gameObject.SetActive(false);
				settingsContents.transform.Find("ChangeClub").gameObject.SetActive(false);
				settingsContents.transform.Find("ForceResults").gameObject.SetActive(false);
                settingsContents.transform.Find("TrainingDebug").gameObject.SetActive(false);
                settingsContents.transform.Find("Exit").gameObject.SetActive(true);
				
				settingsContents.transform.Find("BETA").gameObject.SetActive(false);
				settingsContents.transform.Find("Exit/Button").GetComponent<Button>().onClick.AddListener(delegate ()
				{
					Application.Quit();
				});
                settingsContents.transform.Find("DataPack").gameObject.SetActive(true);

				Button dataPackButton = settingsContents.transform.Find("DataPack/Button").GetComponent<Button>();
				// The data-pack button shows the name of the pack currently in use rather than a
				// translated label.
				dataPackButton.transform.Find("Text").GetComponent<Text>().text = Game.instance.CurrentNamePackName;
				dataPackButton.onClick.AddListener(delegate ()
				{
					Instance().ShowDataPackModal(false, true);
				});
                settingsContents.transform.Find("DataPack/Text").GetComponent<Text>().text = Translation.GetText("data-packs");

            }
            // FacebookConnect is hidden in both branches, after its text and listener were set
            // above.
            settingsContents.transform.Find("FacebookConnect").gameObject.SetActive(false);
            settingsContents.transform.Find("Currency/Button/Text").GetComponent<Text>().text = Game.CurrencySymbol;
            settingsContents.transform.Find("Currency/Button").GetComponent<Button>().onClick.AddListener(delegate ()
            {
                ShowCurrencySelectModal();
            });   
            settingsContents.transform.Find("Credits/Button/Text").GetComponent<Text>().text = Translation.GetText("view");
            settingsContents.transform.Find("Credits/Button").GetComponent<Button>().onClick.AddListener(delegate ()
            {
                this.ShowCreditsModal();
            });

            settingsContents.transform.Find("TermsandConditions/Text").GetComponent<Text>().text = Translation.GetText("terms-of-use");
            settingsContents.transform.Find("TermsandConditions/Button/Text").GetComponent<Text>().text = Translation.GetText("view");
            settingsContents.transform.Find("TermsandConditions/Button").GetComponent<Button>().onClick.AddListener(delegate ()
            {
                Application.OpenURL("https://www.gamestudio.example/terms/");                
            });

            settingsContents.transform.Find("PrivacyPolicy/Text").GetComponent<Text>().text = Translation.GetText("privacy-policy");
            settingsContents.transform.Find("PrivacyPolicy/Button/Text").GetComponent<Text>().text = Translation.GetText("view");
            settingsContents.transform.Find("PrivacyPolicy/Button").GetComponent<Button>().onClick.AddListener(delegate ()
            {
                Application.OpenURL("https://www.gamestudio.example/privacy/");
            });

			// Consent is stored as the string "1"; any other value, or no key, counts as not
			// accepted.
			bool hasAccepted = PlayerPrefs.GetString("hasacceptedtargetedadsnew") == "1";
			settingsContents.transform.Find("TermsOptIn/Text").GetComponent<Text>().text = Translation.GetText("targeted-adverts-settings");
			// Each branch wires the button to request the opposite state, so the listener matches
			// the label shown now; after a change the modal must be rebuilt, which
			// ChangeTermsAcceptedFromSettings does.
			if (hasAccepted)
            {
                settingsContents.transform.Find("TermsOptIn/Button/Text").GetComponent<Text>().text = Translation.GetText("opt-out-button");

                settingsContents.transform.Find("TermsOptIn/Button").GetComponent<Button>().onClick.AddListener(delegate ()
                {
                    ChangeTermsAcceptedFromSettings(false);
                });
            }
            else
            {
                settingsContents.transform.Find("TermsOptIn/Button/Text").GetComponent<Text>().text = Translation.GetText("opt-in-button");

                settingsContents.transform.Find("TermsOptIn/Button").GetComponent<Button>().onClick.AddListener(delegate ()
                {
                    ChangeTermsAcceptedFromSettings(true);
                });
            }
        }

        /// <summary>
        /// The modal is closed and the spinner with its logo is shown before the coroutine starts,
        /// so the overlay covers the teardown that follows.
        /// </summary>
        public void ExitGame()
        {
            Instance().CloseModal();
            GameObject canvas = GameObject.Find("OverlayCanvas");
            canvas.transform.Find("LoadSpinner/LoadingPanel/Logo").gameObject.SetActive(true);
            canvas.transform.Find("LoadSpinner").gameObject.SetActive(true);
            
            TranslateLoading();
            StartCoroutine(ExecuteExitCode());
        }
        /// <summary>
        /// Static so that it does not depend on an instance field, but it still has to be started
        /// with StartCoroutine on a live MonoBehaviour, as ExitGame does.
        /// </summary>
        public static  IEnumerator ExecuteExitCode()
        {
            UI.GetInstance().ShowGenericLoading();

            // The one-second wait lets the loading overlay render before the heavy teardown
            // begins.
            yield return new WaitForSeconds(1f);
            GameObject gameContainer = GameObject.Find("GameContainer").gameObject;
            // Game.instance is cleared before the container is destroyed, so code checking the
            // singleton sees no game during teardown.
            Game.instance = null;
            GameObject.Destroy(gameContainer);
            UI.screens.Clear();
            UI.bottomBars.Clear();
			ImageController.Clear();
    
                Constants.runOnce = true;
                Transfers.ResetTransferData();
           
            // Slot -1 marks that no save slot is loaded.
            Save.currentSlot = -1;
            // The generated match scene is unloaded asynchronously and not awaited; LoadScene(1)
            // below then replaces the loaded scenes.
            SceneManager.UnloadSceneAsync("SP_Generated_Scene");
            Constants.runOnce = true;
          
                // International mode is a static flag that outlives the scene, so it must be reset
                // here or the next game would start in it.
                if (Game.isInternational == true)
                {
                    Game.isInternational = false;
                    Debug.Log("Existing game was international - turned international mode off cyberio.modalcontroller ");
                }
            
            // Bundles must be unloaded before the next scene loads, as the log messages in
            // UnloadAssetBundles state, because the other bundle version cannot be loaded while
            // these stay resident.
            UnloadAssetBundles();
            SceneManager.LoadScene(1);
            yield return null;
            
        }
        public void ShowCreditsModal()
        {
            GameObject modalPrefab = Resources.Load<GameObject>("StartUpFiles/CreditsModal");
            DisplayModal(modalPrefab, string.Empty);
        }

        /// <summary>
        /// Builds a grid with one button per currency in CONST_CURRENCY_SYMBOLS, cloned from a
        /// template button that is left as it is. The OK button is hidden, so choosing a currency
        /// is the only way the handler closes the modal.
        /// </summary>
        public void ShowCurrencySelectModal()
        {
            GameObject modal = Instance().ShowCustomDropdownGridModal(Translation.GetText("currency"));
            if (modal == null)
            {
                return;
            }
            GameObject btn = modal.transform.Find("BottomPanel/ScrollView/Content/Btn").gameObject;
            GameObject closeBtn = modal.transform.Find("BottomPanel/OkButton").gameObject;
            closeBtn.SetActive(false);            
            // GetInt returns 0 for a missing key, so no button is highlighted unless some currency
            // ID is 0.
            short selectedCurrency = (short)PlayerPrefs.GetInt("prefcurrency");

            foreach (short currID in Constants.CONST_CURRENCY_SYMBOLS.Keys)
            {
                // Each listener captures this per-iteration copy, so every button applies its own
                // currency ID.
                short intCurrID = currID;
                GameObject newBtn = Instantiate<GameObject>(btn, btn.transform.parent, false);
                newBtn.transform.Find("Text").GetComponent<Text>().text = Constants.CONST_CURRENCY_SYMBOLS[currID];
                newBtn.SetActive(true);
                newBtn.GetComponent<Button>().onClick.AddListener(delegate ()
                {
                    Helpers.SetCurrency(intCurrID);
                    this.CloseModal();
                    UpdateGameAfterCurrencyChange();
                });
                if (selectedCurrency == intCurrID)
                {
                    // Green 0,172,123 is the same colour as the "00AC7BFF" used for "on" states in
                    // the settings rows.
                    newBtn.GetComponent<Image>().color = new Color32(0, 172, 123, byte.MaxValue);
                }
            }

        }

        /// <summary>
        /// Runs only when a game is loaded; on the menu there is no bottom bar or inbox to refresh.
        /// The screen switches to the inbox and messages are rebuilt so amounts show the new
        /// symbol, and the shop is re-initialised only if it exists.
        /// </summary>
        private void UpdateGameAfterCurrencyChange()
        {
            if (Game.GetCurrentUserClubID() != 0)
            {
                UI.GetInstance().updateBottomBar();
                UI.GetInstance().ChangeScreen(typeof(InboxScreen));
                Messages.RefreshMessageContent();
                if(UI.GetInstance().shopScreen != null)
                {
                    UI.GetInstance().shopScreen.InitShopScreen();
                }
            }
        }

        /// <summary>
        /// Confirmation is required before changing consent. On confirm, the choice is submitted,
        /// every modal is closed and settings is rebuilt, so the opt-in or opt-out button shows the
        /// new state and its new listener.
        /// </summary>
        private void ChangeTermsAcceptedFromSettings(bool accepted)
        {
            this.ShowConfirmModal(Translation.GetText("exit"), Translation.GetText("are-you-sure"), delegate ()
            {
                this.SubmitTargetedAdsAccepted(accepted);

                //close all modals
                CloseAllModals();

                //open settings again
                ShowSettingsModal();

            }, string.Empty);
        }

        /// <summary>
        /// Unload(true) also destroys objects already loaded from each bundle, so this must run
        /// only after the game objects using them are gone, as ExecuteExitCode does.
        /// </summary>
        private static void UnloadAssetBundles()
        {
            if (UI.prefabAssetBundle != null)
            {
                UI.prefabAssetBundle.Unload(true);
                Debug.Log("Unload of the 19 prefabs bundle - 18 prefabs bundle cannot be loaded until this happens");
            }
            if (UI.matchSceneBundle != null)
            {
                UI.matchSceneBundle.Unload(true);
                Debug.Log("Unload of the 19 matchSceneBundle - cannot be loaded until this happens");
            }
        }

        public void ShowCloudBackupConfirm() {
		}

		public void ShowCloudBackupConfirmAfterLogin()
		{
		}

		/// <summary>
		/// Flips the stored music flag between 1 (on) and 0 (off) and restyles the button. It
		/// expects the settings modal to be open under activeModalPanel, or the Find chain fails.
		/// The menu background music is then reloaded so the new setting takes effect.
		/// </summary>
		public void ToggleMusic() {
			if (PlayerPrefs.GetInt("Music") == 1)
			{
                GameObject gameObject = activeModalPanel.transform.Find("SettingsModal/BottomPanel/SettingsContents").gameObject;
				gameObject.transform.Find("Music/Button/Text").GetComponent<Text>().text = Translation.GetText("off");
				gameObject.transform.Find("Music/Button").GetComponent<Image>().color = Helpers.HexToColour("FF0000FF");
				
				PlayerPrefs.SetInt("Music", 0);
			}
			else
			{
				GameObject gameObject = activeModalPanel.transform.Find("SettingsModal/BottomPanel/SettingsContents").gameObject;
				gameObject.transform.Find("Music/Button/Text").GetComponent<Text>().text = Translation.GetText("on");
				gameObject.transform.Find("Music/Button").GetComponent<Image>().color = Helpers.HexToColour("00AC7BFF");
				PlayerPrefs.SetInt("Music", 1);
			}
			GameObject.Find("AudioController").GetComponent<AudioController>().LoadBackgroundMusic(AudioController.SoundToPlay.MENU_BACKGROUND);
		}
		
		/// <summary>
		/// Uses the inverted SFX encoding: a stored 0 (on) becomes 1 (off), and any other value
		/// becomes 0. Like ToggleMusic, it needs the settings modal open under activeModalPanel.
		/// </summary>
		private void ToggleSFX()
		{
			if (PlayerPrefs.GetInt("SFX") == 0)
			{
				GameObject gameObject = activeModalPanel.transform.Find("SettingsModal/BottomPanel/SettingsContents").gameObject;
				gameObject.transform.Find("SFX/Button/Text").GetComponent<Text>().text = Translation.GetText("off");
				gameObject.transform.Find("SFX/Button").GetComponent<Image>().color = Helpers.HexToColour("FF0000FF");
				PlayerPrefs.SetInt("SFX", 1);
			}
			else
			{
				GameObject gameObject = activeModalPanel.transform.Find("SettingsModal/BottomPanel/SettingsContents").gameObject;
				gameObject.transform.Find("SFX/Button/Text").GetComponent<Text>().text = Translation.GetText("on");
				gameObject.transform.Find("SFX/Button").GetComponent<Image>().color = Helpers.HexToColour("00AC7BFF");
				PlayerPrefs.SetInt("SFX", 0);
			}
		}
		/// <summary>
		/// Reuses an already open SubmitBugModal clone if one exists; otherwise it loads the
		/// desktop variant through LoadScreenFromAssetBundleOrResources or the mobile prefab from
		/// Resources. In both cases the labels are re-translated and Help is re-initialised.
		/// </summary>
		public void ShowHelpModal(string defaultErrorMessage = "")
		{
			GameObject gameObject = null;
			if (GameObject.Find("SubmitBugModal(Clone)") == null) {
				GameObject strAssetName = null;
				if (Game.isDesktop)
				{
					strAssetName = UI.GetInstance().LoadScreenFromAssetBundleOrResources(ref strAssetName, "SubmitBugModal_Desktop", "Modals");
				}else {
					strAssetName = Resources.Load<GameObject>("Modals/SubmitBugModal");
				}
				gameObject = this.DisplayModal(strAssetName, Translation.GetText("help"));
				// A null result from DisplayModal means nothing was shown, so nothing is
				// initialised.
				if (gameObject == null)
				{
					return;
				}
			}else {
				gameObject = GameObject.Find("SubmitBugModal(Clone)");
			}
			
			gameObject.transform.Find("BottomPanel/HelpMenu/HelpPanel/Panel/Text").GetComponent<Text>().text = Translation.GetText("help");
			gameObject.transform.Find("BottomPanel/HelpMenu/HelpPanel/HelpMenuView/HelpInfoPanel/BugReportBtn/Text").GetComponent<Text>().text = Translation.GetText("bug-report");
			gameObject.transform.Find("BottomPanel/ScrollView/InfoPanel/Text").GetComponent<Text>().text = Translation.GetText("bug-enter-your-bug-report");
			gameObject.transform.Find("BottomPanel/ScrollView/InfoPanel/InputField/SubmitBtn/Text").GetComponent<Text>().text = Translation.GetText("submit");
			gameObject.transform.Find("BottomPanel/HelpMenu/HelpPanel/HelpMenuView/HelpInfoPanel/FaqBtn/Text").GetComponent<Text>().text = Translation.GetText("frequently-asked-questions");
			
			// Help is given the bug-submission view, the support-ticket view and the shared
			// HelpModel instance; the child paths must match both prefab variants.
			gameObject.GetComponent<Help>().Init(gameObject.transform.Find("BottomPanel/ScrollView").GetComponent<HelpSubmitBugView>(), gameObject.transform.Find("BottomPanel/SupportTicketView").GetComponent<HelpSupportTicketView>(), HelpModel.GetInstance());
			// A non-empty message makes the modal open on the bug report form with that text; the
			// default empty string leaves the help menu as the first view.
			if (defaultErrorMessage != string.Empty)
			{
				gameObject.GetComponent<Help>().DefaultToReportBug(defaultErrorMessage);
			}

		}


	}
}
