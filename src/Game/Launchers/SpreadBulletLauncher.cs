namespace NEON.Game.Launchers
{
    public class SpreadBulletLauncher : BulletLauncher
    {
        public float SeperateDegree;
    }
}
