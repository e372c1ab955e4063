/*
 * Contract for an effect that runs once a bullet has been fired.
 */
using UnityEngine;

namespace NEON.Game.Bullets {
    /// <summary>
    /// 子彈射出後的效果
    /// </summary>
    public interface IBulletShoot {
        /// <summary>
        /// Receives the bullet, its direction, the shooting actor and an optional extra argument.
        /// </summary>
        void OnShoot(Bullet b, Vector2 dir, Actor Shooter, object param = null);
    }
}
