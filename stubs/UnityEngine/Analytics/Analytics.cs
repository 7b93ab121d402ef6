// Stand-in for Unity Analytics: custom events are recorded in memory instead of sent.
using System.Collections.Generic;

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult
    {
        Ok
    }

    public static class Analytics
    {
        // Stand-in only: every event sent, in order, for tests to read (and clear).
        public static readonly List<(string Name, IDictionary<string, object> Data)> Sent = new List<(string, IDictionary<string, object>)>();

        public static AnalyticsResult CustomEvent(string customEventName)
        {
            return CustomEvent(customEventName, null);
        }

        public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            Sent.Add((customEventName, new Dictionary<string, object>(eventData ?? new Dictionary<string, object>())));
            // What a dashboard would receive, shown on the console.
            System.Console.WriteLine("[Analytics] " + customEventName);
            return AnalyticsResult.Ok;
        }
    }
}
