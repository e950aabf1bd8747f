// Stand-in for the OneSignal push SDK: keeps the app id and the subscription; no push arrives, so the opened-notification handler is never called.
using UnityEngine;

public class OSNotificationOpenedResult { }

public class OneSignal
{
    public delegate void NotificationOpened(OSNotificationOpenedResult result);

    // Read by tests: the app id given to StartInit once EndInit ran (null before), and the subscription.
    public static string AppId { get; private set; }
    public static bool Subscribed { get; private set; }

    static OneSignal() { Host.OnReset(Reset); Reset(); }
    static void Reset() { AppId = null; Subscribed = true; }

    public class Builder
    {
        internal string appId;
        public Builder HandleNotificationOpened(NotificationOpened h) => this;
        public void EndInit() { AppId = appId; Host.Print("OneSignal: started (" + appId + ")"); }
    }

    public static Builder StartInit(string appId) => new Builder { appId = appId };

    public static void SetSubscription(bool enable) { Subscribed = enable; Host.Print("OneSignal: subscription " + (enable ? "on" : "off")); }
}
