/*
 * A PowerUpList under its own name, drawing the same way.
 */
namespace NEON.Game.LootSystem
{
    public class PowerUpListFixed : PowerUpList
    {
    }
}
