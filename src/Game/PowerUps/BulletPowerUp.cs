namespace NEON.Game.PowerUps
{
    public class BulletPowerUp : PowerUp
    {
        protected bool IsLuck()
        {
            throw new System.NotImplementedException("area H");
        }
    }
}
