/*
 * A BulletLauncher under its own name, with no behaviour added.
 */
namespace NEON.Game.Launchers
{
    public class ProjectileLauncher : BulletLauncher
    {
    }
}
