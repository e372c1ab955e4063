// Stand-in for FMOD for Unity (audio plug-in): FMODUnity's RuntimeManager, EventRef and ParamRef; plays are recorded and logged.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Text;
using UnityEngine;

namespace FMODUnity
{
    public class EventRefAttribute : Attribute
    {
    }

    public class ParamRef
    {
        public string Name;
        public float Value;
    }

    public static class RuntimeManager
    {
        // host: the path of every event played, in order
        public static List<string> Played = new List<string>();

        public static void PlayOneShot(string path, Vector3 position = default)
        {
            Record(path, "at " + position, null);
        }

        // a project addition to FMOD for Unity: parameters set before the one-shot starts
        public static void PlayOneShot(string path, ParamRef[] parameters, Vector3 position)
        {
            Record(path, "at " + position, parameters);
        }

        public static void PlayOneShotAttached(string path, GameObject gameObject)
        {
            Record(path, "attached to " + gameObject.name + " at " + gameObject.transform.position, null);
        }

        public static FMOD.Studio.EventDescription GetEventDescription(string path)
        {
            return new FMOD.Studio.EventDescription(path);
        }

        internal static void Record(string path, string where, IEnumerable<ParamRef> parameters)
        {
            Played.Add(path);
            var line = new StringBuilder("FMOD play ").Append(path).Append(' ').Append(where);
            if (parameters != null)
                foreach (var p in parameters) line.Append(' ').Append(p.Name).Append('=').Append(p.Value.ToString(System.Globalization.CultureInfo.InvariantCulture));
            Debug.Log(line.ToString());
        }

        #pragma warning disable CA2255 // hooks the engine before any script runs
        [ModuleInitializer]
        internal static void Hook()
        {
            Engine.OnReset += () => Played.Clear();
        }
    }
}
