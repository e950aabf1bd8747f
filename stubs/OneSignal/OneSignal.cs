// Stand-in for the OneSignal push SDK: keeps the app id, the opened-notification handler and the subscription; no push arrives.
using UnityEngine;

public class OSNotificationOpenedResult { }

public class OneSignal
{
    public delegate void NotificationOpened(OSNotificationOpenedResult result);

    // Read by tests: the app id given to StartInit once EndInit ran (null before), and the subscription.
    public static string AppId { get; private set; }
    public static bool Subscribed { get; private set; } = true;
    static NotificationOpened opened;

    static OneSignal() { Host.OnReset(() => { AppId = null; Subscribed = true; opened = null; }); }

    public class Builder
    {
        internal string appId;
        internal NotificationOpened handler;
        public Builder HandleNotificationOpened(NotificationOpened h) { handler = h; return this; }
        public void EndInit() { AppId = appId; opened = handler; Host.Print("OneSignal: started (" + appId + ")"); }
    }

    public static Builder StartInit(string appId) => new Builder { appId = appId };

    public static void SetSubscription(bool enable) { Subscribed = enable; Host.Print("OneSignal: subscription " + (enable ? "on" : "off")); }

    // Tests: the user opens a notification; the handler set at init gets it.
    public static void OpenNotification() { if (opened != null) opened(new OSNotificationOpenedResult()); }
}
