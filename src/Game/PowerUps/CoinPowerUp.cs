namespace NEON.Game.PowerUps
{
    public class CoinPowerUp : PowerUp
    {
    }
}
