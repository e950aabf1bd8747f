// Stand-in for the Unity engine: UnityEngine.Analytics. Nothing is sent: each custom event is kept in Analytics.Events and printed.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult { Ok, TooManyItems, SizeLimitReached }

    public static class Analytics
    {
        public static readonly List<(string name, IDictionary<string, object> data)> Events = new List<(string, IDictionary<string, object>)>();
        static Analytics() { Host.OnReset(Events.Clear); }

        public static AnalyticsResult CustomEvent(string customEventName) { return CustomEvent(customEventName, null); }

        // Unity's limits: at most 10 parameters, an event name of at most 100 characters.
        public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            var data = new Dictionary<string, object>(eventData ?? new Dictionary<string, object>());
            if (data.Count > 10) return AnalyticsResult.TooManyItems;
            if (customEventName.Length > 100) return AnalyticsResult.SizeLimitReached;
            Events.Add((customEventName, data));
            Host.Print("Analytics " + customEventName + " {" +
                string.Join(",", data.Select(kv => kv.Key + "=" + Convert.ToString(kv.Value, CultureInfo.InvariantCulture))) + "}");
            return AnalyticsResult.Ok;
        }
    }
}
