using System.Collections.Generic;
using UnityEngine;

namespace NEON.Game.Bullets
{
    /// <summary>
    /// Takes over the flight of the bullets registered with it once their delay has passed: each
    /// flies on along its direction at Speed times BulletSpeedMult, which the launcher sets from
    /// the player's stats.
    /// </summary>
    public class BulletUpdater : MonoBehaviour
    {
        public float BulletSpeedMult = 1.0f;
        public float Speed = 10f;

        private readonly List<(Bullet bullet, float since)> bullets = new List<(Bullet, float)>();

        public void Register(Bullet bullet)
        {
            bullets.Add((bullet, Time.time));
        }

        private void FixedUpdate()
        {
            bullets.RemoveAll(b => !b.bullet || !b.bullet.gameObject.activeSelf);
            foreach (var (bullet, since) in bullets)
            {
                if (Time.time - since >= bullet.delay)
                    bullet.Velocity = bullet.Right * Speed * BulletSpeedMult;
            }
        }
    }
}
