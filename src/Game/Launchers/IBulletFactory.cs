/*
 * Contract for supplying bullets to a launcher, and optionally a tag for them.
 */
using NEON.Framework.GamePlay;

namespace NEON.Game.Launchers {
    public interface IBulletFactory {
        Bullet GetBullet(BulletLauncher launcher);
        /// <summary>
        /// The out flag tells the caller whether the returned tag should modify the bullet's tag.
        /// </summary>
        Tag GetBulletTag(out bool modifyBulletTag);
    }
}
