// Stand-in for Unity Analytics (UnityEngine.Analytics): events and the user id are taken and put nowhere.
using System.Collections.Generic;

namespace UnityEngine.Analytics
{
	public enum AnalyticsResult { Ok, NotInitialized, AnalyticsDisabled, TooManyItems, SizeLimitReached, TooManyRequests, InvalidData, UnsupportedPlatform }

	public static class Analytics
	{
		public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData) { return AnalyticsResult.Ok; }
		public static AnalyticsResult SetUserId(string userId) { return AnalyticsResult.Ok; }
	}
}
