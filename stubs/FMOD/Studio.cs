// Stand-in for FMOD Studio API (audio engine): EventDescription and EventInstance handles; starts, stops and parameters set while playing are recorded.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace FMOD.Studio
{
    public enum STOP_MODE
    {
        ALLOWFADEOUT,
        IMMEDIATE,
    }

    public struct EventDescription
    {
        readonly string path;

        internal EventDescription(string path)
        {
            this.path = path;
        }

        public void createInstance(out EventInstance instance)
        {
            instance = new EventInstance(path ?? "");
        }
    }

    // a handle: copies share the instance; the default one is invalid
    public struct EventInstance
    {
        sealed class Shared
        {
            public readonly Dictionary<string, float> parameters = new Dictionary<string, float>();
            public bool playing;
        }

        readonly string path;
        readonly Shared state;

        internal EventInstance(string path)
        {
            this.path = path;
            state = new Shared();
        }

        public bool isValid()
        {
            return state != null;
        }

        public void setParameterValue(string name, float value)
        {
            if (!isValid()) return;
            state.parameters[name] = value;
            if (state.playing)
                Debug.Log($"FMOD set {path} {name}={value.ToString(System.Globalization.CultureInfo.InvariantCulture)}");
        }

        // starts (or restarts) the instance; an invalid handle does nothing, as FMOD returns ERR_INVALID_HANDLE
        public void start()
        {
            if (!isValid()) return;
            state.playing = true;
            FMODUnity.RuntimeManager.Record(path, "instance",
                state.parameters.Select(p => new FMODUnity.ParamRef { Name = p.Key, Value = p.Value }));
        }

        public void stop(STOP_MODE mode)
        {
            if (!isValid() || !state.playing) return;
            state.playing = false;
            Debug.Log($"FMOD stop {path}");
        }
    }
}
