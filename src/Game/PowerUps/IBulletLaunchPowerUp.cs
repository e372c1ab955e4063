/*
 * Contract for power-ups that modify a bullet or a beam before it is launched.
 */
namespace NEON.Game.PowerUps {
    /// <summary>
    /// 可以在發射前修改子彈或雷射的
    /// </summary>
    public interface IBulletLaunchPowerUp {
        void OnBulletLaunch(Bullet b);
        void OnBulletLaunch(Beams.Beam b);
    }
}
