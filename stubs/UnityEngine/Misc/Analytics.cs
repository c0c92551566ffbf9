// Stand-in for UnityEngine.Analytics.Analytics (Unity Analytics): a custom event is written to the log instead of being sent.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult
    {
        Ok = 0
    }

    public static class Analytics
    {
        public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            var data = eventData == null ? "" : string.Join(", ", eventData.Select(pair => pair.Key + "=" + pair.Value));
            Debug.Log("Analytics event '" + customEventName + "' {" + data + "}");
            return AnalyticsResult.Ok;
        }
    }
}
