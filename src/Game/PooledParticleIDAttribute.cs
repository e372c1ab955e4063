using UnityEngine;

namespace NEON.Game
{
    /// <summary>
    /// Marks an int as a ParticlePool id.
    /// </summary>
    public class PooledParticleIDAttribute : PropertyAttribute
    {
    }
}
