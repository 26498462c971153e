// Stand-in for the ironSource ads SDK (IronSource.Agent, IronSourceEvents, IronSourceError,
// IronSourcePlacement). An ad that is asked for shows at once and its callbacks fire as the SDK fires
// them: after init a rewarded video is available; showing it fires opened, started, rewarded, ended,
// closed; an interstitial is ready once loaded and fires opened, show succeeded, closed when shown.
using System;
using UnityEngine;

public class IronSource
{
	static readonly IronSource agent = new IronSource();
	public static IronSource Agent { get { return agent; } }

	bool initialised, interstitialLoaded;

	public void init(string appKey)
	{
		initialised = true;
		IronSourceEvents.RewardedVideoAvailabilityChanged(true);
	}
	public void setConsent(bool consent) { }
	public void setUserId(string userId) { }
	public void onApplicationPause(bool isPaused) { }

	public bool isRewardedVideoAvailable() { return initialised; }
	public void showRewardedVideo()
	{
		if (!initialised)
		{
			IronSourceEvents.RewardedVideoShowFailed(new IronSourceError(509, "Show Fail - No ads to show"));
			return;
		}
		IronSourceEvents.RewardedVideoWatched(new IronSourcePlacement("DefaultRewardedVideo", "Virtual Item", 1));
	}

	public void loadInterstitial()
	{
		if (!initialised)
		{
			IronSourceEvents.InterstitialLoadFailed(new IronSourceError(508, "Load Fail - Not initialised"));
			return;
		}
		interstitialLoaded = true;
		IronSourceEvents.InterstitialReady();
	}
	public bool isInterstitialReady() { return interstitialLoaded; }
	// A shown interstitial is used up: the next one has to be loaded again.
	public void showInterstitial()
	{
		if (!interstitialLoaded)
		{
			IronSourceEvents.InterstitialShowFailed(new IronSourceError(509, "Show Fail - No ads to show"));
			return;
		}
		interstitialLoaded = false;
		IronSourceEvents.InterstitialShown();
	}
}

public static class IronSourceEvents
{
	public static event Action onRewardedVideoAdOpenedEvent;
	public static event Action onRewardedVideoAdClosedEvent;
	public static event Action<bool> onRewardedVideoAvailabilityChangedEvent;
	public static event Action onRewardedVideoAdStartedEvent;
	public static event Action onRewardedVideoAdEndedEvent;
	public static event Action<IronSourcePlacement> onRewardedVideoAdRewardedEvent;
	public static event Action<IronSourceError> onRewardedVideoAdShowFailedEvent;

	public static event Action onInterstitialAdReadyEvent;
	public static event Action<IronSourceError> onInterstitialAdLoadFailedEvent;
	public static event Action onInterstitialAdShowSucceededEvent;
	public static event Action<IronSourceError> onInterstitialAdShowFailedEvent;
	public static event Action onInterstitialAdClickedEvent;
	public static event Action onInterstitialAdOpenedEvent;
	public static event Action onInterstitialAdClosedEvent;

	internal static void RewardedVideoAvailabilityChanged(bool available) { Fire(onRewardedVideoAvailabilityChangedEvent, available); }
	internal static void RewardedVideoShowFailed(IronSourceError error) { Fire(onRewardedVideoAdShowFailedEvent, error); }
	// A rewarded video watched to its end, its callbacks in the SDK's order.
	internal static void RewardedVideoWatched(IronSourcePlacement placement)
	{
		Fire(onRewardedVideoAdOpenedEvent);
		Fire(onRewardedVideoAdStartedEvent);
		Fire(onRewardedVideoAdRewardedEvent, placement);
		Fire(onRewardedVideoAdEndedEvent);
		Fire(onRewardedVideoAdClosedEvent);
	}
	internal static void InterstitialReady() { Fire(onInterstitialAdReadyEvent); }
	internal static void InterstitialLoadFailed(IronSourceError error) { Fire(onInterstitialAdLoadFailedEvent, error); }
	internal static void InterstitialShowFailed(IronSourceError error) { Fire(onInterstitialAdShowFailedEvent, error); }
	internal static void InterstitialShown()
	{
		Fire(onInterstitialAdOpenedEvent);
		Fire(onInterstitialAdShowSucceededEvent);
		Fire(onInterstitialAdClosedEvent);
	}

	// Each handler is called as a message from the SDK: a handler's exception is logged and the others
	// still run.
	static void Fire(Delegate handlers, params object[] args)
	{
		if (handlers == null) return;
		foreach (var h in handlers.GetInvocationList())
		{
			try { h.DynamicInvoke(args); }
			catch (System.Reflection.TargetInvocationException e) { Debug.LogException(e.InnerException); }
		}
	}
}

public class IronSourceError
{
	readonly int code;
	readonly string description;
	public IronSourceError(int errorCode, string errorDescription) { code = errorCode; description = errorDescription; }
	public int getErrorCode() { return code; }
	public string getDescription() { return description; }
}

public class IronSourcePlacement
{
	readonly string placementName, rewardName;
	readonly int rewardAmount;
	public IronSourcePlacement(string placementName, string rewardName, int rewardAmount)
	{
		this.placementName = placementName; this.rewardName = rewardName; this.rewardAmount = rewardAmount;
	}
	public string getPlacementName() { return placementName; }
	public string getRewardName() { return rewardName; }
	public int getRewardAmount() { return rewardAmount; }
}
