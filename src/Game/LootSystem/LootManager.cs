/*
 * Each SpawnLoot call runs as a coroutine on this service: it waits out the delay, draws a list
 * down to one entry, then makes a pickup for a power-up or instantiates a chest; any other loot
 * kind spawns nothing.
 */
using System.Collections;
using NEON.Framework;
using NEON.Game.PowerUps;
using UnityEngine;

namespace NEON.Game.LootSystem
{
    /// <summary>
    /// Drops loot into rooms: power-ups as pickups thrown with a force, lists by a draw, chests
    /// from the specs' prefabs; boss and monster loot come from the specs' lists.
    /// </summary>
    public class LootManager : Service
    {
        /// <summary>
        /// Holds no fields; the same value is passed by ref through every nested draw.
        /// </summary>
        public struct LootDropData
        {
        }

        public LootManagerSpecs Specs;

        public void SpawnLoot(Loot content, Vector3 pos, float delay, Transform parent, Vector2 force)
        {
            StartCoroutine(SpawnLater(content, pos, delay, parent, force));
        }

        private IEnumerator SpawnLater(Loot content, Vector3 pos, float delay, Transform parent, Vector2 force)
        {
            // Zero or less skips the wait, so the boss and monster calls spawn before
            // StartCoroutine returns.
            if (delay > 0)
                yield return new WaitForSeconds(delay);
            var data = new LootDropData();
            // PowerUpList returns null when empty, and null matches no case below, so nothing
            // spawns.
            if (content is ILootList list)
                content = list.GetRandomPowerUp(ref data);
            switch (content)
            {
                case PowerUp powerUp:
                    // parent must be non-null; the pickup gets the RoomMB above it.
                    Pickup.Create(pos, powerUp, force, parent.GetComponentInParent<RoomMB>());
                    break;
                case ChestLoot chest:
                    SpawnChest(pos, chest.ChestTypes, parent, force);
                    break;
            }
        }

        public void SpawnChest(Vector3 pos, ChestTypes type, Transform parent, Vector2 force)
        {
            var chest = Instantiate(Specs.ChestPrefabs[type], pos, Quaternion.identity, parent);
            if (chest.TryGetComponent(out Rigidbody2D rb))
                rb.AddForce(force);
        }

        public void SpawnBossLoot(Vector3 pos, Transform parent, Vector2 force)
        {
            SpawnLoot(Specs.BossLoot, pos, 0, parent, force);
        }

        public void SpawnMonsterLoot(Vector3 pos, Transform parent, Vector2 force)
        {
            SpawnLoot(Specs.MonsterLoot, pos, 0, parent, force);
        }
    }
}
