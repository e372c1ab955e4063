// Stand-in for FMOD Studio API (audio engine): EventDescription and EventInstance handles; a started instance is recorded.
using System.Collections.Generic;
using System.Linq;

namespace FMOD.Studio
{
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
        readonly string path;
        readonly Dictionary<string, float> parameters;

        internal EventInstance(string path)
        {
            this.path = path;
            parameters = new Dictionary<string, float>();
        }

        public bool isValid()
        {
            return parameters != null;
        }

        public void setParameterValue(string name, float value)
        {
            if (isValid()) parameters[name] = value;
        }

        // starts (or restarts) the instance; an invalid handle does nothing, as FMOD returns ERR_INVALID_HANDLE
        public void start()
        {
            if (!isValid()) return;
            FMODUnity.RuntimeManager.Record(path, "instance",
                parameters.Select(p => new FMODUnity.ParamRef { Name = p.Key, Value = p.Value }));
        }
    }
}
