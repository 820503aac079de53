// Stand-in for the Unity engine: UnityEngine.Analytics. An analytics-service stand-in: no service is
// reached; each custom event is recorded with a copy of its values, for tests to read, and answered Ok.
using System.Collections.Generic;

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult { Ok, NotInitialized, AnalyticsDisabled, TooManyItems, SizeLimitReached, TooManyRequests, InvalidData, UnsupportedPlatform }

    public static class Analytics
    {
        /// <summary>The events sent, oldest first.</summary>
        public static readonly List<(string name, Dictionary<string, object> data)> events = new List<(string, Dictionary<string, object>)>();

        public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            events.Add((customEventName, eventData == null ? new Dictionary<string, object>() : new Dictionary<string, object>(eventData)));
            return AnalyticsResult.Ok;
        }
    }
}
