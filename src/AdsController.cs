/*
 * Drives IronSource rewarded videos and interstitials, mutes music while an ad plays, and reports
 * each ad step to three analytics sinks: the AppsFlyer wrapper, Unity Analytics and
 * FacebookManager. Start has to run before ads can work, since it hooks the SDK callbacks, applies
 * stored consent and initialises the SDK. For rewarded videos, ShowRewardVideo records which
 * reward was asked for and the rewarded callback only raises shouldGiveReward. Update later
 * restores the volume and grants the matching reward, so granting happens in the frame loop rather
 * than inside the callback. Interstitial events are tagged with a session token that
 * LoadInterstitial stores in PlayerPrefs and each interstitial callback reads back.
 */
using UnityEngine;
using UnityEngine.UI;

using System;
using System.Collections.Generic;
using UnityEngine.Analytics;

namespace cyberio {
  public class AdsController : MonoBehaviour {
    /// <summary>
    /// Cached scene instance, assigned only by the Instance getter.
    /// </summary>
    private static AdsController instance;
	
    /// <summary>
    /// Looks up the GameObject named "AdsController" on first use and caches its component. On
    /// desktop the lookup is skipped, and because nothing else here sets the field, the getter
    /// returns null. If no such GameObject exists, GameObject.Find returns null and GetComponent
    /// throws.
    /// </summary>
    public static AdsController Instance {
      get {
        if (instance == null && Game.isDesktop == false) {
          instance = GameObject.Find("AdsController").GetComponent<AdsController>();
          return instance;
        }
        return instance;
      }
    }
    
    /// <summary>
    /// State of the reward count-up started by GiveMatchReward and advanced in Update. The label in
    /// textlocation moves from amount to target over duration seconds, with timer holding the
    /// elapsed time.
    /// </summary>
    private int scoreCountUp;
    private int amount;
    private int target;
    private float timer;
    private float duration;
    private Text textlocation;
    private bool canCountUp;

    /// <summary>
    /// Reward chosen by the last ShowRewardVideo call; Update reads it when granting.
    /// </summary>
    private RewardVideoType rewardVideoType;
    /// <summary>
    /// Raised by the rewarded callback and cleared by Update after granting, so each rewarded
    /// callback grants one reward.
    /// </summary>
    private bool shouldGiveReward;
 
    /// <summary>
    /// Last value reported by the availability callback; it stays false until the SDK first
    /// reports.
    /// </summary>
    private bool rewardVideoAvailable;

    /////////////////////////////////////////////////////////////////////////////////////////

    public void ShowRewardVideo(RewardVideoType rewardType){
      // When no video is ready, only a log line is written: rewardVideoType keeps its earlier
      // value and the music is left alone.
      if (IronSource.Agent.isRewardedVideoAvailable()) {
        Debug.Log("Advert loaded - attempting to show");
        // Music is muted for the video and restored when the video closes or fails to show.
        AudioController.Instance.changeVolume(false);
        IronSource.Agent.showRewardedVideo();
        // This is set after the show call. The order still works because the type is read in
        // Update, not in the SDK callback.
        rewardVideoType = rewardType;
        string analyticsEventName = string.Empty;
        // Picks the analytics event name; any RewardVideoType not listed here leaves it empty.
        switch (rewardType) {
          case RewardVideoType.DoubleMatchReward:
            analyticsEventName = "rewardadvert";
            break;
          case RewardVideoType.FirstFreePackReward:
            analyticsEventName = "rewardfirstfreepack";
            break;
          case RewardVideoType.ExtraFreePackReward:
            // VIP users (VIP == 1) get a separate event name for the second free pack.
            analyticsEventName = Game.instance.VIP == 1 ? "rewardvipsecondfreepack" : "rewardsecondfreepack";
            break;
          case RewardVideoType.PreMatchPlayerBoost:
            analyticsEventName = "rewardprematchboost";
            break;
        }
        // The same event with the club data ID goes to all three sinks; the AppsFlyer wrapper
        // takes string values, while the other two take objects.
        AppsFlyerPluginWrapper.TrackRichEvent(analyticsEventName, new Dictionary<string, string>()
          {
            { "ClubDataID", Club.GetClubDataID(Game.GetCurrentUserClubID()).ToString()}
          });
        Analytics.CustomEvent(analyticsEventName, new Dictionary<string, object>()
          {
            { "ClubDataID", Club.GetClubDataID(Game.GetCurrentUserClubID()).ToString()}
          });
        FacebookManager.CustomEvent(analyticsEventName, new Dictionary<string, object>()
          {
            { "ClubDataID", Club.GetClubDataID(Game.GetCurrentUserClubID()).ToString()}
          });
      } else {
        Debug.Log("Advert not ready");
      }
    }

    /// <summary>
    /// The SDK takes the user ID as a string, so the numeric customer ID is converted.
    /// </summary>
    public void RegisterUser(int customerID) {
      IronSource.Agent.setUserId(Convert.ToString(customerID));

    }

    public void AcceptConsent() {
      IronSource.Agent.setConsent(true);
    }

    public void RejectConsent() {
      IronSource.Agent.setConsent(false);
    }

    /// <summary>
    /// Grants the doubled match reward after a rewarded video. It adds the win-match manager
    /// points, refreshes both bars and plays the flying animation, then reworks the open XP reward
    /// modal, sends analytics and saves.
    /// </summary>
    public void GiveMatchReward() {
      ManagerPointAward currentMatchReward = Constants.CONST_MANAGER_REWARD_WIN_MATCH;

      Game.instance.AddManagerPoints(currentMatchReward, false);
      UI.GetInstance ().UpdateTopBar();
      UI.GetInstance().updateBottomBar();
      UI.GetInstance().DrawManagerFlying(gameObject);

      // The count-up runs from 25 to 50 over 2.5 s. For example, at timer 1.25 Update shows
      // (int)Mathf.Lerp(25, 50, 0.5) = 37.
      amount = 25;
      target = amount * 2;
      scoreCountUp = 0;
      timer = 0;
      duration = 2.5f;

      canCountUp = true;

      // These full hierarchy paths require the XP reward modal clone to be open under
      // OverlayCanvas. If any object is missing, Find returns null and the chained call throws
      // before the analytics and the save below run.
      textlocation = GameObject.Find ("OverlayCanvas/ModalPanel(Clone)/XpRewardModal(Clone)/BottomPanel/RewardsPanel/ManagerPointsAmount").GetComponent<Text> ();

      // Hides the watch-video button, resets the Close button to full scale and relabels it with
      // the "continue" text.
      GameObject.Find("OverlayCanvas/ModalPanel(Clone)/XpRewardModal(Clone)/BottomPanel/Panel/WatchVideo").SetActive(false);

      RectTransform closetransform = GameObject.Find ("OverlayCanvas/ModalPanel(Clone)/XpRewardModal(Clone)/BottomPanel/Panel/Close").gameObject.GetComponent<RectTransform> ();
      closetransform.localScale = new Vector3 (1f, 1f, 1f);
      GameObject.Find ("OverlayCanvas/ModalPanel(Clone)/XpRewardModal(Clone)/BottomPanel/Panel/Close/Text").GetComponent<Text> ().text = Translation.GetText ("continue");
            
      AppsFlyerPluginWrapper.TrackRichEvent("rewardadvert-credits", new Dictionary<string, string>()
        {
          { "ClubDataID", Club.GetClubDataID(Game.GetCurrentUserClubID()).ToString()}
        });
      Analytics.CustomEvent("rewardadvert-credits", new Dictionary<string, object>
        {
          { "ClubDataID", Club.GetClubDataID(Game.GetCurrentUserClubID()).ToString()}
        });
      FacebookManager.CustomEvent("rewardadvert-credits", new Dictionary<string, object>()
        {
          { "ClubDataID", Club.GetClubDataID(Game.GetCurrentUserClubID()).ToString()}
        });

      // Saves to the current slot once the points have been added.
      Save.SaveData(Save.currentSlot, true);
    }

    /// <summary>
    /// Awards the boost first, then tells the boost modal that the video completed, if the modal is
    /// open. A missing modal makes Find return null, which tests false.
    /// </summary>
    public void GivePreMatchPlayerBoostReward() {
      Game.instance.matchdayBoost.AwardPreMatchBoost();
      GameObject boostModal = GameObject.Find("PlayerBoostModal(Clone)");
      if (boostModal) {
        boostModal.GetComponent<MatchdayBoostModal>().HandleRewardVideoCompleted();
      }
    }

    /// <summary>
    /// Update passes 1 for the first free pack and 3 for the extra one.
    /// </summary>
    public void GiveFreePackReward(int packID) {
      ModalController.Instance().ShowFreeBonusModal(packID);
    }

    /// <summary>
    /// Starts a new interstitial session. A fresh GUID is stored in PlayerPrefs before the load, so
    /// the ready, load-failed, open, click and close callbacks can tag their events with it; a
    /// later call overwrites it.
    /// </summary>
    public void LoadInterstitial() {
      Debug.Log("*** AdsController::LoadInterstitial() ***");
      string newAdSession = System.Guid.NewGuid().ToString();
      PlayerPrefs.SetString("prefanalyticsacquireinterstitialadvert", newAdSession);
      Debug.Log("advert session: " + newAdSession);
      AppsFlyerPluginWrapper.TrackRichEvent("interstitialadvert-load", new Dictionary<string, string>()
        {
          { "advertsession", newAdSession }
        });
      Analytics.CustomEvent("interstitialadvert-load", new Dictionary<string, object>
        {
          { "advertsession", newAdSession }
        });
      FacebookManager.CustomEvent("interstitialadvert-load", new Dictionary<string, object> {
        { "advertsession", newAdSession },
      });

      // The load is requested only after the session is stored and the load event is sent.
      IronSource.Agent.loadInterstitial();
    }

    public void ShowInterstitial() {
      Debug.Log("*** AdsController::ShowInterstitial() ***");
      // Music is muted only when an ad is actually shown; InterstitialAdClosedEvent restores it.
      if (IronSource.Agent.isInterstitialReady()) {
        AudioController.Instance.changeVolume(false);
        IronSource.Agent.showInterstitial();
      } else {
        Debug.Log("Interstitial is not ready yet");
      }
    }

    void Awake () {
	
    }

    // Update is called once per frame
    void Update () {

      // The timer advances before the lerp, so the final frame can pass t above 1, which
      // Mathf.Lerp clamps to the target. With a deltaTime of 0.5 the label shows 30, 35, 40, 45
      // and 50, then 50 again at timer 3.0, and the next frame stops the count-up.
      if (canCountUp) {
        if (timer <= duration) {

          timer += Time.deltaTime;

          scoreCountUp = (int)Mathf.Lerp(amount, target, timer / duration);

          textlocation.text = scoreCountUp.ToString();

        } else {
          canCountUp = false;
        }
      }

      // Volume is reset to the Music preference (1 means on) before dispatching on the stored
      // reward type.
      if (shouldGiveReward) {
        AudioController.Instance.changeVolume(PlayerPrefs.GetInt("Music") == 1);
        if (rewardVideoType == RewardVideoType.DoubleMatchReward) {
          GiveMatchReward();
        } else if (rewardVideoType == RewardVideoType.ExtraFreePackReward) {
          GiveFreePackReward(3);
        } else if (rewardVideoType == RewardVideoType.FirstFreePackReward) {
          GiveFreePackReward(1);
        } else if (rewardVideoType == RewardVideoType.PreMatchPlayerBoost) {
          GivePreMatchPlayerBoostReward();
        }
        // Cleared only after the reward method returns, so one rewarded callback yields one grant.
        shouldGiveReward = false;
      }
    }

    void Start() {

      // Each SDK callback is subscribed here, once, when this component starts.
      IronSourceEvents.onRewardedVideoAdOpenedEvent += RewardedVideoAdOpenedEvent;      
      IronSourceEvents.onRewardedVideoAdClosedEvent += RewardedVideoAdClosedEvent;

      IronSourceEvents.onRewardedVideoAvailabilityChangedEvent += RewardedVideoAvailabilityChangedEvent;
      IronSourceEvents.onRewardedVideoAdStartedEvent += RewardedVideoAdStartedEvent;
      IronSourceEvents.onRewardedVideoAdEndedEvent += RewardedVideoAdEndedEvent;
      IronSourceEvents.onRewardedVideoAdRewardedEvent += RewardedVideoAdRewardedEvent;
      IronSourceEvents.onRewardedVideoAdShowFailedEvent += RewardedVideoAdShowFailedEvent;

      IronSourceEvents.onInterstitialAdReadyEvent += InterstitialAdReadyEvent;
      IronSourceEvents.onInterstitialAdLoadFailedEvent += InterstitialAdLoadFailedEvent;
      IronSourceEvents.onInterstitialAdShowSucceededEvent += InterstitialAdShowSucceededEvent;
      IronSourceEvents.onInterstitialAdShowFailedEvent += InterstitialAdShowFailedEvent;
      IronSourceEvents.onInterstitialAdClickedEvent += InterstitialAdClickedEvent;
      IronSourceEvents.onInterstitialAdOpenedEvent += InterstitialAdOpenedEvent;
      IronSourceEvents.onInterstitialAdClosedEvent += InterstitialAdClosedEvent;

      // Consent is accepted only when the stored string is "1"; otherwise no consent call is made
      // at all. Consent is applied before init.
      if (PlayerPrefs.HasKey("hasacceptedtargetedadsnew") && PlayerPrefs.GetString("hasacceptedtargetedadsnew") == "1") {
        AcceptConsent();
      }

      Debug.Log("Init iron src networks");
      // Init runs last, after the handlers are subscribed and consent is applied.
      IronSource.Agent.init("YOUR_IRONSOURCE_APP_KEY");
    }

    /// <summary>
    /// Returns the cached callback value rather than asking the SDK, unlike ShowRewardVideo, which
    /// queries the SDK directly.
    /// </summary>
    public bool IsRewardVideoAvailable(){
      return rewardVideoAvailable;
    }

    /////////////////////////////////////// RewardVideo events ///////////////////////////////////////
    //Invoked when the RewardedVideo ad view has opened.
    void RewardedVideoAdOpenedEvent() {
      AppsFlyerPluginWrapper.TrackRichEvent("rewardvideo-adopened", new Dictionary<string, string>(){});
      Analytics.CustomEvent("rewardvideo-adopened", new Dictionary<string, object>{});
      FacebookManager.CustomEvent("rewardvideo-adopened", new Dictionary<string, object>{});
    }

    //Invoked when the RewardedVideo ad view is about to be closed.
    //Your activity will now regain its focus.
    void RewardedVideoAdClosedEvent() {
      // Restores the music muted by ShowRewardVideo, following the Music preference.
      AudioController.Instance.changeVolume(PlayerPrefs.GetInt("Music") == 1);
      AppsFlyerPluginWrapper.TrackRichEvent("rewardvideo-adclosed", new Dictionary<string, string>(){});
      Analytics.CustomEvent("rewardvideo-adclosed", new Dictionary<string, object>{});
      FacebookManager.CustomEvent("rewardvideo-adclosed", new Dictionary<string, object>{});
    }

    //Invoked when there is a change in the ad availability status.
    //@param - available - value will change to true when rewarded videos are
    //*available.
    //You can then show the video by calling showRewardedVideo().
    //Value will change to false when no videos are available.
    void RewardedVideoAvailabilityChangedEvent(bool available) {
      Debug.Log ("Video availability: " + available);
      // Cached for IsRewardVideoAvailable.
      this.rewardVideoAvailable = available;

      if (available) {
        AppsFlyerPluginWrapper.TrackRichEvent("rewardvideo-adavailable", new Dictionary<string, string>(){});
        Analytics.CustomEvent("rewardvideo-adavailable", new Dictionary<string, object>{});
        FacebookManager.CustomEvent("rewardvideo-adavailable", new Dictionary<string, object>{});
      } else {
        AppsFlyerPluginWrapper.TrackRichEvent("rewardvideo-adunavailable", new Dictionary<string, string>(){});
        Analytics.CustomEvent("rewardvideo-adunavailable", new Dictionary<string, object>{});
        FacebookManager.CustomEvent("rewardvideo-adunavailable", new Dictionary<string, object>{});
      }
    }

    //Invoked when the video ad starts playing.
    void RewardedVideoAdStartedEvent() {
      AppsFlyerPluginWrapper.TrackRichEvent("rewardvideo-adstarted", new Dictionary<string, string>(){});
      Analytics.CustomEvent("rewardvideo-adstarted", new Dictionary<string, object>{});
      FacebookManager.CustomEvent("rewardvideo-adstarted", new Dictionary<string, object>{});
    }

    //Invoked when the video ad finishes plating.
    void RewardedVideoAdEndedEvent() {
      AppsFlyerPluginWrapper.TrackRichEvent("rewardvideo-adfinished", new Dictionary<string, string>(){});
      Analytics.CustomEvent("rewardvideo-adfinished", new Dictionary<string, object>{});
      FacebookManager.CustomEvent("rewardvideo-adfinished", new Dictionary<string, object>{});
    }

    //Invoked when the user completed the video and should be rewarded.
    //If using server-to-server callbacks you may ignore this events and wait
    //*for the callback from the  ironSource server.
    //@param - placement - the Placement the user completed a video from.
    void RewardedVideoAdRewardedEvent(IronSourcePlacement placement) {
      // Only raises the flag; Update grants the reward on a later frame using rewardVideoType.
      shouldGiveReward = true;

      AppsFlyerPluginWrapper.TrackRichEvent("rewardvideo-adshown", new Dictionary<string, string>(){});
      Analytics.CustomEvent("rewardvideo-adshown", new Dictionary<string, object>{});
      FacebookManager.CustomEvent("rewardvideo-adshown", new Dictionary<string, object>{});
    }

    //Invoked when RewardedVideo failed to show
    //@param description - string - reason why show failed
    void RewardedVideoAdShowFailedEvent(IronSourceError error) {
      Debug.Log ("Video error: " + error.getErrorCode () + " Description: " + error.getDescription ());
      // Restores the music muted by ShowRewardVideo, since the video never played.
      AudioController.Instance.changeVolume(PlayerPrefs.GetInt("Music") == 1);

      // The AppsFlyer wrapper needs strings, so the error code is converted; the other two sinks
      // take it as it is.
      AppsFlyerPluginWrapper.TrackRichEvent("rewardvideo-failedtoshow", new Dictionary<string, string>()
        {
          { "errorcode", Convert.ToString(error.getErrorCode()) },
          { "errordescription", error.getDescription() }
        });
      Analytics.CustomEvent("rewardvideo-failedtoshow", new Dictionary<string, object>()
        {
          { "errorcode", error.getErrorCode() },
          { "errordescription", error.getDescription() }
        });
      FacebookManager.CustomEvent("rewardvideo-failedtoshow", new Dictionary<string, object>()
        {
          { "errorcode", error.getErrorCode() },
          { "errordescription", error.getDescription() }
        });
    }

    ///////////////////////////////////// InterstitialAd Events //////////////////////////////////

    //Invoked when the interstitial ad fails to load.
    //@param description - string - contains information about the failure.
    void InterstitialAdLoadFailedEvent(IronSourceError error) {
      // Resets music to the Music preference.
      AudioController.Instance.changeVolume(PlayerPrefs.GetInt("Music") == 1);

      // Session token from the last LoadInterstitial, or empty if none was stored; every
      // interstitial handler reads it the same way.
      string analyticsAdSessionToken = PlayerPrefs.GetString
          ("prefanalyticsacquireinterstitialadvert", string.Empty);

      AppsFlyerPluginWrapper.TrackRichEvent("interstitialadvert-loadfailed", new Dictionary<string, string>()
        {
          { "advertsession", analyticsAdSessionToken },
          { "errorcode", Convert.ToString(error.getErrorCode()) },
          { "errordescription", error.getDescription() }
        });
      Analytics.CustomEvent("interstitialadvert-loadfailed", new Dictionary<string, object>
        {
          { "advertsession", analyticsAdSessionToken },
          { "errorcode", error.getErrorCode() },
          { "errordescription", error.getDescription() }
        });
      FacebookManager.CustomEvent("interstitialadvert-loadfailed", new Dictionary<string, object> {
        { "advertsession", analyticsAdSessionToken },
        { "errorcode", error.getErrorCode() },
        { "errordescription", error.getDescription() }
      });
    }
    //Invoked right before the Interstitial screen is about to open.
    void InterstitialAdShowSucceededEvent() {
      string analyticsAdSessionToken = PlayerPrefs.GetString
          ("prefanalyticsacquireinterstitialadvert", string.Empty);
      AppsFlyerPluginWrapper.TrackRichEvent("interstitialadvert-beforeopen", new Dictionary<string, string>()
        {
          { "advertsession", analyticsAdSessionToken }
        });
      Analytics.CustomEvent("interstitialadvert-beforeopen", new Dictionary<string, object>
        {
          { "advertsession", analyticsAdSessionToken }
        });
      FacebookManager.CustomEvent("interstitialadvert-beforeopen", new Dictionary<string, object>
        {
          { "advertsession", analyticsAdSessionToken }
        });
    }

    //Invoked when the ad fails to show.
    //@param description - string - contains information about the failure.
    void InterstitialAdShowFailedEvent(IronSourceError error) {
      string analyticsAdSessionToken = PlayerPrefs.GetString
          ("prefanalyticsacquireinterstitialadvert", string.Empty);
      AppsFlyerPluginWrapper.TrackRichEvent("interstitialadvert-failedtoshow", new Dictionary<string, string>()
        {
          { "advertsession", analyticsAdSessionToken },
          { "errorcode", Convert.ToString(error.getErrorCode()) },
          { "errordescription", error.getDescription() }
        });
      Analytics.CustomEvent("interstitialadvert-failedtoshow", new Dictionary<string, object>
        {
          { "advertsession", analyticsAdSessionToken },
          { "errorcode", error.getErrorCode() },
          { "errordescription", error.getDescription() }
        });
      FacebookManager.CustomEvent("interstitialadvert-failedtoshow", new Dictionary<string, object>
        {
          { "advertsession", analyticsAdSessionToken },
          { "errorcode", error.getErrorCode() },
          { "errordescription", error.getDescription() }
        });
    }

    //Invoked when end user clicked on the interstitial ad
    void InterstitialAdClickedEvent() {
      string analyticsAdSessionToken = PlayerPrefs.GetString
          ("prefanalyticsacquireinterstitialadvert", string.Empty);
      AppsFlyerPluginWrapper.TrackRichEvent("interstitialadvert-userclickedonad", new Dictionary<string, string>()
        {
          { "advertsession", analyticsAdSessionToken }
        });
      Analytics.CustomEvent("interstitialadvert-userclickedonad", new Dictionary<string, object>
        {
          { "advertsession", analyticsAdSessionToken }
        });
      FacebookManager.CustomEvent("interstitialadvert-userclickedonad", new Dictionary<string, object>
        {
          { "advertsession", analyticsAdSessionToken }
        });
    }

    //Invoked when the Interstitial ad closed and the user goes back to the application screen.
    void InterstitialAdClosedEvent() {
      // Restores the music muted by ShowInterstitial or by the open handler.
      AudioController.Instance.changeVolume(PlayerPrefs.GetInt("Music") == 1);

      string analyticsAdSessionToken = PlayerPrefs.GetString
          ("prefanalyticsacquireinterstitialadvert", string.Empty);
      AppsFlyerPluginWrapper.TrackRichEvent("interstitialadvert-userclosedad", new Dictionary<string, string>()
        {
          { "advertsession", analyticsAdSessionToken }
        });
      Analytics.CustomEvent("interstitialadvert-userclosedad", new Dictionary<string, object>
        {
          { "advertsession", analyticsAdSessionToken }
        });
      FacebookManager.CustomEvent("interstitialadvert-userclosedad", new Dictionary<string, object>
        {
          { "advertsession", analyticsAdSessionToken }
        });
    }

    //Invoked when the interstitial ad was loaded succesfully.
    void InterstitialAdReadyEvent() {
      string analyticsAdSessionToken = PlayerPrefs.GetString
          ("prefanalyticsacquireinterstitialadvert", string.Empty);
      AppsFlyerPluginWrapper.TrackRichEvent("interstitialadvert-advertready", new Dictionary<string, string>()
        {
          { "advertsession", analyticsAdSessionToken }
        });
      Analytics.CustomEvent("interstitialadvert-advertready", new Dictionary<string, object>
        {
          { "advertsession", analyticsAdSessionToken }
        });
      FacebookManager.CustomEvent("interstitialadvert-advertready", new Dictionary<string, object>
        {
          { "advertsession", analyticsAdSessionToken }
        });
    }

    //Invoked when the Interstitial Ad Unit has opened. 
    void InterstitialAdOpenedEvent() {
      // Also sends ad_watched through TrackEvent, which places the null value under the wrapper's
      // "null" key.
      AppsFlyerPluginWrapper.TrackEvent("ad_watched", null);
      // Mutes music while the interstitial is open; the close handler restores it.
      AudioController.Instance.changeVolume(false);

      string analyticsAdSessionToken = PlayerPrefs.GetString
          ("prefanalyticsacquireinterstitialadvert", string.Empty);
      AppsFlyerPluginWrapper.TrackRichEvent("interstitialadvert-adshown", new Dictionary<string, string>()
        {
          { "advertsession", analyticsAdSessionToken }
        });
      Analytics.CustomEvent("interstitialadvert-adshown", new Dictionary<string, object>
        {
          { "advertsession", analyticsAdSessionToken }
        });
      FacebookManager.CustomEvent("interstitialadvert-adshown", new Dictionary<string, object>
        {
          { "advertsession", analyticsAdSessionToken }
        });
    }
  }
}
