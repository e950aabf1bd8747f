// Stand-in for the Unity engine: UnityEngine.Analytics. Nothing is sent: each custom event is kept in Analytics.Events and printed.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace UnityEngine.Analytics
{
    public static class Analytics
    {
        public static readonly List<(string name, IDictionary<string, object> data)> Events = new List<(string, IDictionary<string, object>)>();
        static Analytics() { Host.OnReset(Events.Clear); }

        public static void CustomEvent(string customEventName) { CustomEvent(customEventName, null); }

        /// <summary>
        /// Returns nothing in this stub, while Unity's CustomEvent returns an AnalyticsResult.
        /// </summary>
        public static void CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            var data = new Dictionary<string, object>(eventData ?? new Dictionary<string, object>());
            Events.Add((customEventName, data));
            Host.Print("Analytics " + customEventName + " {" +
                string.Join(",", data.Select(kv => kv.Key + "=" + Convert.ToString(kv.Value, CultureInfo.InvariantCulture))) + "}");
        }
    }
}
