// Stand-ins for the AppsFlyer and Bugly SDKs (analytics and crash services, not here): they
// keep what they are given.
using System.Collections.Generic;

public static class AppsFlyer {
    public static readonly List<string> Events = new List<string>();
    public static string CustomerUserId;

    public static void trackRichEvent(string eventName, Dictionary<string, string> eventValues) {
        Events.Add(eventName + " " + string.Join(",", eventValues));
    }

    public static void setCustomerUserID(string customerUserID) {
        CustomerUserId = customerUserID;
    }
}

public static class AppsFlyerTrackerCallbacks {
    public static string strAttribute;
}

public static class BuglyAgent {
    public static string UserId;

    public static void SetUserId(string userId) {
        UserId = userId;
    }
}
