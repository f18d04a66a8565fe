// Stand-in for the GameAnalytics SDK (GameAnalyticsSDK), an analytics service: each event it is sent is kept,
// in order, in Events and logged.
using System.Collections.Generic;
using UnityEngine;

namespace GameAnalyticsSDK
{
    public enum GAResourceFlowType { Undefined = 0, Source = 1, Sink = 2 }

    public enum GAProgressionStatus { Undefined = 0, Start = 1, Complete = 2, Fail = 3 }

    public static class GameAnalytics
    {
        private static readonly List<string> events = new List<string>();

        public static IReadOnlyList<string> Events { get { lock (events) return events.ToArray(); } }

        public static void NewDesignEvent(string eventName) { Record("design:" + eventName); }

        public static void NewDesignEvent(string eventName, float eventValue) { Record("design:" + eventName + " = " + eventValue); }

        public static void NewResourceEvent(GAResourceFlowType flowType, string currency, float amount, string itemType, string itemId)
        {
            Record("resource:" + flowType + ":" + currency + ":" + itemType + ":" + itemId + " = " + amount);
        }

        public static void NewBusinessEvent(string currency, int amount, string itemType, string itemId, string cartType)
        {
            Record("business:" + currency + ":" + itemType + ":" + itemId + ":" + cartType + " = " + amount);
        }

        public static void NewProgressionEvent(GAProgressionStatus progressionStatus, string progression01, string progression02, string progression03)
        {
            Record("progression:" + progressionStatus + ":" + progression01 + ":" + progression02 + ":" + progression03);
        }

        /// <summary>
        /// Every event is recorded as given; the real SDK validates event names and values and
        /// drops invalid events instead of sending them.
        /// </summary>
        private static void Record(string e)
        {
            lock (events) events.Add(e);
            Debug.Log("[GameAnalytics] " + e);
        }
    }
}
