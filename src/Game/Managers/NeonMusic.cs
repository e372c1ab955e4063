using System.Collections.Generic;
using FMOD.Studio;
using FMODUnity;
using NEON.Framework;

namespace NEON.Game.Managers
{
    /// <summary>
    /// Owns the music event: plays a track and sets its parameters.
    /// </summary>
    public class NeonMusic : PersistentService
    {
        private EventInstance music;
        private string playing = "";
        private readonly Dictionary<string, float> parameters = new Dictionary<string, float>();

        /// <summary>
        /// Starts the event unless it is already playing; "" stops the music.
        /// </summary>
        public void AttemptToPlay(string eventPath)
        {
            if (eventPath == playing)
                return;
            music.stop(STOP_MODE.ALLOWFADEOUT);
            music = default;
            playing = eventPath;
            if (eventPath == "")
                return;
            RuntimeManager.GetEventDescription(eventPath).createInstance(out music);
            foreach (var parameter in parameters)
                music.setParameterValue(parameter.Key, parameter.Value);
            music.start();
        }

        /// <summary>
        /// Sets the parameter on the music playing, and on the music started later.
        /// </summary>
        public void SetParameter(string parameter, float value)
        {
            parameters[parameter] = value;
            music.setParameterValue(parameter, value);
        }
    }
}
