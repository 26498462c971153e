/*
 * Runs game startup and backend account sync. InitGame does a one-time setup guarded by
 * Constants.runOnce, but it defers itself frame by frame until the "hasdatapackchanged"
 * PlayerPrefs key exists or HasInitialAjaxFailes is set. AuthenticateUser picks a login source for
 * the current platform and then normally calls StartBackendSync. StartBackendSync posts one of
 * three request shapes: a session refresh, an authenticated user, or a guest with a persisted key.
 * StartBackendSyncCallback parses the JSON reply into fields, PlayerPrefs and Constants, and
 * writes the key that lets the deferred InitGame proceed.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.Purchasing;
using SimpleJSON;
using Gif2Textures;
using System;
using System.Text;
using AppsFlyerSDK;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
namespace cyberio
{
  public partial class Game : MonoBehaviour
  {
    /// <summary>
    /// The first successful pass does the full setup and clears Constants.runOnce at its end. Every
    /// later call only re-finds the UI, recreates the save upload helper, reloads the image cache
    /// and repairs the ticket price.
    /// </summary>
    public void InitGame()
    {
      if (Constants.runOnce)
      {
        // This runs on every deferred retry too, not only once, because runOnce stays true until
        // the full setup below finishes.
        isInternational = false;

        // Startup waits for the backend reply. WaitForInitialResponse re-enters InitGame one frame
        // later, so this branch repeats each frame with the loading overlay shown. It stops once
        // the callback has saved "hasdatapackchanged" or the initial request is marked failed.
        if (!PlayerPrefs.HasKey("hasdatapackchanged") && !HasInitialAjaxFailes)
        {
          LogConsole("***** In Game::InitGame() about to call WaitForInitialResponse()");
          StartCoroutine(WaitForInitialResponse());
          UI.GetInstance().ShowGenericLoading();
        }
        else
        {
          // Removes the overlay shown during the wait, since startup is now going ahead.
          UI.GetInstance().HideGenericLoading();

          LogConsole("***** In Game::InitGame() about to call InitialiseInAppPurchasing()");
          // Initialise In-App Purchasing
          if (!IsChinaBuild)
          {
            // Purchasing and attribution setup happen only in non-China builds.
            LogConsole("Rowan - starting in app purchase init");
            InitialiseInAppPurchasing();
            SetupAppsFlyer();
          }

          NotificationController.InitialiseNotificationsPlugin();

          // An existing PushNotifications instance is reused, so Startup may run again on the same
          // object.
          if (pushNotifications == null)
            pushNotifications = new PushNotifications();

          pushNotifications.Startup();

          if (ManagedClub == null)
          {
            LogConsole("Game::InitGame() - managed club NULL");
          }
          else
          {
            LogConsole("Game::InitGame() - managed club length: " + ManagedClub.Length);
          }

          // Both dates start at DateTime.MinValue, so CurrentDate and StartDate are equal at this
          // point.
          CurrentDate = DateTime.MinValue;
          StartDate = CurrentDate;
          ui = GameObject.Find("UI").GetComponent<UI>();
          PopulateStaticData(null);
          LoadImageCache();
          ImageController.LoadCountryFlags();
          LoadNamePackFromResources();

          // Placeholder manager record built from a ten-field string array. The fifth field is the
          // epoch-seconds value of DateTime.MinValue. It is added under key 0, and runOnce is
          // cleared further down, so later InitGame calls skip this add.
          ManagerData managerData = new ManagerData
          (
            new string[] { "0", "Romeo", "Zondervan", "0", DateTime.MinValue.GetEpochSeconds().ToString(), "0", "0", "1", "0", "0" }
          );

          g_ManagerData.Add(0, managerData);
          UsernameChange.NameManager();

          // Team slots 0 and 1 get fresh Team objects before the start screen is drawn.
          g_tm[0] = new Team();

          g_tm[1] = new Team();

          ui.DrawStartScreen();

          // Only one modal is queued. The terms modal wins when consent was never stored
          // (non-China builds only). Otherwise the name modal appears when the username key is
          // missing or reads "null" in any letter case. Both are delayed 0.5 s through coroutines.
          if (!PlayerPrefs.HasKey("hasacceptedtargetedadsnew") && !IsChinaBuild)
          {
            StartCoroutine(WaitAndShowTermsModal(0.5f));
          }
          else if (PlayerPrefs.GetString("playerusernamekey1234").ToLower() == "null" || !PlayerPrefs.HasKey("playerusernamekey1234"))
          {
            StartCoroutine(WaitAndShowChangeNameModal(0.5f, true));
          }

          // Set up Save File Uploading
          upload = new SaveFileUpload();
          // Clearing the flag here sends every later InitGame call down the short reinitialise
          // path.
          Constants.runOnce = false;

          // Ads run only on non-desktop, non-China builds. The AdsController component is attached
          // at runtime if the scene object lacks it, before AdsController.Instance is used.
          if (!isDesktop && !instance.IsChinaBuild)
          {
            if (GameObject.Find("AdsController").GetComponent<AdsController>() == null)
            {
              UnityEngine.Debug.Log("AdsController is null - Adding AdsController.cs to AdsController");
              GameObject.Find("AdsController").AddComponent<AdsController>();
              UnityEngine.Debug.Log("Successful");
            }

            AdsController.Instance.LoadInterstitial();
          }
        }
      }
      else
      {
        // Reinitialise stuff related to UI
        ui = GameObject.Find("UI").GetComponent<UI>();

        // Set up Save File Uploading
        upload = new SaveFileUpload();

        LoadImageCache();

        // Re-checks the managed club's ticket price on each reinitialisation, after the image
        // cache is loaded.
        CheckForTicketPriceError();

      }
    }


    /// <summary>
    /// A ticket price of 1 or less (including 0 or negative) triggers a rebuild. The club's
    /// LeagueEconomy is recreated from its club ID and StartDate, and the price is recalculated for
    /// CurrentDate. For example, a price of 0 is recalculated, while a price of 2 is left alone.
    /// </summary>
    void CheckForTicketPriceError()
    {
      int newTicketPrice = ManagedClub[g_currUser].TicketPrice;

      if (newTicketPrice <= 1)
      {
        ManagedClub[g_currUser].LeagueEconomy = new LeagueEconomy(GetCurrentUserClubID(), instance.StartDate);
        ManagedClub[g_currUser].TicketPrice = Economy.CalcClubTicketPrice(GetCurrentUserClubID(), CurrentDate);
      }
    }

    /// <summary>
    /// Waits until the end of the current frame, then calls InitGame again. Together with InitGame
    /// this forms a per-frame polling loop.
    /// </summary>
    IEnumerator WaitForInitialResponse()
    {

      yield return new WaitForEndOfFrame();
      InitGame();

    }

    /// <summary>
    /// The startGame flag is passed straight through to the username modal.
    /// </summary>
    IEnumerator WaitAndShowChangeNameModal(float waitTime, bool startGame = false)
    {

      yield return new WaitForSeconds(waitTime);
      ModalController.Instance().ShowUsernameChangeModal(startGame);

    }

    IEnumerator WaitAndShowTermsModal(float waitTime)
    {

      yield return new WaitForSeconds(waitTime);
      ModalController.Instance().ShowTermsModal();

    }

    /// <summary>
    /// After waitTime seconds, shows a text modal with a fixed title and body.
    /// </summary>
    IEnumerator WaitAndShowChinaAndroidStartModal(float waitTime)
    {

      yield return new WaitForSeconds(waitTime);
      ModalController.Instance().ShowTextModal("《梦幻足球世界》3月30日震撼首测", "《梦幻足球世界》于2018年3月30日11点开启删档不计费测试，敬请大家来战~\n" +
              "本次测试时间：2018年3月30日11: 00 - 2018年4月5日12: 00\n《中超足球经理》是由中超官方授权、首款真实模拟经营手游。" +
              "沉浸式比赛视角，带来前所未有的深度互动\n汇集16家顶级球队，数百名真实中超球员，打造属于自己的中超梦之队。");
    }

    /// <summary>
    /// Purchasing setup is delegated entirely to Shop.Initialise.
    /// </summary>
    void InitialiseInAppPurchasing()
    {
      LogConsole("***** Game::InitialiseInAppPurchasing()");
      Shop.Initialise();
    }

    void TestCallback(WWW response)
    {

    }

    /**
 * Sends data to an Android function.
 * 
 * @param {String} functionName Android method name to call from Unity.
 * @param {String} jsonParameter JSON data to send.
 */
    public void UnityToAndroid(string functionName)
    {
      // Looks up the current Android activity through UnityPlayer's static field and calls the
      // named Java method with no arguments. AndroidJavaClass only works in an Android player.
      AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
      AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
      jo.Call(functionName);
    }

    /// <summary>
    /// Same as the overload above, but passes a single string argument (the JSON) to the Java
    /// method.
    /// </summary>
    public void UnityToAndroid(string functionName, string jsonParameter)
    {
      AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
      AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
      jo.Call(functionName, jsonParameter);
    }

    /// <summary>
    /// Asks the backend for the stored credit balance, using the server customer ID that
    /// StartBackendSyncCallback saved in "prefservercid".
    /// </summary>
    public void SyncUserCredits()
    {
      AjaxRequest ajaxRequest = new AjaxRequest();

      Dictionary<string, string> dict = new Dictionary<string, string>();
      dict.Add("action", "synccredits");
      dict.Add("custid", PlayerPrefs.GetString("prefservercid"));

      ajaxRequest.Post(dict, new AjaxRequestWWWCallback(SyncUserCreditsCallback));
    }

    void SyncUserCreditsCallback(WWW response)
    {
      // Only a request without a transport error updates the credit value and the bottom bar; a
      // failed request changes nothing.
      if (response.error == null)
      {
        JSONNode json = JSON.Parse(response.text);

        SaveSMCreditValue(json["balance"].AsInt);

        UI.GetInstance().updateBottomBar();
      }
    }

    // Play Services Logins
    public void AuthenticateUser()
    {
      // Chooses the credential source by platform. Android and the fallback branch set
      // platformType to 1; the iOS branch leaves it untouched. The Android non-China path hands
      // off to ActivatePlayGamesPlatformForAndroid and does not call StartBackendSync here.
      UnityEngine.Debug.Log("AuthenticateUser()");

      if (Application.platform == RuntimePlatform.Android)
      {
        LogConsole("###Startup.Start() platform is Android");

        platformType = 1;
        if (IsChinaBuild) // wanCMS login or only offline
        {
          LogConsole("AuthenticateUser() call china login platform");
          StartBackendSync();
        }
        else
        {
          ActivatePlayGamesPlatformForAndroid();
        }

      }
      else if (Application.platform == RuntimePlatform.IPhonePlayer)
      {
        // Is iOS
        LogConsole("###AuthenticateUser platform is iOS");

        if (IsChinaBuild)
        { 

          // On China iOS builds, the login sign is copied into iosCode. StartBackendSync then
          // sends it under "icode", because iosCode is checked before the Android-only branches.
          iosCode = wanCMSLoginSign;
          StartBackendSync();
        }
        else
        {
          string keyChainPlatformID;
          string keyChainPlatformName;

          // The keychain and PlayerPrefs are mirrored in both directions. A keychain ID, when
          // present, overwrites the prefs values. Otherwise existing prefs values are copied into
          // the keychain. Either way iosCode becomes "true", which satisfies StartBackendSync's
          // client-side-auth check.
          keyChainPlatformID = FSG.iOSKeychain.Keychain.GetValue("ioskeychainplatformid1234");
          keyChainPlatformName = FSG.iOSKeychain.Keychain.GetValue("ioskeychainplatformname1234");

          LogConsole("###AuthenticateUser keyChainPlatformID" + keyChainPlatformID);
          LogConsole("###AuthenticateUser keyChainPlatformName" + keyChainPlatformName);

          if (keyChainPlatformID.Length > 0)
          {
            LogConsole("###AuthenticateUser found keyChainPlatformID");
            PlayerPrefs.SetString("prefscid", keyChainPlatformID);
            PlayerPrefs.SetString("prefusername", keyChainPlatformName);
            iosCode = "true";
            LogConsole("###AuthenticateUser set PREFS_LOCAL_PLATFORM_CID");
            LogConsole("###AuthenticateUser set PREFS_LOCAL_PLATFORM_USERNAME");
          }
          else
          {
            if (PlayerPrefs.HasKey("prefscid"))
            {
              LogConsole("###AuthenticateUser NOT found keyChainPlatformID");
              LogConsole("###AuthenticateUser found Constants.PREFS_LOCAL_PLATFORM_CID" + PlayerPrefs.GetString("prefscid"));
              FSG.iOSKeychain.Keychain.SetValue("ioskeychainplatformid1234", PlayerPrefs.GetString("prefscid"));
              FSG.iOSKeychain.Keychain.SetValue("ioskeychainplatformname1234", PlayerPrefs.GetString("prefusername"));
              iosCode = "true";
            }
          }
          StartBackendSync();
        }
      }
      else
      {
        // Any platform other than Android or iOS goes straight to the backend sync without a
        // platform login.
        LogConsole("###Startup.Start() platform is PC most likely");
        platformType = 1;
        StartBackendSync();
      }
    }

    /// <summary>
    /// Builds one of three POST forms. "authenticate" is sent when a session ID is saved and this
    /// is not a China build. "getuser" is sent when the platform ID and name are saved and at least
    /// one login token is set. "getguest" is sent in every other case. Each call adds another
    /// AjaxRequest component to this GameObject.
    /// </summary>
    public void StartBackendSync()
    {
      UnityEngine.Debug.Log("###StartBackendSync() user OS language: " + Application.systemLanguage.ToString());
      AjaxRequest ajaxRequest = gameObject.AddComponent<AjaxRequest>();

      Dictionary<string, string> dict = new Dictionary<string, string>();

      if (!PlayerPrefs.HasKey("prefssessionid") || IsChinaBuild) // China always logs in via SDK
      {
        if
        (
          (
            PlayerPrefs.HasKey("prefscid") &&
            PlayerPrefs.HasKey("prefusername")
          )
          &&
          (googleServerAuthCode != null || wanCMSLoginSign != null || tencentToken != null ||
              iosCode != null || steamCode != null || facebookCode != null || Game.sfUser != null
              || guestAccountSwitchCode != null
          )
        )
        {
          LogConsole("###setupBackendAccountForThisDevice() client-side authenticated user.");


          // Only the first matching credential in this order is sent: Google, iOS, the sfUser SDK
          // (Android only), wanCMS (Android only), Steam, Facebook. The guest-switch case adds no
          // credential fields, only the common ones below.
          if (googleServerAuthCode != null)
          {
            LogConsole("###setupBackendAccountForThisDevice() android-client-side authenticated user.");
            dict.Add("gauthcode", googleServerAuthCode);
          }
          else if (iosCode != null)
          {
            LogConsole("###setupBackendAccountForThisDevice() ios-client-side authenticated user.");
            dict.Add("icode", iosCode);
          }
          else if (Game.sfUser != null && Application.platform == RuntimePlatform.Android)
          {
            LogConsole("###setupBackendAccountForThisDevice() android-chinese-client-side onesdk authenticated user.");
            dict.Add("onesdkApp", Game.sfUser.getProductCode());
            dict.Add("onesdkChannelID", Game.sfUser.getChannelId());
            dict.Add("onesdkUin", Game.sfUser.getChannelUserId());
            dict.Add("onesdkSess", Game.sfUser.getToken());
          }
          else if (wanCMSLoginSign != null && Application.platform == RuntimePlatform.Android)
          {
            LogConsole("###setupBackendAccountForThisDevice() android-chinese-client-side wancms authenticated user.");
            dict.Add("wancmssign", wanCMSLoginSign);
            dict.Add("wancmslogintime", wanCMSLogintime);
          }
          else if (steamId != null)
          {
            LogConsole("###setupBackendAccountForThisDevice() steam-client-side authenticated user.");
            dict.Add("steamId", steamId);
            dict.Add("steamCode", steamCode);
          }
          else if (facebookId != null)
          {
            LogConsole("###setupBackendAccountForThisDevice() facebook-client-side authenticated user.");
            dict.Add("facebookid", facebookId);
            dict.Add("facebookCode", facebookCode);
          }
          else if (guestAccountSwitchCode != null)
          {
            LogConsole("###setupBackendAccountForThisDevice() switch-guest-client-side authenticated user.");
          }

          // These common fields are added whatever credential was chosen. The platform ID and name
          // come from the prefs that were checked above.
          dict.Add("action", "getuser");
          dict.Add("platformid", PlayerPrefs.GetString("prefscid"));
          dict.Add("platformuser", PlayerPrefs.GetString("prefusername"));
          dict.Add("deviceid", SystemInfo.deviceUniqueIdentifier);

          dict.Add("lang", Application.systemLanguage.ToString());
          dict.Add("devicemodel", SystemInfo.deviceModel);
          dict.Add("appversion", Application.version);
        }
        else
        {
          // The guest key is kept in two places, PlayerPrefs and account.txt under
          // persistentDataPath, so either copy can restore the other.
          LogConsole("###setupBackendAccountForThisDevice() GUEST user.");
          // No local account key in Player Prefs. May also have tried to authenticate and failed
          // Best we can do is setup up a local account and save the key in PlayerPrefs.

          string bgc = null;
          FileInfo theSourceFile = null;
          try
          {
            theSourceFile = new FileInfo(Application.persistentDataPath + @"\account.txt");


            // When prefs already hold the key, the file is written only if it does not exist. An
            // existing file is never overwritten, even if its content differs.
            if (PlayerPrefs.HasKey("prefguestkey"))
            {
              bgc = PlayerPrefs.GetString("prefguestkey");

              if (!theSourceFile.Exists)
              {
                // Writing it
                using (StreamWriter sw = theSourceFile.CreateText())
                {
                  sw.WriteLine(bgc);
                }
              }

            }
            else
            {
              // Without a prefs key, the first line of the file is used. An empty file makes
              // ReadLine return null, so it is treated like a missing file.
              if (theSourceFile.Exists)
              {

                // Reading it from the file
                using (StreamReader sr = theSourceFile.OpenText())
                {
                  bgc = sr.ReadLine();
                }
              }


              // A new key looks like "Guest " followed by an uppercase GUID, for example "Guest "
              // plus 36 hex-and-dash characters. It is saved to prefs before the file write is
              // attempted.
              if (bgc == null)
              {
                // Again. No PlayerPrefs and no file. Generate ID and store it.
                bgc = "Guest " + System.Guid.NewGuid().ToString().ToUpper();
                PlayerPrefs.SetString("prefguestkey", bgc);
                PlayerPrefs.Save();

                // Now writing it to a note
                using (StreamWriter sw = theSourceFile.CreateText())
                {
                  sw.WriteLine(bgc);
                }
              }
              else
              {
                // Got it from the file but not PlayerPrefs (weird but can happen as android OS deletes PlayerPrefs)
                PlayerPrefs.SetString("prefguestkey", bgc);
                // Restores the prefs copy from the file so both stores hold the same key again.
                PlayerPrefs.Save();
              }
            }
          }
          catch (Exception)
          {
            // If it can't access the file, simply defer to PlayerPref if we have it
            if (PlayerPrefs.HasKey("prefguestkey"))
            {
              // Any exception drops file handling. If prefs were already saved before a failed
              // file write, the same key is reused here rather than a new one being generated.
              bgc = PlayerPrefs.GetString("prefguestkey");
            }
            else
            {
              bgc = "Guest " + System.Guid.NewGuid().ToString().ToUpper();
              PlayerPrefs.SetString("prefguestkey", bgc);
              PlayerPrefs.Save();
            }
          }

          LogConsole("###setupBackendAccountForThisDevice() guestCode: " + bgc);

          // Guest requests send the guest key as platformid and have no platformuser field.
          dict.Add("action", "getguest");
          dict.Add("platformid", bgc);
          dict.Add("deviceid", SystemInfo.deviceUniqueIdentifier);
          dict.Add("lang", Application.systemLanguage.ToString());
          dict.Add("devicemodel", SystemInfo.deviceModel);
          dict.Add("appversion", Application.version);

        }

      }
      else
      {
        // They have a current session ID, just update the user
        dict.Add("action", "authenticate");
      }

      LogConsole("###StartBackendSync about to post it");
      // The reply is handled by StartBackendSyncCallback whatever the request shape.
      ajaxRequest.Post(dict, new AjaxRequestWWWCallback(StartBackendSyncCallback));
    }

    /// <summary>
    /// This runs even on a failed request. If the reply text does not parse to JSON, only the
    /// offline state is set. Otherwise each section (customer data, settings, ads, prices, bundles,
    /// invites, analytics) is applied only when it is present.
    /// </summary>
    public void StartBackendSyncCallback(WWW response)
    {
      LogConsole("###StartBackendSyncCallback response.text: " + response.text);

      UI.GetInstance().HideGenericLoading();

      JSONNode json = JSON.Parse(response.text);

      if (json != null)
      {
        JSONNode customerData = json["CustomerSPData"];
        JSONNode settings = json["settings"];
        JSONNode AdGlobalSettings = json["AdGlobalSettings"];

        // Because AdTypefix is empty, the keys read are the plain "AdURLs", "AdLength", "AdType"
        // and so on.
        string AdTypefix = string.Empty;
        JSONNode AdURLs = json["AdURLs" + AdTypefix];

        JSONNode InfoData = json["infoData"];

        JSONNode BundleVersions = json["BundleVersions"];

        JSONNode FbInviteData = json["FacebookInviteData"];

        JSONNode AccountAnalytics = json["AccountAnalytics"];

        NumUnreadSupportMsgs = Convert.ToInt32(json["numSupportMsgs"]);

        // Stores server time minus local UTC epoch seconds. For example, an "st" of 1000100
        // against a local 1000000 gives +100, meaning the server is 100 s ahead.
        int now = (int)((DateTime.UtcNow - epochStart).TotalSeconds);
        serverTimeDifference = Convert.ToInt32(json["st"]) - now;

        // Each news entry is appended to NewsFeedData. The list is not cleared here, so a second
        // callback adds the same entries again.
        if (InfoData != null)
        {
          var rootNodeArray = InfoData.AsArray;

          foreach (JSONNode n in rootNodeArray)
          {

            InfoData data = new InfoData();
            data.BoxType = Convert.ToInt32(n["BoxType"]);
            data.ImageURL = n["ImageURL"];
            data.InfoTitle = n["InfoTitle"];
            data.LinkURL = n["LinkURL"];
            data.VideoImageURL = n["VideoImageURL"];
            data.Category = n["Category"];
            data.InfoMessage = n["InfoMessage"];
            data.InfoDate = Convert.ToInt32(n["InfoDate"]);

            NewsFeedData.Add(data);
          }
        }

        if (customerData != null)
        {
          // Now determine if we really are logged in and preferences saved
          // Store the loaded values in local prefs
          freePackDate = Convert.ToInt32(customerData["FreePackDate"]);

          // The reward-video date is taken only when its JSON text contains no "-". A dashed date
          // string or a negative number keeps the previous value. SetFreePackState then runs with
          // both dates in place.
          if (!customerData["RewardVideoFreePackDate"].ToString().Contains("-"))
          {
            RewardVideoFreePackDate = Convert.ToInt32(customerData["RewardVideoFreePackDate"]);
          }
          SetFreePackState();
          GiftsWaiting = Convert.ToInt32(customerData["GiftsWaiting"]);
          VIP = Convert.ToInt32(customerData["VIP"]);

          LogConsole("###setupBackendAccountForThisDeviceCallback customerData exists");
          LogConsole("###setupBackendAccountForThisDeviceCallback customerData.CustomerID: " + customerData["CustomerID"]);
          LogConsole("###setupBackendAccountForThisDeviceCallback customerData.PlatformUserID: " + customerData["PlatformUserID"]);
          LogConsole("###setupBackendAccountForThisDeviceCallback customerData.PlatformUserName: " + customerData["PlatformUserName"]);
          LogConsole("###setupBackendAccountForThisDeviceCallback customerData.Language: " + customerData["Language"]);
          LogConsole("###setupBackendAccountForThisDeviceCallback customerData.Registered: " + customerData["Registered"]);
          LogConsole("###setupBackendAccountForThisDeviceCallback customerData.Credits: " + customerData["Credits"]);
          LogConsole("###setupBackendAccountForThisDeviceCallback customerData.GiftsWaiting: " + customerData["GiftsWaiting"]);
          LogConsole("###setupBackendAccountForThisDeviceCallback customerData.VIP: " + customerData["VIP"]);

          // The server account fields are mirrored into prefs. "prefservercid" is what
          // SyncUserCredits and the advertising-ID post use as the customer ID.
          PlayerPrefs.SetString("prefservercid", customerData["CustomerID"]);
          PlayerPrefs.SetString("prefserverplatcid", customerData["PlatformUserID"]);
          PlayerPrefs.SetString("prefserverplatusername", customerData["PlatformUserName"]);
          PlayerPrefs.SetString("prefsserverlang", customerData["Language"]);
          PlayerPrefs.SetString("prefserverregistered", customerData["Registered"]);
          PlayerPrefs.SetString("prefserversaveslots", customerData["NumSaveSlots"]);
          PlayerPrefs.SetString("preffacebookid", customerData["FacebookID"]);

          PlayerPrefs.SetString("prefofferdate", customerData["SpecialOfferTimestamp"]);
          PlayerPrefs.SetString("prefoffertype", customerData["SpecialOfferType"]);

          PlayerPrefs.SetString("prefpreviousfacebookid", customerData["PreviousFacebookID"]);
          PlayerPrefs.SetString("prefvip", customerData["VIP"]);
          PlayerPrefs.SetString("prefcountrycode", customerData["CountryCode"]);

          // The consent and age flags are overwritten only when a local value already exists. The
          // server never creates them, so InitGame's terms-modal check still sees them as absent
          // until they are set locally.
          if (PlayerPrefs.HasKey("hasacceptedtargetedadsnew"))
          {
            PlayerPrefs.SetString("hasacceptedtargetedadsnew", customerData["HasAcceptedTargetedAds"]);
          }

          if (PlayerPrefs.HasKey("isover18"))
          {
            PlayerPrefs.SetString("isover18", customerData["IsOver18"]);
          }

          if (!PlayerPrefs.HasKey("advertisingid") || string.IsNullOrEmpty(PlayerPrefs.GetString("advertisingid")))
          {
            // Requests the advertising ID only while none is stored. The prefs key is written when
            // the post's callback runs, which stops later launches from sending it again. The
            // lambda captures customerData for the customer ID.
            Application.RequestAdvertisingIdentifierAsync(
            delegate (string advertisingID, bool trackingEnabled, string error)
            {
              AjaxRequest ajaxRequest = new AjaxRequest();

              Dictionary<string, string> dict = new Dictionary<string, string>();
              dict.Add("action", "SendAdvertisingID");
              dict.Add("custid", customerData["CustomerID"]);
              dict.Add("advertisingid", advertisingID);

              ajaxRequest.Post(dict, new AjaxRequestWWWCallback((WWW sendResponse) =>
              {
                PlayerPrefs.SetString("advertisingid", advertisingID);

              }));
            });
          }

          if (Constants.INTERNATIONAL_ENABLED)
          {
            // Ticket count and pass expiry are stored only when international play is enabled in
            // Constants.
            PlayerPrefs.SetInt("prefnumintertickets", int.Parse(customerData["NumInterTickets"]));

            PlayerPrefs.SetString("prefinterpassexpire", customerData["InterPassExpires"]);
          }

          // Quotes from the JSON text are stripped before saving. A literal "null" is then mapped
          // to the translated default name on China builds, or to empty otherwise.
          if (customerData["DataPackName"] == null)
            PlayerPrefs.SetString("namepackname", string.Empty);
          else
            PlayerPrefs.SetString("namepackname", customerData["DataPackName"].ToString().Replace("\"", string.Empty));


          CurrentNamePackName = PlayerPrefs.GetString("namepackname");

          if (CurrentNamePackName == null || CurrentNamePackName == "null")
            CurrentNamePackName = IsChinaBuild ? Translation.GetText("default") : string.Empty;

          // The pack ID is parsed from the node's string value and kept both in a field and in
          // prefs.
          DatabaseNamePackID = int.Parse(customerData["DataPackID"]);
          PlayerPrefs.SetInt("selectednamepackid", DatabaseNamePackID);
          CustomerCountryCode = customerData["CountryCode"].ToString().Replace("\"", string.Empty);
          // The server's DataPackChanged value is used only for country "DE" or one particular
          // application identifier. Everyone else gets 1, which skips the data pack modal below
          // and ends InitGame's wait loop.
          if (CustomerCountryCode == "DE" || Application.identifier.Contains("com.jallevik.sm2018"))
          {
            PlayerPrefs.SetInt("hasdatapackchanged", int.Parse(customerData["DataPackChanged"]));
          }
          else
          {
            PlayerPrefs.SetInt("hasdatapackchanged", 1);
          }

          // The currency is derived from the country code only if the player has never chosen one.
          if (!PlayerPrefs.HasKey("prefcurrency"))
          {
            Helpers.SetCurrency(CustomerCountryCode);
          }


          if (customerData["Credits"] != null)
            SaveSMCreditValue(customerData["Credits"].AsInt);

          // If they name changed while logged in, dont just overwrite it from the data.
          // Otherwise the username can FROM the first page is wrong.
          // This only really matters if NOT logged into backed
          // In the case of logged into backend, it will use the server name up to this point, they can then decide to change it further
          // in which case this code will trigger again ChangeUsername()

          if (PlayerPrefs.HasKey("playerusernamekey1234") && PlayerPrefs.GetString("playerusernamekey1234").ToLower() != "null")
          {
            // A local username wins. If it exists, is not "null" and differs from the server's
            // ManagerName (quotes stripped), it is pushed to the server via ChangeUsername.
            // Otherwise the server name is adopted unless it is "null".
            if (customerData["ManagerName"].ToString().Replace("\"", string.Empty) != PlayerPrefs.GetString("playerusernamekey1234"))
            {
              UsernameChange.ChangeUsername(PlayerPrefs.GetString("playerusernamekey1234"), false);
            }
          }
          else
          {
            if (customerData["ManagerName"] != "null")
              PlayerPrefs.SetString("playerusernamekey1234", customerData["ManagerName"]);
          }

          // ForceUpdateClubImages "1" (quotes stripped) sets the flag; any other number clears it.
          if (customerData["ForceUpdateClubImages"] != null)
            forceClubImageUpdate = int.Parse(customerData["ForceUpdateClubImages"].ToString().Replace("\"", string.Empty)) == 1;

          // Flushes all the prefs written above to disk in one save.
          PlayerPrefs.Save();

          // Unity Analytics
          UnityEngine.Analytics.Analytics.SetUserId(customerData["CustomerID"]);

          // AppsFlyer
          AppsFlyerPluginWrapper.SetCustomerUserID(customerData["CustomerID"]);

          // The all-zero timestamp string means the feed was never viewed and maps to
          // DateTime.MinValue. The unread blob is refreshed either way.
          if (customerData["NewsFeedLastViewed"].ToString().Replace("\"", string.Empty) != "0000-00-00 00:00:00")
          {
            newsFeedLastViewed = DateTime.Parse(customerData["NewsFeedLastViewed"]);

            UI.GetInstance().UpdateNewsFeedBlob();

          }
          else
          {
            newsFeedLastViewed = DateTime.MinValue;
            UI.GetInstance().UpdateNewsFeedBlob();
          }

          freePackData.connectFreePackAvailable = customerData["HasClaimedFbPack"].AsInt;

          // The bottom bar is redrawn only when the manager screen is showing.
          if (UI.GetInstance().g_currentscreen == (int)Screen.ManagerScreen)
            UI.GetInstance().updateBottomBar();
        }

        if (settings != null)
        {
          // A RequiredVersion in a non-debug build opens the update modal and records the server's
          // version. In every other case latestVersion is the running app version.
          if (settings["RequiredVersion"] != null && !Debug.isDebugBuild)
          {
            ModalController.Instance().showUpdateModal();
            latestVersion = settings["RequiredVersion"];
          }
          else if (Application.platform == RuntimePlatform.IPhonePlayer)
          {
            latestVersion = Application.version;
          }
          else
          {
            latestVersion = Application.version;
          }

          if (settings["ShowInterstitial"] != null)
          {
            enableInHouseInterstitial = int.Parse(settings["ShowInterstitial"]) == 1;
          }

          // When the key is absent, ShowSM20Promo keeps whatever value it already had.
          if (settings["SM20Promo"] != null)
          {
            ShowSM20Promo = (SM20PromoStaus)int.Parse(settings["SM20Promo"]);
          }

          // Promo link and text are read for any status except SFOG. The modal then opens off the
          // start screen unless the user is new and the status is ExistingUsersOnly. isNewUser
          // here still holds its value from before this callback, because it is set further down.
          if (ShowSM20Promo != Game.SM20PromoStaus.SFOG)
          {
            if (settings["SM20Link"] != null)
            {
              SM20AppLink = settings["SM20Link"];
            }

            if (settings["SM20Text"] != null)
            {
              SM20Text = settings["SM20Text"];
            }

            if (settings["SM20GameName"] != null)
            {
              SM20GameName = settings["SM20GameName"];
            }

            if (!isNewUser || ShowSM20Promo != Game.SM20PromoStaus.ExistingUsersOnly)
            {
              if (UI.GetInstance().g_currentscreen != (int)Screen.StartScreen)
              {
                ModalController.Instance().ShowSM20PromoModal();
              }
            }
          }

          if (settings["UseUpgrades"] != null)
          {
            UseUpgrades = int.Parse(settings["UseUpgrades"]) == 1;
          }
        }

        // A section serialised as the quoted string "null" is treated as absent, just like a
        // missing node.
        if (AdGlobalSettings != null && AdGlobalSettings.ToString() != "\"null\"")
        {
          matchAdvertLength = AdGlobalSettings["AdLength" + AdTypefix].AsInt;
          matchAdvertType = AdGlobalSettings["AdType" + AdTypefix].AsInt;
          matchAdsToRequest = AdGlobalSettings["NumAdsToRequest" + AdTypefix].AsInt;
          percentageOfMatchesToShowOurAds = AdGlobalSettings["OwnAdPercentage" + AdTypefix].AsInt;

          if (AdURLs != null && AdURLs.ToString() != "\"null\"")
          {
            // The URL array is resized to match the server list, with quotes stripped from each
            // entry.
            selfHostedAdvertURLs = new string[AdURLs.Count];

            for (int i = 0; i < AdURLs.Count; i++)
            {
              selfHostedAdvertURLs[i] = AdURLs[i].ToString().Replace("\"", string.Empty);
            }
          }
        }

        // China builds read the shop currency and prices. Each price arrives as a quoted string,
        // is trimmed of quotes and parsed with float.Parse.
        if (IsChinaBuild)
        {
          LogConsole("Getting shop price data");
          shopPricesData = new ShopPricesData();
          shopPricesData.prices = new List<float>();
          shopPricesData.currencyCode = json["ShopPricesData"]["currencyCode"];

          JSONArray prices = json["ShopPricesData"]["prices"].AsArray;
          foreach (var p in prices)
          {
            string pr = p.ToString();
            pr = pr.Trim('"');
            float pri = float.Parse(pr);
            shopPricesData.prices.Add(pri);
          }
          LogConsole("shopPricesData count = " + shopPricesData.prices.Count);
        }

        // Each known bundle name updates its matching latest-version constant; unknown names are
        // ignored.
        if (BundleVersions != null && BundleVersions.ToString() != "\"null\"")
        {
          JSONArray bundleArray = BundleVersions.AsArray;
          foreach (JSONNode n in bundleArray)
          {
            string bundleNameForDictionary = (string)n["Bundle"];
            string bundleVersion = (string)n["Version"];

            switch (bundleNameForDictionary)
            {
              case "prefabs_18":
                Constants.ASSET_BUNDLE_LATEST_VERSION_PREFABS_SM18 = bundleVersion;
                break;

              case "prefabs_19":
                Constants.ASSET_BUNDLE_LATEST_VERSION_PREFABS_SM19 = bundleVersion;
                break;

              case "sp_generated_scene_18":
                Constants.ASSET_BUNDLE_LATEST_VERSION_GENERATED_SCENE_SM18 = bundleVersion;
                break;

              case "sp_generated_scene_19":
                Constants.ASSET_BUNDLE_LATEST_VERSION_GENERATED_SCENE_SM19 = bundleVersion;
                break;

              case "match_18":
                Constants.ASSET_BUNDLE_LATEST_VERSION_MATCH_SCENE_SM18 = bundleVersion;
                break;

              case "match_19":
                Constants.ASSET_BUNDLE_LATEST_VERSION_MATCH_SCENE_SM19 = bundleVersion;
                break;
            }
          }
        }

        if (FbInviteData != null && FbInviteData.ToString() != "\"null\"")
        {
          // numOfAcceptedInvites is the number of child nodes in the invite object. The Facebook
          // ID is appended to the list, not replacing earlier entries.
          acceptInviteData.numOfAcceptedInvites = FbInviteData.Count;
          acceptInviteData.acceptedInvite = FbInviteData["Accepted"].AsInt;
          acceptInviteData.requestID = (string)FbInviteData["RequestID"];
          acceptInviteData.facebookID.Add((string)FbInviteData["FacebookID"]);
        }

        if (AccountAnalytics != null && AccountAnalytics.ToString() != "\"null\"")
        {
          // Lifetime account statistics from the server replace the local counters.
          NumGamePlayed = int.Parse(AccountAnalytics["NumGamesPlayed"]);
          NumSeasonsPlayed = int.Parse(AccountAnalytics["NumSeasonsPlayed"]);
          NumTimesPromoted = int.Parse(AccountAnalytics["NumTimesPromoted"]);
          NumTimesRelegated = int.Parse(AccountAnalytics["NumTimesRelegated"]);
          NumLeaguesWon = int.Parse(AccountAnalytics["NumLeaguesWon"]);
          NumCupsWon = int.Parse(AccountAnalytics["NumCupsWon"]);
        }

        // The auto-download check is cleared, and the save-fix marker is written, only after a
        // reply that parsed successfully.
        checkForAutoDownload = false;

        PlayerPrefs.SetString("prefsrussiasavefix", "1");
      }
      else
      {
        // A reply that does not parse puts the game in offline mode. No prefs are written, so
        // InitGame keeps waiting unless an earlier run saved "hasdatapackchanged".
        ShowOffineText = true;
        freePackState = PackState.Offline;
      }

      // The data pack modal opens while the flag is missing or 0. The particular application
      // identifier passes true as the first argument; all others pass false.
      if (!PlayerPrefs.HasKey("hasdatapackchanged") || PlayerPrefs.GetInt("hasdatapackchanged") == 0)
      {
        //If our database defaulted the packid to 1 for a republic sm 18 user and we are preparing to download sm raw data we want to show the 
        // names update modal with sm raw.
        if (Application.identifier.Contains("com.jallevik.sm2018"))
        {
          ModalController.Instance().ShowDataPackModal(true, false);
        }
        else
        {
          ModalController.Instance().ShowDataPackModal(false, false);
        }
      }

      // On the start screen, a missing, "null" or default translated username marks the player as
      // new and opens the name modal after 0.1 s.
      if (UI.GetInstance().g_currentscreen == (int)Screen.StartScreen)
      {
        if (!PlayerPrefs.HasKey("playerusernamekey1234") || PlayerPrefs.GetString("playerusernamekey1234").ToLower() == "null" || PlayerPrefs.GetString("playerusernamekey1234").ToLower() == Translation.GetText("Squad-Manager"))
        {
          isNewUser = true;
          StartCoroutine(WaitAndShowChangeNameModal(0.1f, true));
        }
      }
    }


    // Onesdk Interface
    public void doOnesdkExit()
    {
    }

    private void doOnesdkLogin()
    {
    }

    public void doOnesdkLogout()
    {
    }

    public void setOnesdknRoleData(int customerID, string userName, int balance, string clanName)
    {
      // Only logs the call; the role data passed in is not used here.
      LogConsole("###GameManager.setOnesdknRoleData()");
    }

    public void onesdkCharge(string code)
    {
    }

    void onesdkPaymentCallback(string result)
    {
    }

    void ExitResult(string result)
    {
    }
  }
}
