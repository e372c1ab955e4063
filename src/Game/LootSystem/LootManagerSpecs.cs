/*
 * Serializable loot configuration holding separate power-up lists for boss, chest, monster and
 * room drops, plus chest prefabs.
 */
using System;

namespace NEON.Game.LootSystem
{
    [Serializable]
    public struct LootManagerSpecs
    {
        public PowerUpList BossLoot;
        public PowerUpList ChestLoot;
        public ChestTypePrefabs ChestPrefabs;
        public PowerUpList MonsterLoot;
        public PowerUpList RoomLoot;
    }
}
