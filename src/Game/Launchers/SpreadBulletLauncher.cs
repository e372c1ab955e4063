namespace NEON.Game.Launchers
{
    /// <summary>
    /// Fires its shots at once in a fan, SeperateDegree apart around the aim.
    /// </summary>
    public class SpreadBulletLauncher : BulletLauncher
    {
        public float SeperateDegree;

        /// <summary>
        /// Shot i of n turns by (i - (n - 1) / 2) times SeperateDegree: 3 shots 10 degrees apart go
        /// at -10, 0 and 10.
        /// </summary>
        protected override Bullet FireABullet(int i, float offset = 0f)
        {
            var bullet = base.FireABullet(i, offset);
            if (!bullet)
                return null;
            var angle = (i - (NumberOfShots - 1) / 2f) * SeperateDegree;
            bullet.direction = UnityEngine.Quaternion.Euler(0, 0, angle) * bullet.direction;
            bullet.Velocity = bullet.Right * bullet.speed;
            return bullet;
        }
    }
}
