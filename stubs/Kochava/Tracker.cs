// Stand-in for Kochava (attribution SDK): Tracker; events are recorded and logged.
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

namespace Kochava
{
    public static class Tracker
    {
        // host: every event sent, e.g. "Game Start", "Player Dead data=1"
        public static List<string> Sent = new List<string>();

        public static void SendEvent(string eventName)
        {
            Record(eventName);
        }

        public static void SendEvent(string eventName, string eventData)
        {
            Record(eventName + " data=" + eventData);
        }

        static void Record(string line)
        {
            Sent.Add(line);
            Debug.Log("Kochava " + line);
        }

        #pragma warning disable CA2255 // hooks the engine before any script runs
        [ModuleInitializer]
        internal static void Hook()
        {
            Engine.OnReset += () => Sent.Clear();
        }
    }
}
