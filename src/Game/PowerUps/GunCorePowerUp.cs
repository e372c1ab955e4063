namespace NEON.Game.PowerUps
{
    public class GunCorePowerUp : PowerUp
    {
    }
}
