using System;
using NEON.Framework;

namespace NEON.Game.Managers
{
    /// <summary>
    /// Owns the music event: plays a track and sets its parameters.
    /// </summary>
    public class NeonMusic : PersistentService
    {
        public void AttemptToPlay(string eventPath)
        {
            throw new NotImplementedException("area I");
        }

        public void SetParameter(string parameter, float value)
        {
            throw new NotImplementedException("area I");
        }
    }
}
