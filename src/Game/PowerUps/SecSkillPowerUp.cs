namespace NEON.Game.PowerUps
{
    public class SecSkillPowerUp : PowerUp
    {
    }
}
