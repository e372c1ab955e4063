using NEON.Framework;
using NEON.Game.PowerUps;
using UnityEngine;

namespace NEON.Game.LootSystem
{
    public class LootManager : Service
    {
        public struct LootDropData
        {
        }

        public void SpawnLoot(Loot content, Vector3 pos, float delay, Transform parent, Vector2 force)
        {
            throw new System.NotImplementedException("area H");
        }

        public void SpawnChest(Vector3 pos, ChestTypes type, Transform parent, Vector2 force)
        {
            throw new System.NotImplementedException("area H");
        }

        public void SpawnBossLoot(Vector3 pos, Transform parent, Vector2 force)
        {
            throw new System.NotImplementedException("area H");
        }

        public void SpawnMonsterLoot(Vector3 pos, Transform parent, Vector2 force)
        {
            throw new System.NotImplementedException("area H");
        }
    }
}
