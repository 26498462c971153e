/*
 * Forwards calls to the AppsFlyer plugin. SetupAppsFlyer must run first, because it sets the key
 * and app ID, initialises the plugin and records an app launch. TrackEvent wraps its single value
 * in a one-entry dictionary under the key "null".
 */
using System;
using System.Collections.Generic;

using UnityEngine.Analytics;
using UnityEngine.Purchasing;

namespace cyberio {
public static class AppsFlyerPluginWrapper {
  public static void SetupAppsFlyer(string identifier) {
    AppsFlyer.setAppsFlyerKey("YOUR_APPSFLYER_DEV_KEY");
    AppsFlyer.setAppID(identifier);
    AppsFlyer.init("YOUR_APPSFLYER_DEV_KEY");
    TrackAppLaunch();
  }

  public static void TrackAppLaunch() {
    AppsFlyer.trackAppLaunch();
  }

  public static void SetCustomerUserID(string customerID) {
    AppsFlyer.setCustomerUserID(customerID);
  }

  public static void TrackRichEvent(string eventName, Dictionary<string, String> eventValues) {
    AppsFlyer.trackRichEvent(eventName, eventValues);
  }

  public static void TrackEvent(string eventName, string eventValue) {
    AppsFlyer.trackRichEvent(eventName, new Dictionary<string, String> { { "null", eventValue } });
  }
}
}
