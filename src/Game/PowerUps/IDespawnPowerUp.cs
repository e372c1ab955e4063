/*
 * Contract for power-ups that act just before a bullet despawns, given its position and velocity.
 */
using UnityEngine;
using NEON.Game.Beams;

namespace NEON.Game.PowerUps
{
    /// <summary>
    /// 這個POWER UP會在子彈DESPAWN之前觸發
    /// </summary>
    public interface IDespawnPowerUp
    {
        /// <summary>
        /// Takes a Component rather than a Bullet, so any component type can be passed in.
        /// </summary>
        bool BeforeDespawn(Component b, Vector2 pos, Vector2 vel);
    }
}
