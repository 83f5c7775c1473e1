// Stand-in for the GameAnalytics Unity SDK (GameAnalyticsSDK.GameAnalytics): keeps the events it is given, in
// GameAnalytics.Events, and sends nothing. (The SDK's enums GAErrorSeverity, GAProgressionStatus, ... are in the
// project's own src/GameAnalyticsSDK/GameAnalytic.cs.)
using System.Collections.Generic;
using UnityEngine;

namespace GameAnalyticsSDK
{
    public partial class GameAnalytics : MonoBehaviour
    {
        /// <summary>One kept event: its kind ("design", "error", "dimension01"), its text and its value.</summary>
        public struct KeptEvent
        {
            public string Kind;
            public string Text;
            public float? Value;

            public override string ToString() => Value.HasValue ? $"{Kind} {Text} {Value}" : $"{Kind} {Text}";
        }

        static readonly List<KeptEvent> s_Events = new List<KeptEvent>();

        /// <summary>Every event given so far, oldest first.</summary>
        public static IReadOnlyList<KeptEvent> Events => s_Events;

        internal static void Keep(string kind, string text, float? value = null)
        {
            lock (s_Events)
            {
                s_Events.Add(new KeptEvent { Kind = kind, Text = text, Value = value });
            }
        }

        public static void SetCustomDimension01(string customDimension) => Keep("dimension01", customDimension);

        public static void NewDesignEvent(string eventName) => Keep("design", eventName);

        public static void NewDesignEvent(string eventName, float eventValue) => Keep("design", eventName, eventValue);
    }
}
