/*
 * Spawns loot once from a point in a room: power-ups and power-up lists go through the loot
 * manager's loot spawn and chests through its chest spawn, both pushed out with SpawnForce. It can
 * fire when the room's monsters are cleared or be called directly.
 */
using NEON.Framework;
using NEON.Game.LootSystem;
using NEON.Game.PowerUps;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.Events;

namespace NEON.Game
{
    [SelectionBase]
    public class PickupSpawn : MonoBehaviour
    {
        public bool RandomSpawnForce = true;

        public Loot Content;

        public float spawnDelay = 0.05f;

        private bool spawned = false;
        public Vector2 SpawnForce = new Vector2(300, 1000);

        //config
        public RoomActivationMethod SpawnWhen;

        [ContextMenu("spawn")]
        public void SpawnPickup(RoomMB r)
        {
            // One-shot: later calls do nothing until TestSpawn clears the flag.
            if (spawned)
            {
                return;
            }

            if (RandomSpawnForce)
            {
                // A random sideways push between -300 and 300 with a fixed upward 1000, replacing
                // the stored force.
                SpawnForce = new Vector2(Random.Range(-300f, 300f), 1000);
            }


            switch (Content)
            {
                case PowerUpList _:
                case PowerUp _:
                    Global.GetService<LootManager>()
                        .SpawnLoot(Content, transform.position, spawnDelay, transform.parent, SpawnForce);
                    break;
                case ChestLoot cl:
                    Global.GetService<LootManager>()
                        .SpawnChest(transform.position, cl.ChestTypes, transform.parent, SpawnForce);
                    break;
            }

            // Set even when Content matches no case and nothing spawns.
            spawned = true;
        }

        [Button]
        private void TestSpawn()
        {
            spawned = false;
            SpawnPickup(GetComponentInParent<RoomMB>());
        }

        private void SpawnWhenPlayerEntersRoom(RoomMB r)
        {
            // Ignores events for other rooms.
            if (r == GetComponentInParent<RoomMB>())
            {
                SpawnPickup(r);
            }
        }

        private void Awake()
        {
            // Only OnMonsterCleared subscribes here; the room passed in is not checked.
            switch (SpawnWhen)
            {
                case RoomActivationMethod.OnPlayerEntersRoom:
                    break;
                case RoomActivationMethod.OnMonsterCleared:
                    GetComponentInParent<RoomMB>().OnAllMonsterDead.AddListener(SpawnPickup);
                    break;
                case RoomActivationMethod.Manual:
                    break;
            }
        }

        private void OnDrawGizmos()
        {
            // Editor icon only.
            Gizmos.DrawIcon(transform.position, "item.png");
        }
    }
}
