/*
 * Loot standing for a chest, which LootManager spawns by ChestTypes.
 */
using NEON.Game.PowerUps;

namespace NEON.Game.LootSystem
{
    public class ChestLoot : Loot
    {
        public ChestTypes ChestTypes;
    }
}
