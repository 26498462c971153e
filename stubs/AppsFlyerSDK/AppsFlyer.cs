// Stand-in for the AppsFlyer analytics plugin: the static AppsFlyer API that the scripts call (the
// plugin's global-namespace class) puts nothing out. The scripts also import the newer plugin's
// namespace AppsFlyerSDK and name nothing in it, so it holds only an internal marker type.
using System.Collections.Generic;

public static class AppsFlyer
{
	public static void setAppsFlyerKey(string key) { }
	public static void setAppID(string appID) { }
	public static void init(string devKey) { }
	public static void trackAppLaunch() { }
	public static void setCustomerUserID(string id) { }
	public static void trackRichEvent(string eventName, Dictionary<string, string> eventValues) { }
}

namespace AppsFlyerSDK
{
	static class NamespaceMarker { }
}
