/*
 * Fires bullets like BulletLauncher but re-aims each one at a random angle whose range widens with
 * the shot count, then recomputes its flip and velocity.
 */
using NEON.Framework;
using NEON.Game.Bullets;
using NEON.Game.Managers;
using NEON.UnityExtensions;
using Sirenix.OdinInspector;
using UnityEngine;

namespace NEON.Game.Launchers
{
    /// <summary>
    ///     Launcher Fires with bullets and deviate from forward direction somehow
    /// </summary>
    public class DeviateBulletLauncher : BulletLauncher
    {
        [TabGroup("Deviate")] public float MaxDegree = 15f;

        [InfoBox("设置每增加一个等级，散射的范围的增量", InfoMessageType.Info)] [TabGroup("Deviate")]
        public float AdditionalDegree = 5f;

        /// <summary>
        /// The range is ±(MaxDegree + AdditionalDegree × (NumberOfShots − 1)); with 15, 5 and 3
        /// shots that gives ±25 degrees, and one shot gives ±15.
        /// </summary>
        protected Vector2 GetDirection(Vector2 dir)
        {
            var value = Random.Range(-MaxDegree - AdditionalDegree * (NumberOfShots - 1),
                MaxDegree + AdditionalDegree * (NumberOfShots - 1));
            return Quaternion.Euler(0, 0, value) * dir;
        }

        /// <summary>
        /// The base call sets everything, including its own DeviateAngle deviation. The direction
        /// is then replaced, and AdjustedDirection mirrors and deviates the widened angle again.
        /// </summary>
        protected override Bullet FireABullet(int i, float offset)
        {
            var bullet = base.FireABullet(i, offset);
            if (!bullet)
                return null;
            bullet.direction = AdjustedDirection(GetDirection(Direction));

            if (FlipBullet && transform.lossyScale.x < 0)
            {
                bullet.Flip();
            }
            bullet.Velocity = bullet.Right * bullet.speed;
            return bullet;
        }
    }
}
