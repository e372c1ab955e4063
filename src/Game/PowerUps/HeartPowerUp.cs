namespace NEON.Game.PowerUps
{
    public class HeartPowerUp : PowerUp
    {
    }
}
