using System;
using UnityEngine;

namespace NEON.Game.Managers
{
    /// <summary>
    /// Shakes the camera it is on.
    /// </summary>
    public class CameraShake : MonoBehaviour
    {
        public void Shake(float duration, float frequency, float amplitude)
        {
            throw new NotImplementedException("area C");
        }
    }
}
