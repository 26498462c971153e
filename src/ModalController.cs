using System;
using System.Timers;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using UnityEngine.Protobuf;
using Facebook.Unity;
using System.IO;
using UnityEngine.Networking;
using UnityEngine.Events;
using cyberio;
using Debug = cyberio.Debug;
using Stores;
using Stores.Purchasing;

namespace cyberio
{
#pragma warning disable CS0618
    public partial class ModalController : MonoBehaviour
    {
        private static ModalController modalController = null;

        public GameObject modalPanel;
        private GameObject activeModalPanel = null;
        private bool loadingModal = false;
        private int numModals = 0;
        public bool modalPanelActive = false;
        public bool settingsPanelActive = false;
        public PlayerProfileScreen playerProfileScreen;
        public InboxScreen inboxScreen;
        private List<GameObject> activeModals = new List<GameObject>();
        public bool waitingForAjaxRequest = false;

        private Coroutine ajaxWaitOverride = null;

        private int gameRestart = 1;
        bool limitedTimeModalShown = false;
        private float timeSinceLastTimerUpdate = 0;
        DateTime currentDateTime;
        GameObject limitedTimeModal;
        DateTime RegDate;
        float pressTime = 0.0f;
        bool InterLaunchModalUpdate = false;
        DateTime InterExpireDate;
        GameObject InterLaunchModal;

        public FacebookRewardData facebookRewardData = new FacebookRewardData();
        private Dictionary<int, DateTime> prevJobOffers = new Dictionary<int, DateTime>();
        private Dictionary<string, GameObject> modalGameObjects = new Dictionary<string, GameObject>();
        private string infoRowText = "Modals/InfoTextPanel";
        private string infoRowTextUpdate = "Modals/InfoRowTextUpdatePanel";
        private string infoRowVideo = "Modals/InfoVideoPanel";
        private string loadMoreButton = "Modals/loadMoreButton";
        GameObject objectToDrag;

        public bool ShouldExitAfterCloudSave = false;

        private bool disableModalPanelClosing = false;

        public GameObject playerPosModal;

        public int currentMaxInfoPanels = 8;
        public int currentNewsArticle = 8;

        private System.DateTime epochStart = new System.DateTime(1970, 1, 1, 0, 0, 0, System.DateTimeKind.Utc);


        private Dictionary<string, Cache> PromoImageCache = new Dictionary<string, Cache>();

        public const int MESSAGE_TAB_DISPLAY = 1;
        public const int NEWSFEED_TAB_DISPLAY = 2;

        private GameObject messageTab;
        private GameObject newsTab;
        private GameObject msgBlob;
        private GameObject newsFeedBlob;
        public int msgReadCount;
        private int _newsFeedCount;

        public int serverTimeDifference = 0;
        public List<string> facebookIDs = new List<string>();
        public string facebookImgDir;

        void Start()
        {
            facebookImgDir = Path.Combine(Application.persistentDataPath, "Facebook");
        }

        void Update()
        {
            if (limitedTimeModalShown)
            {
                if (timeSinceLastTimerUpdate > 0.5f)
                {
                    currentDateTime = DateTime.UtcNow;
                    timeSinceLastTimerUpdate = 0;
                    updateLimitedTimeCountdown();
                }
                else
                {
                    timeSinceLastTimerUpdate += Time.deltaTime;
                }
            }

            if (Input.GetKey(KeyCode.LeftShift) && Input.GetKeyDown(KeyCode.F))
            {
            }
        }

        public static ModalController Instance()
        {
            if (modalController == null)
            {
                UI.GetInstance().CheckForOverlayElement(Constants.OverlayElement.MODAL_CONTROLLER);
            }

            if (!modalController)
            {
                modalController = FindObjectOfType(typeof(ModalController)) as ModalController;
                if (!modalController)
                {
                }
            }

            return modalController;
        }


        private void ShowModalPanel()
        {
            RectTransform parent = (RectTransform)transform.parent;
            activeModalPanel = Instantiate(modalPanel, parent, false);

            activeModalPanel.transform.GetComponent<RectTransform>().sizeDelta = new Vector2(parent.rect.width, parent.rect.height);
            activeModalPanel.transform.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, 0f);

            // set up listener for panel so when it is clicked it closes the modal panel
            if (!disableModalPanelClosing)
            {
                activeModalPanel.GetComponent<Button>().onClick.AddListener(() =>
                {
                    ModalBackgroundOnclickHandler();
                });
            }

            modalPanelActive = true;
        }

        /// <summary>
        /// Closes the top modal when the background is clicked, unless that modal is the player boost modal
        /// </summary>
        private void ModalBackgroundOnclickHandler()
        {
            bool shouldClose = true;

            if (activeModals.Count > 0)
            {
                GameObject currentModal = this.activeModals[numModals - 1];

                if (currentModal.name == "PlayerBoostModal(Clone)")
                {
                    shouldClose = false;
                }
            }

            if (shouldClose)
            {
                CloseModal();
            }
        }

        /// <summary>
        /// Displays the Modal Passed to it with the given title, wiring up its close button if it has one
        /// </summary>
        /// <param name="modalPrefab"></param>
        /// <param name="title"></param>
        /// <returns></returns>
        private GameObject DisplayModal(GameObject modalPrefab, string title)
        {
            if (loadingModal)
            {
                return null;
            }
            loadingModal = true;
            // Creates a new modalPanel if one has not already been created
            if (numModals++ == 0)
            {
                ShowModalPanel();
            }
            // instantiate prefab given to display it in the modal panel
            GameObject modalClone = Instantiate(modalPrefab, activeModalPanel.transform, false);
            modalClone.transform.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, 0f);
            StartCoroutine(OpenModalAnimation(modalClone));

            if (modalClone.transform.Find("TopPanel").GetComponentInChildren<Text>() != null)
            {
                modalClone.transform.Find("TopPanel").GetComponentInChildren<Text>().text = title;
            }

            if (modalClone.transform.Find("TopPanel/CloseBtn") != null)
                modalClone.transform.Find("TopPanel/CloseBtn").GetComponent<Button>().onClick.AddListener(() =>
                {
                    CloseModal();
                });

            this.activeModals.Add(modalClone);

            // enables children to be clickable
            Button modalButton = modalClone.AddComponent<Button>();
            modalButton.transition = Selectable.Transition.None;

            if (UI.GetInstance().isUltraThinScreen && title != Translation.GetText("choose-data-pack"))
            {
                modalClone.GetComponent<RectTransform>().offsetMin = new Vector2(UI.GetInstance().screenMargin + modalClone.GetComponent<RectTransform>().offsetMin.x, 0);
                modalClone.GetComponent<RectTransform>().offsetMax = new Vector2(-(UI.GetInstance().screenMargin - modalClone.GetComponent<RectTransform>().offsetMax.x), 0);
            }
            UI.GetInstance().AddButtonClickSounds(modalClone);

            return modalClone;

        }

        IEnumerator OpenModalAnimation(GameObject modalOpening)
        {

            RectTransform modalRect = modalOpening.transform.GetComponent<RectTransform>();
            Vector3 currentScale = modalOpening.transform.localScale;
            Vector3 startScale = currentScale * 0.9f;

            modalOpening.transform.localScale = new Vector3(0f, 0f, 0f);

            yield return new WaitForSeconds(0.3f);
            var copyListenerTime = 0.0f;
            while (copyListenerTime < 1.0f)
            {
                copyListenerTime += Time.deltaTime / 0.2f;
                var exTime = 1.0f - Mathf.Pow(1.0f - copyListenerTime, 3);

                if (modalOpening != null) { modalOpening.transform.localScale = Vector3.Lerp(startScale, currentScale, (float)exTime); }

                yield return new WaitForEndOfFrame();
            }
            loadingModal = false;
        }

        public void ShowPlayOfflineModal()
        {
            GameObject modalPrefab = null;
            modalPrefab = UI.GetInstance().LoadScreenFromAssetBundleOrResources(ref modalPrefab, "PlayOfflineModal", "Modals");

            GameObject modal = DisplayModal(modalPrefab, "Login Failed");
            if (modal == null)
            {
                return;
            }
            var bottomPanel = modal.transform.Find("BottomPanel/ScrollView/InfoPanel");
            bottomPanel.Find("PlayOfflineBtn").GetComponent<Button>().onClick.AddListener(() =>
            {
                Game.instance.InitGame();
                CloseModal();
            });

            bottomPanel.Find("TryAgainBtn").GetComponent<Button>().onClick.AddListener(() =>
            {
                Game.instance.GameStart();
                CloseModal();
            });
        }

        public bool IsModalDisplayed()
        {
            return this.numModals > 0;
        }


        public void CloseAllModals()
        {
            while (this.activeModals.Count > 0)
            {
                GameObject modelClosing = this.activeModals[numModals - 1];

                this.activeModals.RemoveAt(numModals - 1);
                Destroy(modelClosing);
                numModals--;

                //Special case, triggers a reset for unique modals 
                if (modelClosing == limitedTimeModal)
                {
                    limitedTimeModalShown = false;
                }

                if (modelClosing == InterLaunchModal)
                {
                    InterLaunchModalUpdate = false;
                }

                // if that was the last modal remove the modal panel
                if (numModals == 0)
                {
                    Destroy(activeModalPanel);
                }
            }
            Instance().modalPanelActive = false;
        }

        public void CloseModal()
        {
            if (this.activeModals.Count > 0 && !waitingForAjaxRequest)
            {
                GameObject modelClosing = this.activeModals[numModals - 1];

                this.activeModals.RemoveAt(numModals - 1);
                Destroy(modelClosing);
                numModals--;

                //Special case, triggers a reset for unique modals 
                if (modelClosing == limitedTimeModal)
                {
                    limitedTimeModalShown = false;
                }

                if (modelClosing == InterLaunchModal)
                {
                    InterLaunchModalUpdate = false;
                }

                // if that was the last modal remove the modal panel
                if (numModals == 0)
                {
                    Destroy(activeModalPanel);
                    modalPanelActive = false;
                    settingsPanelActive = false;
                }
            }
        }


        public void ShowVIPModal()
        {
            GameObject modalPrefab = null;

            string path = Game.isDesktop ? "Modals/VIPShopOffer_Desktop" : "Modals/VIPShopOffer";

            modalPrefab = Resources.Load<GameObject>(path);

            string titleText = string.Empty;

            this.limitedTimeModal = DisplayModal(modalPrefab, titleText);
            if (limitedTimeModal == null)
            {
                return;
            }

            var bottomPanel = limitedTimeModal.transform.Find("BottomPanel").gameObject;
            var vipOffer = bottomPanel.transform.Find("VIPOffer").gameObject;

            vipOffer.transform.Find("vipcontainer/BottomPanel/BuyButton/Text").GetComponent<Text>().text = Translation.GetText("buy-now");
            vipOffer.transform.Find("vipcontainer/BottomPanel/BuyButton/Price").gameObject.SetActive(false);

            if (Game.instance.IsChinaBuild)
            {
                vipOffer.transform.Find("vipcontainer/BottomPanel/Info/image1").gameObject.SetActive(false);
                vipOffer.transform.Find("vipcontainer/BottomPanel/Info/text1").gameObject.SetActive(false);
                vipOffer.transform.Find("vipcontainer/BottomPanel/DisclaimerText").gameObject.SetActive(false);
            }
            else if (Game.isDesktop)
            {
                vipOffer.transform.Find("vipcontainer/BottomPanel/Info/image1").gameObject.SetActive(false);
                vipOffer.transform.Find("vipcontainer/BottomPanel/Info/text1").gameObject.SetActive(false);
            }
            else
            {
                vipOffer.transform.Find("vipcontainer/BottomPanel/Info/text1").GetComponent<Text>().text = Translation.GetText("ad-free") + "*";
                vipOffer.transform.Find("vipcontainer/BottomPanel/DisclaimerText").GetComponent<Text>().text = "*" + Translation.GetText("vip-excludes-pitchside");
            }

            vipOffer.transform.Find("vipcontainer/BottomPanel/Info/text2").GetComponent<Text>().text = Translation.GetText("double-bonus");
            vipOffer.transform.Find("vipcontainer/BottomPanel/Info/text3").GetComponent<Text>().text = "5 x " + Translation.GetText("save-game-slots");

            vipOffer.transform.Find("vipcontainer/BottomPanel/BuyButton").GetComponent<Button>().onClick.RemoveAllListeners();
            vipOffer.transform.Find("vipcontainer/BottomPanel/BuyButton").GetComponent<Button>().onClick.AddListener(() =>
            {
                CloseModal();
#pragma warning disable CS0618
                if (Game.GetCurrentUserClub(0) != null) UI.GetInstance().ChangeScreen(Constants.Screen.SHOP, ShopScreen.ScreenTypes.Front);
#pragma warning restore CS0618

            });

        }

        public void ShowMusicTracksModal()
        {
            GameObject modalPrefab = null;

#if UNITY_ANDROID
            modalPrefab = Resources.Load<GameObject>("Modals/PlaylistlModal");
#else
            modalPrefab = Resources.Load<GameObject>("Modals/PlaylistlModal");
#endif

            GameObject modal = DisplayModal(modalPrefab, string.Empty);
            if (modal == null)
            {
                return;
            }

            var emptyPanel = modal.transform.Find("BottomPanel/ScrollView/Content/SongPanel").gameObject;

            for (int i = 0; i < 6; i++)
            {
                GameObject songPanel = Instantiate(emptyPanel, modal.transform.Find("BottomPanel/ScrollView/Content"));
                songPanel.SetActive(true);
                songPanel.transform.Find("ON-0FF").gameObject.SetActive(false);

                switch (i)
                {
                    case 0:
                        songPanel.transform.Find("BandName").GetComponent<Text>().text = "Ronda";
                        songPanel.transform.Find("TrackName").GetComponent<Text>().text = "Numbers";
                        songPanel.transform.Find("Button").GetComponent<Button>().onClick.AddListener(() =>
                        {
                            Application.OpenURL("https://open.spotify.com/artist/1UC8tKmSJHGGZFyfk6zaSj?si=FXj0vZN9RACYlD84srHfrQ");
                        });
                        break;
                    case 1:
                        songPanel.transform.Find("BandName").GetComponent<Text>().text = "Saytr Play";
                        songPanel.transform.Find("TrackName").GetComponent<Text>().text = "Fragile";
                        songPanel.transform.Find("Button").GetComponent<Button>().onClick.AddListener(() =>
                        {
                            Application.OpenURL("https://open.spotify.com/artist/169EIOeeLOUF8KPn0hAvzG?si=8U0WusUZTrOCxgN2R8Fhsw");
                        });
                        break;
                    case 2:
                        songPanel.transform.Find("BandName").GetComponent<Text>().text = "Sly Antics";
                        songPanel.transform.Find("TrackName").GetComponent<Text>().text = "Bin Juice";
                        songPanel.transform.Find("Button").GetComponent<Button>().onClick.AddListener(() =>
                        {
                            Application.OpenURL("https://open.spotify.com/artist/3qcTlTcPJdeUA7ErOyFS3D?si=ZyiLwXy9Timq_DX5xq4PHA");
                        });
                        break;
                    case 3:
                        songPanel.transform.Find("BandName").GetComponent<Text>().text = "The Empire Police";
                        songPanel.transform.Find("TrackName").GetComponent<Text>().text = "Modern Obsession";
                        songPanel.transform.Find("Button").GetComponent<Button>().onClick.AddListener(() =>
                        {
                            Application.OpenURL("https://open.spotify.com/artist/1wywbtI5PQjtJaINE7GvUA?si=4FAZQ4AYRx-XuwMIe-x1tw");
                        });
                        break;
                    case 4:
                        songPanel.transform.Find("BandName").GetComponent<Text>().text = "Dear Caroline";
                        songPanel.transform.Find("TrackName").GetComponent<Text>().text = "Caroline";
                        songPanel.transform.Find("Button").GetComponent<Button>().onClick.AddListener(() =>
                        {
                            Application.OpenURL("https://open.spotify.com/artist/2FwmCvdHp9E0Y7PtRayv9b?si=k97UA0q8SP-G6MKHh94Kag");
                        });
                        break;
                    case 5:
                        songPanel.transform.Find("BandName").GetComponent<Text>().text = "Sugarstone";
                        songPanel.transform.Find("TrackName").GetComponent<Text>().text = "Five Earth-Like Worlds";
                        songPanel.transform.Find("Button").GetComponent<Button>().onClick.AddListener(() =>
                        {
                            Application.OpenURL("https://open.spotify.com/artist/5h5xAMMNy2Nz3dB0c9T8MR?si=SX-mb-vTQ2-0BefoJYUNzg");
                        });
                        break;

                }

            }
            emptyPanel.SetActive(false);

        }

        public void ShowLanguageModal()
        {
            GameObject modalPrefab = null;
            modalPrefab = Game.isDesktop ? Resources.Load<GameObject>("Modals/LanguageModal_Desktop") : Resources.Load<GameObject>("StartUpfiles/LanguageModal");

            GameObject modal = DisplayModal(modalPrefab, Translation.GetText("language"));
            if (modal == null)
            {
                return;
            }

            GameObject emptyLangBtn = modal.transform.Find("BottomPanel/ScrollView/Content/LangBtn").gameObject;

            foreach (KeyValuePair<string, string> availableLanguage in Constants.AVAILABLE_LANGUAGES)
            {
                string langCode = availableLanguage.Key;
                string langText = availableLanguage.Value;
                GameObject doIt = Instantiate(emptyLangBtn);
                doIt.transform.SetParent(emptyLangBtn.transform.parent);
                doIt.transform.localScale = emptyLangBtn.transform.localScale;
                doIt.GetComponentInChildren<Text>().text = langText;
                doIt.GetComponent<Button>().onClick.AddListener(() => { ModalController.Instance().ChangeLanguage(langCode); });
                doIt.SetActive(true);

                switch (langCode)
                {
                    case "en_EN":
                        doIt.transform.Find("Image").GetComponent<Image>().sprite = ImageController.GetCountryFlag("ENG");
                        break;
                    case "ar_EG":
                        doIt.transform.Find("Image").GetComponent<Image>().sprite = ImageController.GetCountryFlag("EGY");
                        break;
                    case "es_ES":
                        doIt.transform.Find("Image").GetComponent<Image>().sprite = ImageController.GetCountryFlag("ESP");
                        break;
                    case "fr_FR":
                        doIt.transform.Find("Image").GetComponent<Image>().sprite = ImageController.GetCountryFlag("FRA");
                        break;
                    case "de_DE":
                        doIt.transform.Find("Image").GetComponent<Image>().sprite = ImageController.GetCountryFlag("GER");
                        break;
                    case "it_IT":
                        doIt.transform.Find("Image").GetComponent<Image>().sprite = ImageController.GetCountryFlag("ITA");
                        break;
                    case "ja_JP":
                        doIt.transform.Find("Image").GetComponent<Image>().sprite = ImageController.GetCountryFlag("JPN");
                        break;
                    case "ko_KR":
                        doIt.transform.Find("Image").GetComponent<Image>().sprite = ImageController.GetCountryFlag("KOR");
                        break;
                    case "nl_NL":
                        doIt.transform.Find("Image").GetComponent<Image>().sprite = ImageController.GetCountryFlag("NED");
                        break;
                    case "pt_PT":
                        doIt.transform.Find("Image").GetComponent<Image>().sprite = ImageController.GetCountryFlag("POR");
                        break;
                    case "ru_RU":
                        doIt.transform.Find("Image").GetComponent<Image>().sprite = ImageController.GetCountryFlag("RUS");
                        break;
                    case "th_TH":
                        doIt.transform.Find("Image").GetComponent<Image>().sprite = ImageController.GetCountryFlag("THA");
                        break;
                    case "tr_TR":
                        doIt.transform.Find("Image").GetComponent<Image>().sprite = ImageController.GetCountryFlag("TUR");
                        break;
                    case "zh_ZH":
                    case "zh_TW":
                    case "zh_CN":
                        doIt.transform.Find("Image").GetComponent<Image>().sprite = ImageController.GetCountryFlag("CHN");
                        break;
                }

            }
        }
    }
}
