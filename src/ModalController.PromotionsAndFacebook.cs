/*
 * Builds and wires the pop-up modals for promotions, rewards, match previews and the Facebook
 * friends leaderboard with its gifting. Each show method loads a prefab, hands it to DisplayModal,
 * fills its texts from Translation and attaches button listeners. The leaderboard runs as a
 * callback chain: FacebookInviteModal opens the modal under a fixed name, and GetFacebookFriends
 * logs in if needed and asks the Graph API for the user and the friends. FacebookFriendsCallback
 * stores names and picture URLs in the shared facebookName and facebookImageUrl maps,
 * GetFacebookLeaderboard posts the friends to the game server, and FacebookLeaderboardCallback
 * finds the modal by its name and builds one row per returned friend. Gift sends and claims go
 * back to the server as AjaxRequest posts.
 */
using Facebook.Unity;
using SimpleJSON;
using Sm19_Game_Enums;
using cyberio;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Networking;


      

namespace cyberio
{
    public partial class ModalController : MonoBehaviour
    {
        #region LimitedTimeOfferCountdown
        /// <summary>
        /// Shows the time left until 24 hours after RegDate as HH:MM:SS. Example: registered one
        /// hour ago, elapsed 3600 minus 86400 gives -82800, whose absolute value is 82800 seconds,
        /// which prints "23:00:00". Because of the absolute value, once the 24 hours have passed
        /// the same label counts up the time since the deadline instead of going negative.
        /// </summary>
        void updateLimitedTimeCountdown()
        {
            // Stores the current time in the shared currentDateTime field, not in a local.
            currentDateTime = System.DateTime.UtcNow;
            // Rebuilds RegDate to the second and marks it as UTC, so the subtraction below
            // compares two UTC values and drops any fractional seconds.
            System.DateTime regDate = new System.DateTime(RegDate.Year, RegDate.Month, RegDate.Day, RegDate.Hour, RegDate.Minute, RegDate.Second, System.DateTimeKind.Utc);

            // The int cast truncates toward zero, so partial seconds are lost before the 24-hour
            // offset is applied.
            int secondsLeftOfCountdown = (int)(currentDateTime - regDate).TotalSeconds;
            secondsLeftOfCountdown -= 86400;
            float seconds = Mathf.Abs((float)secondsLeftOfCountdown);

            // Whole days are split off first so the hours step below only sees the remainder.
            float days = Mathf.Floor(seconds / 86400);
            seconds = seconds - days * 86400;

            float hours = Mathf.Floor(seconds / 3600) % 24;
            seconds = seconds - hours * 3600;
            // Days are folded back into hours, so a gap of 30 hours prints as "30:…" rather than
            // wrapping to "06".
            hours += days * 24;

            float minutes = Mathf.Floor(seconds / 60) % 60;
            seconds = seconds - minutes * 60;
            // After the subtractions, seconds is already below 60; the modulo and Floor only strip
            // the fraction for display.
            float seconds1 = (Mathf.Floor(seconds % 60));

            limitedTimeModal.transform.Find("BottomPanel/Text").GetComponent<Text>().text = hours.ToString("00") + ":" + minutes.ToString("00") + ":" + seconds1.ToString("00");
        }
        #endregion
        /// <summary>
        /// Shows the manager-points reward modal with the awarded points and, where a rewarded
        /// video can be shown, offers to double the reward by watching it.
        /// </summary>
        public void showXPToast(string reason, int points)
        {
            // No modal is shown while the debug tools are processing.
            if (Game.instance.DEBUG_TOOLS_PROCESSING) {return;}

            GameObject bckg = null;
            // Desktop uses its own prefab from Resources; other platforms may get the modal from
            // an asset bundle.
            if (Game.isDesktop)
            {
                bckg = Resources.Load<GameObject>("Modals/XpRewardModal_Desktop");                
            }
            else
            {                
                bckg = UI.GetInstance().LoadScreenFromAssetBundleOrResources(ref bckg, "XpRewardModal", "Modals");                
            }
            GameObject xpModal = DisplayModal(bckg, Translation.GetText("manager-points"));
            // DisplayModal can return null, and then nothing further is set up.
            if (xpModal == null){return;}

            Transform panel = xpModal.transform.Find("BottomPanel/RewardsPanel");
            panel.Find("ManagerPointsAmount").GetComponent<Text>().text = points.ToString();

            panel.Find("ManagerPointsAmountText").GetComponent<Text>().text = Translation.GetText("manager-points");
            panel.Find("ManagerDescription").GetComponent<Text>().text = Translation.TemplateReplace(Translation.GetText("double-manager-points-vid"), new Dictionary<string, string>() { { "ManagerPoints", Translation.GetText("manager-points") } });
            xpModal.transform.Find("BottomPanel/RewardsPanel/RewardsTopBar/RewardsText").GetComponent<Text>().text = Translation.GetText("rewards");
           
            // The prefabs nest the close button differently, so the path is chosen once and reused
            // for the listener and the label.
            string closeButton = "BottomPanel/Panel/Close";
            if (Game.isDesktop) {  closeButton = "BottomPanel/Close";  }


              xpModal.transform.Find(closeButton).GetComponent<Button>().onClick
              .AddListener(() => {
                  // Closing restores the music volume from the "Music" preference before the modal
                  // closes.
                  AudioController.Instance.changeVolume(PlayerPrefs.GetInt("Music") == 1);
                  CloseModal();
              });
            // The video offer is hidden on desktop, when no reward video is available, for VIP
            // players, or with no network; in those cases the close button reads "continue"
            // instead of "no-thanks".
            if (Game.isDesktop || !AdsController.Instance.IsRewardVideoAvailable() || Game.instance.VIP == 1 || Application.internetReachability == NetworkReachability.NotReachable)
            {
                xpModal.transform.Find("BottomPanel/RewardsPanel/ManagerDescription").gameObject.SetActive(false);
                xpModal.transform.Find(closeButton+ "/Text").GetComponent<Text>().text = Translation.GetText("continue");
                if (Game.isDesktop)
                    xpModal.transform.Find("BottomPanel/WatchVideo").gameObject.SetActive(false);
                else
                    xpModal.transform.Find("BottomPanel/Panel/WatchVideo").gameObject.SetActive(false);
            }
            else
            {
                // This branch only runs off desktop, so the mobile button paths can be used
                // directly.
                xpModal.transform.Find("BottomPanel/Panel/Close/Text").GetComponent<Text>().text = Translation.GetText("no-thanks");
                xpModal.transform.Find("BottomPanel/Panel/WatchVideo/Text").GetComponent<Text>().text = Translation.GetText("claim-reward");
                xpModal.transform.Find("BottomPanel/Panel/WatchVideo").GetComponent<Button>().onClick.AddListener(delegate ()
                {
                    // The doubling itself happens wherever the DoubleMatchReward video result is
                    // handled, not here.
                    AdsController.Instance.ShowRewardVideo(RewardVideoType.DoubleMatchReward);
                });
            }
        }

        /// <summary>
        /// Shows the cross-promotion modal whose play button opens an external page in the browser.
        /// </summary>
        public void showCrossPromotionModal()
        {
            GameObject bckg = null;
            bckg = UI.GetInstance().LoadScreenFromAssetBundleOrResources(ref bckg,  "CrossPromotionModal", "Modals");
            GameObject superManagerModal = DisplayModal(bckg, string.Empty);
            superManagerModal.transform.Find("BottomPanel/BuyButton/Text").GetComponent<Text>().text = Translation.GetText("play");


            superManagerModal.transform.Find("BottomPanel/BuyButton").GetComponent<Button>().onClick.AddListener(delegate ()
            {
                Application.OpenURL("http://promo.example/1s0");
            });
        }

        /// <summary>
        /// Entry point that runs the promo coroutine, since callers cannot yield on it directly.
        /// </summary>
        public void ShowSM20PromoModal()
        {
            StartCoroutine(WaitAndShowSM20PromoModal());
        }

        /// <summary>
        /// Caches the two promo images first, then shows the modal with its text, images and store
        /// button.
        /// </summary>
        public IEnumerator WaitAndShowSM20PromoModal()
        {
            // Download images that we don't already have
            string path = "https://images.example/images/assets/";
            // Both downloads are started before either is awaited, so they run in parallel.
            List<Coroutine> imageRequests = new List<Coroutine> {
                StartCoroutine(Game.instance.LoadImageIntoCache(path + "SM20_Logo.png", "SM20_Logo.png", PromoImageCache)),
                StartCoroutine(Game.instance.LoadImageIntoCache(path + "SM20_Background.png", "SM20_Background.png", PromoImageCache))
            };

            // Waiting on each coroutine in turn resumes only after the slowest download finishes,
            // since an already finished one returns at once.
            for (int x = 0; x < imageRequests.Count; x++)
            {
                yield return imageRequests[x];
            }

            GameObject modalObject = Resources.Load<GameObject>("Modals/SM20PromoModal");
            GameObject modal = DisplayModal(modalObject, Game.SM20GameName);
            GameObject bottomPanel = modal.transform.Find("BottomPanel").gameObject;

            // If SM20Text is empty the promo text stays empty.
            string Text = string.Empty;
            if (Game.SM20Text != string.Empty)
            {
                // The "coming-soon" value is special-cased to the game name plus the translated
                // phrase; any other value is treated as a translation key.
                if (Game.SM20Text == "coming-soon")
                {
                    Text = Game.SM20GameName + " " + Translation.GetText("coming-soon");
                }
                else
                {
                    // The translated text gets its "Soccer Manager" placeholder swapped for
                    // SM20GameName.
                    Text = Translation.TemplateReplace(Translation.GetText(Game.SM20Text), new Dictionary<string, string>() { { "Soccer Manager", Game.SM20GameName } });
                }
            }
            bottomPanel.transform.Find("Container/PromoContainer/Panel/Text").GetComponent<Text>().text = Text;


            // Load each image
            StartCoroutine(Game.instance.LoadImage(path + "SM20_Logo.png", "SM20_Logo.png", bottomPanel.transform.Find("Container/PromoContainer/Panel/Logo").GetComponent<Image>(), PromoImageCache));
            // The same background image fills both the info panel and the whole container.
            StartCoroutine(Game.instance.LoadImage(path + "SM20_Background.png", "SM20_Background.png", bottomPanel.transform.Find("Container/PromoContainer/Panel/Info").GetComponent<Image>(), PromoImageCache));
            StartCoroutine(Game.instance.LoadImage(path + "SM20_Background.png", "SM20_Background.png", bottomPanel.transform.Find("Container").GetComponent<Image>(), PromoImageCache));

            // Configure the Get button
            bottomPanel.transform.Find("Container/PromoContainer/Panel/GoogleBuyButton").gameObject.SetActive(true);
            // Only the Google button is shown and wired; the Apple one is always hidden here.
            bottomPanel.transform.Find("Container/PromoContainer/Panel/AppleBuyButton").gameObject.SetActive(false);

            bottomPanel.transform.Find("Container/PromoContainer/Panel/GoogleBuyButton").GetComponent<Button>().onClick.AddListener(() =>
            {
                Application.OpenURL(Game.SM20AppLink);
            });


        }


        /// <summary>
        /// Waits delay seconds and then calls CloseModal, which decides by itself which modal
        /// closes.
        /// </summary>
        public IEnumerator closeModalAfterTime(GameObject modal, float delay)
        {
            yield return new WaitForSeconds(delay);
            CloseModal();
        }

      
        /// <summary>
        /// Opens the scouting report for the given opponent and passes oppID and Params to the
        /// modal's PreviewNextMatchModal component to draw.
        /// </summary>
        public void ShowNextMatchPreviewModal(short oppID,object[] Params)
        {
            GameObject bckg = null;
            string path = Game.isDesktop ? "Modals/Opposition_Report_Modal_Desktop" : "Modals/Opposition_Report_Modal";
            bckg = Resources.Load<GameObject>(path);
            GameObject previewModalpreview = DisplayModal(bckg, Translation.GetText("scout-report"));
            if (Game.isDesktop)
            {
                RectTransform border = GameObject.Find("ModalPanel(Clone)/Opposition_Report_Modal_Desktop(Clone)").GetComponent<RectTransform>();

            }
            previewModalpreview.GetComponent<PreviewNextMatchModal>().DrawNextMatchPreview(oppID, Params);
        }
        /// <summary>
        /// Opens the boost-rating modal and lets its MatchdayBoostModal component list the players
        /// from matchdayBoost.
        /// </summary>
        public void ShowPreMatchPlayerBoostModal(MatchdayBoost matchdayBoost)
        {
            GameObject bckg = Resources.Load<GameObject>("Modals/PlayerBoostModal");
            GameObject previewModalpreview = DisplayModal(bckg, Translation.GetText("boost-rating"));
            previewModalpreview.GetComponent<MatchdayBoostModal>().DrawPlayers(matchdayBoost);
        }
        #region Leaderboard
        /// <summary>
        /// Makes sure the user is logged in to Facebook, then requests the user's own profile and
        /// the friends list; when a login is needed, both requests wait for it to succeed.
        /// </summary>
        private void GetFacebookFriends()
        {
            Debug.Log("GetFacebookFriends()");
            bool isLoggedIn = FacebookManager.IsLoggedIn();

            if (!isLoggedIn)
            {
                FacebookCallback loginCallback = delegate (bool loginSuccess, object loginResult)
                {
                    // A failed or cancelled login ends the chain here, so the leaderboard stays on
                    // its loading panel.
                    if (loginSuccess && FB.IsInitialized && FB.IsLoggedIn)
                    {
                        // The profile request and the friends request run independently; the
                        // user's own name and picture reach the maps only once
                        // UserFacebookPictureCallback has run.
                        GetUserFacebookPicture();

                        FB.API("/me/friends?fields=id,picture,name", HttpMethod.GET, FacebookFriendsCallback);
                    }
                };

                FacebookManager.FacebookLogin(loginCallback);
            }
            else
            {
                GetUserFacebookPicture();

                FB.API("/me/friends?fields=id,picture,name", HttpMethod.GET, FacebookFriendsCallback);
            }
        }

        /// <summary>
        /// Reads each friend's id, name and picture URL into the shared maps, then forwards the raw
        /// friends array to the game server.
        /// </summary>
        private void FacebookFriendsCallback(IGraphResult result)
        {
            Debug.Log("88--8-8-8-8-8-8 - FacebookFriendsCallback data: ");

            IDictionary<string, object> resultDictionary = result.ResultDictionary;

            // The casts expect the Graph response shape of a data list of objects with a nested
            // picture.data.url, and throw if it differs.
            List<object> data = (List<object>)resultDictionary["data"];
            foreach (object friend in data)
            {
                Dictionary<string, object> friendData = (Dictionary<string, object>)friend;

                string id = friendData["id"].ToString();

                Dictionary<string, object> picture = (Dictionary<string, object>)friendData["picture"];
                Dictionary<string, object> pictureData = (Dictionary<string, object>)picture["data"];

                // Indexed assignment means a repeated id overwrites the earlier name and URL.
                facebookName[id] = (string)friendData["name"];
                string url = pictureData["url"].ToString();
                facebookImageUrl[id] = url;
                facebookIDs.Add(id);
            }

            // The raw result is parsed again with SimpleJSON so the data array can be sent on as a
            // JSON string.
            JSONNode parsed = JSON.Parse(result.RawResult);
            string friendsData = parsed["data"].ToString();

            GetFacebookLeaderboard(friendsData);
        }

        /// <summary>
        /// Builds the on-disk file name from the id plus the last 8 characters of the URL, e.g. id
        /// "123" and a URL ending in "abcd.jpg" give "123abcd.jpg"; the URL must be at least 8
        /// characters long or Substring throws.
        /// </summary>
        public string GetFacebookImageName(string facebookID, string url)
        {
            return facebookID + url.Substring(url.Length - 8);
        }

        /// <summary>
        /// Sets img to the profile picture, trying the in-memory sprite cache (keyed by URL), then
        /// a file in facebookImgDir, and finally a Graph API request for a 128x128 square picture.
        /// </summary>
        public void GetFacebookImage(string url, string facebookID, string imageName, Image img)
        {
            Debug.Log("Get Facebook image for facebookID:" + facebookID);
            if (facebookImageSprites.ContainsKey(url))
            {
                Debug.Log("Getting Facebook image from memory for facebookID:" + facebookID);
                Sprite sprite = facebookImageSprites[url];
                if (img != null)
                {
                    img.sprite = sprite;
                }
            }
            else if (File.Exists(Path.Combine(facebookImgDir, imageName)))
            {
                Debug.Log("Getting Facebook image from the device for facebookID:" + facebookID);
                byte[] fileData = File.ReadAllBytes(Path.Combine(facebookImgDir, imageName));
                // The 2x2 size is only a start; LoadImage resizes the texture to the file's real
                // dimensions.
                Texture2D tex = new Texture2D(2, 2, TextureFormat.BGRA32, false);
                tex.LoadImage(fileData);

                Sprite sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));

                img.sprite = sprite;

                // Caching by URL means later rows with the same URL skip the disk read.
                facebookImageSprites[url] = sprite;
            }
            else
            {
                Debug.Log("Getting Facebook image from an API call for facebookID:" + facebookID);

                // Pictures fetched this way are cached in memory through the callback and are not
                // written to disk here.
                FB.API("/" + facebookID + "/picture?type=square&height=128&width=128", HttpMethod.GET,
                    delegate (IGraphResult result) { FetchFacebookImageAPICallback(result, url, imageName, img, true); });
            }
        }

        /// <summary>
        /// Turns the downloaded texture into a sprite for imageToChange and, if cache is set,
        /// stores it under url for later calls.
        /// </summary>
        public void FetchFacebookImageAPICallback(IGraphResult result, string url, string imageName, Image imageToChange, bool cache)
        {
            // A failed download only logs, leaving the image's current sprite in place.
            if (result.Texture == null)
            {
                Debug.Log("Failed to download image");//Something gone wrong (Error codes: http://developers.facebook.com/docs/graph-api/using-graph-api/v2.3#errors)
            }
            else
            {
                Texture2D tex = result.Texture;
                // The sprite covers the whole texture with a centred pivot.
                Sprite sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
                imageToChange.sprite = sprite;

                if (cache)
                {
                    facebookImageSprites[url] = sprite;
                }
            }
        }

        /// <summary>
        /// Requests the logged-in user's own id, name and picture, but only if the SDK is
        /// initialised and logged in.
        /// </summary>
        private void GetUserFacebookPicture()
        {
            Debug.Log("GetUserFacebookPicture()()");
            if (FB.IsInitialized && FB.IsLoggedIn)
            {

                FB.API("/me?fields=id,picture,name", HttpMethod.GET, UserFacebookPictureCallback);
            }
        }

        /// <summary>
        /// Adds the user to the same maps as the friends so the user's own leaderboard row can show
        /// the Facebook name and picture.
        /// </summary>
        private void UserFacebookPictureCallback(IGraphResult result)
        {
            IDictionary<string, object> resultDictionary = result.ResultDictionary;

            string id = resultDictionary["id"].ToString();

            Dictionary<string, object> picture = (Dictionary<string, object>)resultDictionary["picture"];
            Dictionary<string, object> pictureData = (Dictionary<string, object>)picture["data"];

            facebookName[id] = (string)resultDictionary["name"];
            string url = pictureData["url"].ToString();
            facebookImageUrl[id] = url;
            facebookIDs.Add(id);
        }

        /// <summary>
        /// Posts the user's Facebook id, access token and the friends JSON to the server with the
        /// "facebookleaderboard" action; the reply goes to FacebookLeaderboardCallback.
        /// </summary>
        public void GetFacebookLeaderboard(string friendsData)
        {
            Debug.Log("88--8-8-8-8-8-8 - FacebookLoginCallback friendsData is: " + friendsData);
            string facebookUserID = PlayerPrefs.GetString("preffacebookid");
            // The Facebook id is read from preferences and, on first use, taken from the current
            // access token and saved there.
            if (facebookUserID == string.Empty)
            {
                AccessToken accessToken = AccessToken.CurrentAccessToken;
                PlayerPrefs.SetString("preffacebookid", accessToken.UserId);
                facebookUserID = accessToken.UserId;
            }

            // This assumes an access token exists, which holds after the login done in
            // GetFacebookFriends.
            string accessTokenFB = AccessToken.CurrentAccessToken.TokenString;

            AjaxRequest request = new AjaxRequest();
            Dictionary<string, string> param = new Dictionary<string, string>();
            param.Add("action", "facebookleaderboard");
            param.Add("facebookuserid", facebookUserID);
            param.Add("accesstokenfb", accessTokenFB);
            param.Add("friendsdata", friendsData);

            request.Post(param, FacebookLeaderboardCallback);
        }
        /// <summary>
        /// Closes every open modal, shows the bonus modal and asks the server to claim the gift
        /// sent by customerID; openPackCallback handles the reply.
        /// </summary>
        public void claimCustomerGift(int customerID)
        {
            CloseAllModals();
            GameObject bckg = null;
            bckg = UI.GetInstance().LoadScreenFromAssetBundleOrResources(ref bckg, "BonusModal", "Modals");
            GameObject bonusModal = DisplayModal(bckg, Translation.GetText("free-bonus"));
            if (bonusModal == null) { return; }

            // China builds swap in their own currency icons.
            if (Game.instance.IsChinaBuild)
            {
                bonusModal.transform.Find("BottomPanel/Panel/ClubPoints/Image").GetComponent<Image>().sprite = Resources.Load<Sprite>("ChinaShop/clubpoint");
                bonusModal.transform.Find("BottomPanel/Panel/Cash/Image").GetComponent<Image>().sprite = Resources.Load<Sprite>("ChinaShop/greencash1");
            }
            AjaxRequest request = UI.GetInstance().gameObject.AddComponent<AjaxRequest>();
            Dictionary<string, string> param = new Dictionary<string, string>();
            param.Add("action", "claimGift");
            param.Add("sendfromID", customerID.ToString());
            param.Add("custid", PlayerPrefs.GetString("prefservercid"));
            // Marks a request as pending and restarts ForceAjaxFinished, stopping any earlier one
            // first so only a single timeout coroutine runs.
            waitingForAjaxRequest = true;
            if (ajaxWaitOverride != null)
            {
                StopCoroutine(ajaxWaitOverride);
            }
            ajaxWaitOverride = StartCoroutine(ForceAjaxFinished());
            request.Post(param, openPackCallback);
        }
        /// <summary>
        /// Posts a gift to customerID and hides that friend's send button at once, before the
        /// server answers.
        /// </summary>
        public static void sendCustomerGift(int customerID)
        {

            AjaxRequest request = UI.GetInstance().gameObject.AddComponent<AjaxRequest>();
            Dictionary<string, string> param = new Dictionary<string, string>();
            param.Add("action", "sendGift");
            param.Add("sendtoID", customerID.ToString());
            param.Add("custid", PlayerPrefs.GetString("prefservercid"));

            request.Post(param, sendCustomerGiftCallback);


            GameObject Canvas = GameObject.Find("FriendsLeaderboardModal(Clone)");
            GameObject userPanel = Canvas.transform.Find("BottomPanel/LeaderboardContainer/ScrollView/UserPanel").gameObject;
            // The row is found by the "PlayerRow" plus customer id name given when the leaderboard
            // rows are built.
            userPanel.transform.Find("PlayerRow" + customerID + "/PlayerContent/Gift/SendBox").gameObject.SetActive(false);
           
        }
        /// <summary>
        /// Shows a success toast and queues a push notification to the recipient when the reply has
        /// customerToID; otherwise shows the server error toast.
        /// </summary>
        public static void sendCustomerGiftCallback(WWW response)
        {
            JSONNode parsed = JSON.Parse(response.text);
            JSONNode customerToID = parsed["customerToID"];

            if (customerToID != null)
            {
                Helpers.ShowToast(Translation.GetText("gift-sent"));
                Game.instance.pushNotifications.SendPsuhNotificationToQue(1, customerToID.AsInt);
            }
            else
                Helpers.ShowToast(Translation.GetText("error-server"));

        }
        /// <summary>
        /// Builds the friends leaderboard from the server reply by cloning the hidden PlayerRow
        /// template once per friend, in the order the server returns them.
        /// </summary>
        public void FacebookLeaderboardCallback(WWW response)
        {
            //  Get the Transforms
            Debug.Log("88--8-8-8-8-8-8 - FacebookLeaderboardCallback() response.downloadHandler.text: " + response.text);

            // The modal is found by the name FacebookInviteModal gives it, so this only works
            // while that modal is open.
            GameObject Canvas = GameObject.Find("FriendsLeaderboardModal(Clone)");
            GameObject userPanel = Canvas.transform.Find("BottomPanel/LeaderboardContainer/ScrollView/UserPanel").gameObject;

            GameObject userTemplate = userPanel.transform.Find("PlayerRow").gameObject;

            JSONNode parsed = JSON.Parse(response.text);
            JSONNode friends = parsed["FacebookLeaderboardData"];

            // The loading panel is hidden once any reply arrives, even when it holds no friends.
            Canvas.transform.Find("BottomPanel/LoadingPanel").gameObject.SetActive(false);

            Canvas.transform.Find("BottomPanel/LeaderboardContainer/Invitefriends/WeeklyPoints").GetComponent<Text>().text = Translation.TemplateReplace(Translation.GetText("gift-timelimit-text"), new Dictionary<string, string>() { { "24", "24" } });
            Canvas.transform.Find("BottomPanel/LeaderboardContainer/Headers/Pos").GetComponent<Text>().text = Translation.GetText("Squad-Position");
            Canvas.transform.Find("BottomPanel/LeaderboardContainer/Headers/Name").GetComponent<Text>().text = Translation.GetText("Squad-Name");
            Canvas.transform.Find("BottomPanel/LeaderboardContainer/Headers/WeeklyPoints").GetComponent<Text>().text = Translation.GetText("weekly-points");
            Canvas.transform.Find("BottomPanel/LeaderboardContainer/Headers/MonthlyPoints").GetComponent<Text>().text = Translation.GetText("total-points");
            // The gift labels are set on the template before cloning, so every cloned row inherits
            // them.
            userPanel.transform.Find("PlayerRow/PlayerContent/Gift/ReceiveBox/Text (1)").GetComponent<Text>().text = Translation.GetText("open-gift");
            userPanel.transform.Find("PlayerRow/PlayerContent/Gift/SendBox/Text").GetComponent<Text>().text = Translation.GetText("send-gift");
            if (friends != null)
            {
                // Position is the index plus one, so the server's order decides the ranking.
                for (int i = 0; i < friends.Count; i++)
                {
                    GameObject user = Instantiate(userTemplate, userPanel.transform);
                    // The row name carries the customer id so sendCustomerGift can find the row
                    // later.
                    user.name = "PlayerRow" + (string)friends[i]["CustomerID"];
                    user.SetActive(true);
                    user.transform.Find("PlayerContent/Pos").GetComponent<Text>().text = (i + 1).ToString();
                    user.transform.Find("PlayerContent/Name").GetComponent<Text>().text = (string)friends[i]["ManagerName"];


                   

                    user.transform.Find("PlayerContent/WeeklyPoints").GetComponent<Text>().text = (string)friends[i]["WeeklyManagerPoints"];
                    user.transform.Find("PlayerContent/MonthlyPoints").GetComponent<Text>().text = (string)friends[i]["TotalManagerPoints"];

                    // Declared inside the loop, so each button listener below captures its own
                    // row's customer id.
                    int customerID = friends[i]["CustomerID"].AsInt;
                    string id = (string)friends[i]["FacebookID"];
                    // The Facebook picture is only loaded for ids that the Graph callbacks have
                    // already stored.
                    if (facebookImageUrl.ContainsKey(id))
                    {
                        string url = facebookImageUrl[id];
                        Image profilePic = user.transform.Find("PlayerContent/Profilepic/Box/PlayerImage").GetComponent<Image>();

                        GetFacebookImage(url, id, GetFacebookImageName(id, url), profilePic);
                    }

                    // A known Facebook name replaces the server's manager name.
                    if (facebookName.ContainsKey(id))
                    {
                        user.transform.Find("PlayerContent/Name").GetComponent<Text>().text = facebookName[id];
                    }
                    if (friends[i]["VIP"].AsInt == 0)//no vip
                    {
                        user.transform.Find("PlayerContent/vip/Box").gameObject.SetActive(false);
                    }
                    // The own row is spotted by comparing with the stored server customer id;
                    // int.Parse throws if that preference is missing or not a number.
                    if (int.Parse(PlayerPrefs.GetString("prefservercid")) == customerID) //this is me
                    {
                        user.transform.Find("PlayerContent/Gift/SendBox").gameObject.SetActive(false);
                        user.transform.Find("PlayerContent/Gift/ReceiveBox").gameObject.SetActive(false);
                        user.transform.Find("PlayerContent/PlayerHighlight").gameObject.SetActive(true);
                    }
                    else //other player
                    {
                        // A gift already sent this period hides the send button.
                        if (friends[i]["GiftSent"].AsInt == 1)//you already sent a gift for this player
                        {
                            
                            user.transform.Find("PlayerContent/Gift/SendBox").gameObject.SetActive(false);
                           
                        }
                        else
                        {
                            user.transform.Find("PlayerContent/Gift/SendBox").gameObject.SetActive(true);
                            Button btn = user.transform.Find("PlayerContent/Gift/SendBox").GetComponent<Button>();
                            btn.onClick.AddListener(() =>
                            {
                                sendCustomerGift(customerID);
                            });
                        }
                        // A received gift takes precedence: the send button is hidden and the
                        // receive button is shown and wired to claim it.
                        if (friends[i]["GiftReceived"].AsInt == 1)//this player sent a gift for you
                        {
                            user.transform.Find("PlayerContent/Gift/SendBox").gameObject.SetActive(false);
                            user.transform.Find("PlayerContent/Gift/ReceiveBox").gameObject.SetActive(true);
                            Button btn = user.transform.Find("PlayerContent/Gift/ReceiveBox").GetComponent<Button>();
                            btn.onClick.AddListener(() =>
                            {
                                claimCustomerGift(customerID);
                            });
                        }
                        else
                        {
                            user.transform.Find("PlayerContent/Gift/ReceiveBox").gameObject.SetActive(false);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Opens the friends leaderboard modal, starts the Facebook friends chain and wires the
        /// invite button; without an internet connection it shows only an error toast.
        /// </summary>
        public void FacebookInviteModal()
        {

            Debug.Log("FacebookInviteModal()");
            GameObject bckg = null;
            // The desktop prefab has a different name, so the instance is renamed below to the
            // fixed name the callbacks search for.
            string path = Game.isDesktop ? "Modals/FriendsLeaderboardModal _Desktop" : "Modals/FriendsLeaderboardModal";
            if (Helpers.HasInternetConnection())
            {
                bckg = Resources.Load<GameObject>(path);
                GameObject FriendsLeaderboardModal = DisplayModal(bckg, Translation.GetText("friends-leaderboard"));
                FriendsLeaderboardModal.name = "FriendsLeaderboardModal(Clone)";
                FriendsLeaderboardModal.transform.Find("BottomPanel/LoadingPanel/Text").GetComponent<Text>().text = Translation.GetText("loading");

                GetFacebookFriends();
                if (FriendsLeaderboardModal == null) { return; }
                FriendsLeaderboardModal.transform.Find("BottomPanel/LeaderboardContainer/Invitefriends/Box/Text").GetComponent<Text>().text = Translation.GetText("invite-friends");
                Button inviteFriendsButton = FriendsLeaderboardModal.transform.Find("BottomPanel/LeaderboardContainer/Invitefriends/Box").GetComponent<Button>();

                inviteFriendsButton.onClick.AddListener(() =>
                {
                    // Sends a Facebook game request and then closes the leaderboard.
                    FacebookManager.Instance.FacebookGameRequest();
                    this.CloseModal();
                });


            }
            else
                Helpers.ShowToast(Translation.GetText("error-server"));

        }
        


        #endregion

        #region Invite Friends Reward Modals
        /// <summary>
        /// Shows how many of the user's Facebook invites were accepted and lets the user claim the
        /// invite reward.
        /// </summary>
        public void ShowClaimFBInviteRewardModal()
        {

            Game game = Game.instance;

            GameObject bckg = null;
            bckg = Resources.Load<GameObject>("Modals/ClaimFBInviteRewardModal");


            GameObject claimFBInviteRewardModal = DisplayModal(bckg, Translation.GetText("claim-reward"));
            if (claimFBInviteRewardModal == null) { return; }

            GameObject bottomPanel = claimFBInviteRewardModal.transform.Find("BottomPanel").gameObject;
            GameObject infoPanel = bottomPanel.transform.Find("InfoPanel").gameObject;
            GameObject panel = infoPanel.transform.Find("Panel").gameObject;
            GameObject facebookClaim = panel.transform.Find("FacebookClaim").gameObject;

            infoPanel.transform.Find("Header/Text").GetComponent<Text>().text = Translation.GetText("claim-reward");
            // The count comes from game.acceptInviteData, which must already be filled in before
            // this modal is opened.
            panel.transform.Find("numofreq").GetComponent<Text>().text = game.acceptInviteData.numOfAcceptedInvites.ToString();

            facebookClaim.GetComponent<Button>().onClick.AddListener(() =>
            {
                string productId = "smc_fb_bundle_1";
                // The reward is granted locally as the fixed bundle product before the server is
                // told.
                Shop.GivePurchasedProduct(productId, false, true);

                string requestID = game.acceptInviteData.requestID;
                // The claim is then reported with the request id of the accepted invite.
                setFBInviteRewardClaimed(requestID);
                
            });
        }

        /// <summary>
        /// Tells the server that the invite reward for requestID was claimed, sending the user's
        /// stored Facebook id as the inviter.
        /// </summary>
        public void setFBInviteRewardClaimed(string requestID)
        {

            AjaxRequest request = new AjaxRequest();
            Dictionary<string, string> param = new Dictionary<string, string>();
            param.Add("action", "setFBInviteRewardClaimed");
            param.Add("requestid", requestID);
            param.Add("inviterid", PlayerPrefs.GetString("preffacebookid"));
            request.Post(param, setFBInviteRewardClaimedCallback);
        }
        public void setFBInviteRewardClaimedCallback(WWW response)
        {

        }
        #endregion

    }
}
