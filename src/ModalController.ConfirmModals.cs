/*
 * Builds the game's modal dialogs and handles language switching. Each Show method picks a prefab
 * path from the Game.isInternational and Game.isDesktop flags and passes it to DisplayModal with a
 * title. It then fills child Text components by hierarchy path and adds click listeners to the
 * confirm and cancel buttons. The static shop and player helpers call ShowConfirmModal through
 * Instance() with callbacks into Shop or Player. ChangeLanguage closes all modals and shows the
 * spinner, then a coroutine tears down game state and reloads the scene.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace cyberio
{
    public partial class ModalController : MonoBehaviour
    {
        /// <summary>
        /// Steps run in order: modals close, the spinner and logo appear, the code is saved under
        /// "PrefLang" and on the live Game, and the spinner text is set. Only then is the reload
        /// coroutine started, so all of this happens in the current frame before any teardown.
        /// </summary>
        public void ChangeLanguage(string langCode)
        {
            CloseAllModals();

            // GameObject.Find only finds active objects, so OverlayCanvas must be active.
            // transform.Find also reaches inactive children, which is how the hidden LoadSpinner
            // is found.
            GameObject.Find("OverlayCanvas").transform.Find("LoadSpinner").gameObject.SetActive(true);
            GameObject.Find("OverlayCanvas").transform.Find("LoadSpinner/LoadingPanel/Logo").gameObject.SetActive(true);

            PlayerPrefs.SetString("PrefLang", langCode);

            // Game.instance can be null when no game is running. The preference is still saved, so
            // the new language applies after the reload.
            if (Game.instance != null)
            {
                Game.instance.CustomerLang = langCode;
            }

            // This runs before Translation.LoadTranslationFromFile is called in
            // ExecuteChangeLanguage.
            this.TranslateLoading();
            // The coroutine runs on this MonoBehaviour and stops if this object is disabled or
            // destroyed before it finishes.
            StartCoroutine(ExecuteChangeLanguage());
        }

        public void TranslateLoading()
        {
            GameObject.Find("OverlayCanvas").transform.Find("LoadSpinner/LoadingPanel/Text").GetComponent<Text>().text = Translation.GetText("loading");
        }

        private static IEnumerator ExecuteChangeLanguage()
        {
            // Teardown waits one second, so the spinner enabled by ChangeLanguage is drawn while
            // the old game still exists.
            yield return new WaitForSeconds(1);

            // Needs an active object named GameContainer in the scene.
            GameObject gameContainer = GameObject.Find("GameContainer").gameObject;
            // Game.instance is cleared before Destroy because Destroy only takes effect at the end
            // of the frame. Code that checks Game.instance sees null at once.
            Game.instance = null;
            UnityEngine.Object.Destroy(gameContainer);
            // Static caches and flags are reset here because they outlive the scene reload.
            // Save.currentSlot is set to -1.
            Translation.LoadTranslationFromFile();
            UI.screens.Clear();
            UI.bottomBars.Clear();
            ImageController.Clear();
            Constants.runOnce = true;
            Transfers.ResetTransferData();
            Save.currentSlot = -1;

            SceneManager.UnloadSceneAsync("SP_Generated_Scene");
            // LoadScene in its default Single mode replaces the loaded scenes with a fresh copy,
            // so the scene's objects are created again.
            SceneManager.LoadScene("SP_Generated_Scene");

            yield return null;
        }

        /// <summary>
        /// The prefab is chosen only by Game.isInternational. The cost is written into the confirm
        /// button's Amount text. The confirm listener only invokes confirmOnclick, so that callback
        /// must close the modal itself; cancel closes it through CloseModal.
        /// </summary>
        public void ShowPurchaseConfrimModal(string title, string message, Action confirmOnclick, int cost, string btnText = "")
        {
            GameObject screenPrefab = Game.isInternational ? Resources.Load<GameObject>("Modals/PurchaseConfirmModal_Int") : Resources.Load<GameObject>("StartUpFiles/PurchaseConfirmModal");
            GameObject modalContainer = this.DisplayModal(screenPrefab, title);

            // DisplayModal can return null, and then nothing is filled in or wired.
            if (modalContainer == null)
            {
                return;
            }

            modalContainer.transform.Find("BottomPanel/ModalText ").GetComponent<UnityEngine.UI.Text>().text = message;
            // An empty btnText falls back to the translated "confirm" label.
            modalContainer.transform.Find("BottomPanel/ConfirmBtn/Text").GetComponent<UnityEngine.UI.Text>().text = btnText == string.Empty ? Translation.GetText("confirm") : btnText;
            modalContainer.transform.Find("BottomPanel/ConfirmBtn/Amount").GetComponent<UnityEngine.UI.Text>().text = cost.ToString();
            // The lambda reads confirmOnclick only on click, so a null callback fails only when
            // the button is pressed.
            modalContainer.transform.Find("BottomPanel/ConfirmBtn").GetComponent<Button>().onClick.AddListener(() => confirmOnclick());

            modalContainer.transform.Find("BottomPanel/CancelBtn/Text").GetComponent<UnityEngine.UI.Text>().text = Translation.GetText("cancel");
            modalContainer.transform.Find("BottomPanel/CancelBtn").GetComponent<Button>().onClick.AddListener(() => this.CloseModal());
        }

        public void ShowConfirmModal(string title, string message, Action confirmOnclick, string btnText = "")
        {
            string modalsDir = "Modals";
            string downloadFileName = "ConfirmModal";

            // The international check wins over desktop. An international desktop build loads
            // "ConfirmModal_Int" from the Resources root, a desktop build loads
            // "Modals/ConfirmModal_Desktop", and any other build loads
            // "StartUpFiles/ConfirmModal".
            if (Game.isInternational)
                downloadFileName = "ConfirmModal_Int";
            else if (Game.isDesktop)
                downloadFileName = $"{modalsDir}/ConfirmModal_Desktop";
            else
                downloadFileName = "StartUpFiles/" + downloadFileName;

            GameObject screenPrefab = Resources.Load<GameObject>(downloadFileName);
            GameObject modalContainer = this.DisplayModal(screenPrefab, title);

            if (modalContainer == null)
            {
                return;
            }

            modalContainer.transform.Find("BottomPanel/ModalText").GetComponent<UnityEngine.UI.Text>().text = message;
            modalContainer.transform.Find("BottomPanel/ConfirmBtn/Text").GetComponent<UnityEngine.UI.Text>().text = (btnText == string.Empty) ? Translation.GetText("confirm") : btnText;
            modalContainer.transform.Find("BottomPanel/ConfirmBtn").GetComponent<Button>().onClick.AddListener(() => confirmOnclick());

            modalContainer.transform.Find("BottomPanel/CancelBtn/Text").GetComponent<UnityEngine.UI.Text>().text = Translation.GetText("cancel");
            modalContainer.transform.Find("BottomPanel/CancelBtn").GetComponent<Button>().onClick.AddListener(() => this.CloseModal());
        }

        /// <summary>
        /// This overload lets the caller set the cancel action. Cancel invokes CancelOnclick
        /// instead of CloseModal, so both callbacks are responsible for closing. The desktop prefab
        /// is loaded from the Resources root, and there is no international branch.
        /// </summary>
        public void ShowConfirmModal(string title, string message, Action confirmOnclick, string confirmBtnText, Action CancelOnclick, string cancelBtnText)
        {
            if (Game.isDesktop == true)
            {
                GameObject screenPrefab = Resources.Load<GameObject>("ConfirmModal_Desktop");
                GameObject modalContainer = this.DisplayModal(screenPrefab, title);

                if (modalContainer == null)
                {
                    return;
                }

                modalContainer.transform.Find("BottomPanel/ModalText").GetComponent<UnityEngine.UI.Text>().text = message;
                // An empty string for either button text falls back to the translated "confirm" or
                // "cancel" label.
                modalContainer.transform.Find("BottomPanel/ConfirmBtn/Text").GetComponent<UnityEngine.UI.Text>().text = (confirmBtnText == string.Empty) ? Translation.GetText("confirm") : confirmBtnText;
                modalContainer.transform.Find("BottomPanel/ConfirmBtn").GetComponent<Button>().onClick.AddListener(() => confirmOnclick());

                modalContainer.transform.Find("BottomPanel/CancelBtn/Text").GetComponent<UnityEngine.UI.Text>().text = (cancelBtnText == string.Empty) ? Translation.GetText("cancel") : cancelBtnText;
                modalContainer.transform.Find("BottomPanel/CancelBtn").GetComponent<Button>().onClick.AddListener(() => CancelOnclick());
            }
            else
            {
                GameObject screenPrefab = Resources.Load<GameObject>("StartUpFiles/ConfirmModal");
                GameObject modalContainer = this.DisplayModal(screenPrefab, title);

                modalContainer.transform.Find("BottomPanel/ModalText").GetComponent<UnityEngine.UI.Text>().text = message;
                modalContainer.transform.Find("BottomPanel/ConfirmBtn/Text").GetComponent<UnityEngine.UI.Text>().text = (confirmBtnText == string.Empty) ? Translation.GetText("confirm") : confirmBtnText;
                modalContainer.transform.Find("BottomPanel/ConfirmBtn").GetComponent<Button>().onClick.AddListener(() => confirmOnclick());

                modalContainer.transform.Find("BottomPanel/CancelBtn/Text").GetComponent<UnityEngine.UI.Text>().text = (cancelBtnText == string.Empty) ? Translation.GetText("cancel") : cancelBtnText;
                modalContainer.transform.Find("BottomPanel/CancelBtn").GetComponent<Button>().onClick.AddListener(() => CancelOnclick());
            }
        }

        /// <summary>
        /// purchaseType 0 and 3 act the same, and any other value shows no modal. The title,
        /// message and button all use the translated "confirm" text.
        /// </summary>
        public static void ShowConfirmModalToConfirmShopPurchase(string purchaseName, GameObject transform, int purchaseType)
        {
            switch (purchaseType)
            {
                case 0:
                    {
                        Instance().ShowConfirmModal(Translation.GetText("confirm"), Translation.GetText("confirm"), () =>
                        {
                            // The purchase is started first, and then every open modal is closed,
                            // including this one.
                            Shop.PurchaseInAppProduct(purchaseName, transform.gameObject);
                            Instance().CloseAllModals();
                        }, Translation.GetText("confirm"));

                        break;
                    }

                case 3:
                    {
                        Instance().ShowConfirmModal(Translation.GetText("confirm"), Translation.GetText("confirm"), () =>
                        {
                            Shop.PurchaseInAppProduct(purchaseName, transform.gameObject);
                            Instance().CloseAllModals();
                        }, Translation.GetText("confirm"));

                        break;
                    }
            }
        }

        /// <summary>
        /// The modal is closed before GiveCashInjection runs, the reverse of the in-app purchase
        /// order.
        /// </summary>
        public static void ShowConfirmModalToConfirmShopPurchase(double amount, GameObject obj, short value)
        {
            Instance().ShowConfirmModal(Translation.GetText("confirm"), Translation.GetText("confirm"), () =>
            {
                Instance().CloseModal();
                Shop.GiveCashInjection(amount, obj, value);
            }, Translation.GetText("confirm"));
        }

        /// <summary>
        /// Like the cash helper, it closes this modal first and then passes clubPoints and
        /// creditsToTake to Shop.GiveClubPoints.
        /// </summary>
        public static void ShowConfirmModalToConfirmShopPurchase(int clubPoints, int creditsToTake, GameObject obj)
        {
            Instance().ShowConfirmModal(Translation.GetText("confirm"), Translation.GetText("confirm"), () =>
            {
                Instance().CloseModal();
                Shop.GiveClubPoints(clubPoints, creditsToTake, obj);
            }, Translation.GetText("confirm"));
        }

        /// <summary>
        /// Only purchaseType 4 shows a modal. Its confirm callback signs the player to the club
        /// resolved by Player.GetClubID(clubID).
        /// </summary>
        public static void ShowConfirmModalToConfirmPurchase(int playerID, int clubID, int purchaseType)
        {
            switch (purchaseType)
            {
                case 4:
                    {
                        Instance().ShowConfirmModal(Translation.GetText("confirm"), Translation.GetText("confirm"), () =>
                        {
                            // Any exception from closing the modal or signing the player is caught
                            // and shown as a "Failed" toast, so it does not reach the button's
                            // click handler.
                            try
                            {
                                Instance().CloseModal();
                                Player.SignPlayer(playerID, Player.GetClubID(clubID), true);
                            }
                            catch
                            {
                                Helpers.ShowToast("Failed");
                            }
                        }, Translation.GetText("confirm"));

                        break;
                    }
            }
        }

        public void ShowCloudBackupModal(string title, string message, Action confirmOnclick, Action cancelOnclick = null)
        {
        }

        /// <summary>
        /// On desktop the message goes into the desktop confirm prefab and no button listeners are
        /// added here. Other builds load "NotificationModal" from the "Modals" folder through
        /// UI.GetInstance().
        /// </summary>
        public void ShowTextModal(string title, string message)
        {
            GameObject prefab = null;
            GameObject modalContainer = null;

            if (Game.isDesktop == true)
            {
                prefab = Resources.Load<GameObject>("ConfirmModal_Desktop");
                modalContainer = this.DisplayModal(prefab, title);

                if (modalContainer == null)
                {
                    return;
                }

                modalContainer.transform.Find("BottomPanel/ModalText").GetComponent<UnityEngine.UI.Text>().text = message;
            }
            else
            {
                prefab = null;
                // prefab is passed by reference and the return value is also assigned to it.
                prefab = UI.GetInstance().LoadScreenFromAssetBundleOrResources(ref prefab, "NotificationModal", "Modals");
                modalContainer = this.DisplayModal(prefab, title);

                modalContainer.transform.Find("BottomPanel/ModalText").GetComponent<UnityEngine.UI.Text>().text = message;
            }
        }

        /// <summary>
        /// The desktop or mobile save/load prefab is shown under the translated "save-load-game"
        /// title. SaveLoadScreen.init is called before drawSaveSlots uses SaveLoadScreen.instance.
        /// </summary>
        public void ShowSaveLoadModal(bool isLoadGame, bool isNewGame = false)
        {
            string prefabPath = Game.isDesktop == true ? "Modals/SaveLoadModal_Desktop" : "StartUpFiles/SaveLoadModal";
            GameObject screenPrefab = Resources.Load<GameObject>(prefabPath);
            GameObject modalContainer = this.DisplayModal(screenPrefab, Translation.GetText("save-load-game"));

            if (modalContainer == null)
            {
                return;
            }

            // init takes isNewGame first and isLoadGame second, the reverse of this method's
            // parameter order.
            SaveLoadScreen.init(isNewGame, isLoadGame);
            SaveLoadScreen.instance.drawSaveSlots();

            // modalPanelActive is set to false only after the slots are drawn. The early return
            // above leaves it unchanged.
            modalPanelActive = false;
        }

        /// <summary>
        /// Check if a save/load slot modal is active
        /// </summary>
        public bool IsSaveLoadModalActive()
        {
            // Matches on a name substring, so the desktop and mobile save/load prefabs both count.
            // With no active modals the result is false.
            bool isSaveLoadModalActive = false;

            foreach (GameObject activeModal in activeModals)
            {
                if (activeModal.name.Contains("SaveLoadModal"))
                {
                    isSaveLoadModalActive = true;
                    break;
                }
            }

            return isSaveLoadModalActive;
        }

        public void ShowRateAppModal(bool pressedInSettings = false)
        {
            if (Game.isDesktop == true)
            {
                // PlayerPrefs.GetInt returns 0 for a missing key, and Convert.ToBoolean(0) is
                // false. The modal therefore shows until the key holds a nonzero value, and
                // pressedInSettings shows it regardless.
                if (!Convert.ToBoolean(PlayerPrefs.GetInt("RATE_DONT_SHOW_STATUS")) || pressedInSettings)
                {
                    GameObject screenPrefab = Resources.Load<GameObject>("RateAppModal_Desktop");
                    GameObject modalContainer = this.DisplayModal(screenPrefab, Translation.GetText("rate-app"));
                }
            }
            else
            {
                if (!Convert.ToBoolean(PlayerPrefs.GetInt("RATE_DONT_SHOW_STATUS")) || pressedInSettings)
                {
                    GameObject screenPrefab = Resources.Load<GameObject>("StartUpFiles/RateAppModal");
                    GameObject modalContainer = this.DisplayModal(screenPrefab, Translation.GetText("rate-app"));
                }
            }
        }

        /// <summary>
        /// The international check comes first. An international desktop build gets
        /// "Modals/SettingsModal_Int", a desktop-only build gets "Modals/SettingsModal_Desktop",
        /// and any other build gets "StartUpFiles/SettingsModal".
        /// </summary>
        public string GetCorrectSettingsModalString()
        {
            if (Game.isInternational)
            {
                return "Modals/SettingsModal_Int";
            }
            else if (Game.isDesktop == true)
            {
                return "Modals/SettingsModal_Desktop";
            }

            return "StartUpFiles/SettingsModal";
        }
    }
}
