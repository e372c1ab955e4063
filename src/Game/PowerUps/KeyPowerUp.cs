namespace NEON.Game.PowerUps
{
    public class KeyPowerUp : PowerUp
    {
    }
}
