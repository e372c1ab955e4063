/*
 * Forwards each named event, with an optional string parameter, to both Unity Analytics and the
 * Kochava tracker through SendEvent.
 */
using System.Collections.Generic;
using UnityEngine.Analytics;

namespace NEON
{
    public static class Tracking
    {
        private static void SendUnityAnalytics(string eventName, string param = null)
        {
            // Three names map to Unity's standard events: "Level Start" and "Player Dead" pass
            // param as the level name, and "Game Start" ignores param. Any other name becomes a
            // custom event.
            switch (eventName)
            {
                case "Level Start":
                    if (param == null)
                    {
                        AnalyticsEvent.LevelStart(param, null);
                    }
                    else
                    {
                        AnalyticsEvent.LevelStart(param, null);
                    }

                    break;
                case "Player Dead":
                    if (param == null)
                    {
                        AnalyticsEvent.LevelFail(param, null);
                    }
                    else
                    {
                        AnalyticsEvent.LevelFail(param, null);
                    }

                    break;
                case "Game Start":
                    AnalyticsEvent.GameStart(null);
                    break;
                default:
                    if (param == null)
                    {
                        AnalyticsEvent.Custom(eventName, null);
                    }
                    else
                    {
                        // A non-null param travels as a one-entry dictionary under the key "data";
                        // a null param sends no data at all.
                        AnalyticsEvent.Custom(eventName, new Dictionary<string, object>
                        {
                            ["data"] = param
                        });
                    }

                    break;
            }
        }

        private static void SendKochava(string eventName, string param = null)
        {
            // Kochava gets the bare event when param is null, and the event with param as its data
            // string otherwise.
            if (param == null)
            {
                Kochava.Tracker.SendEvent(eventName);
            }
            else
            {
                Kochava.Tracker.SendEvent(eventName, param);
            }
        }

        public static void SendEvent(string eventName, string param = null)
        {
            // Unity Analytics is sent first, then Kochava, with the same name and param.
            SendUnityAnalytics(eventName, param);
            SendKochava(eventName, param);
        }
    }
}
