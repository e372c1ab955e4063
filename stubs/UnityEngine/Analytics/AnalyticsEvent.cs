// Stand-in for Unity Analytics (analytics service): AnalyticsEvent; events are recorded and logged.
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine.Analytics
{
    /// <summary>
    /// Events are only recorded in Sent and logged, and nothing reaches Unity Analytics, whose
    /// methods return an AnalyticsResult where these return nothing.
    /// </summary>
    public static class AnalyticsEvent
    {
        // host: every event sent, e.g. "LevelStart 1", "GameStart", "Custom Player Hurt data=5"
        public static List<string> Sent = new List<string>();

        public static void LevelStart(string levelName, IDictionary<string, object> eventData)
        {
            Record("LevelStart", levelName, eventData);
        }

        public static void LevelFail(string levelName, IDictionary<string, object> eventData)
        {
            Record("LevelFail", levelName, eventData);
        }

        public static void GameStart(IDictionary<string, object> eventData)
        {
            Record("GameStart", null, eventData);
        }

        public static void Custom(string customEventName, IDictionary<string, object> eventData)
        {
            Record("Custom", customEventName, eventData);
        }

        static void Record(string kind, string name, IDictionary<string, object> eventData)
        {
            var line = name == null ? kind : kind + " " + name;
            if (eventData != null)
                foreach (var pair in eventData) line += " " + pair.Key + "=" + pair.Value;
            Sent.Add(line);
            Debug.Log("Analytics " + line);
        }

        #pragma warning disable CA2255 // hooks the engine before any script runs
        [ModuleInitializer]
        internal static void Hook()
        {
            Engine.OnReset += () => Sent.Clear();
        }
    }
}
