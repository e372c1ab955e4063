/*
 * Action that drops a monster's loot through the LootManager unless the monster's IgnorLoot flag
 * is set. It fails only when the owner has no MonsterActor.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using NEON.Framework;
using NEON.Game.LootSystem;
using NEON.Game;

namespace NEON.Behaviors
{
    [TaskCategory("NEON/Action")]
    public class SpawnMonsterLoot : Action
    {
        private TaskStatus status = TaskStatus.Running;




        public Vector2 SpawnForce = new Vector2(300f, 1000);

        public override void OnStart()
        {
            MonsterActor monster = Owner.GetComponent<MonsterActor>();
            if (monster == null)
            {
                status = TaskStatus.Failure;
                return;
            }

            if (!monster.IgnorLoot)
            {
                // Subtracting Vector3.up starts the loot one unit below the monster's origin,
                // parented under the monster's parent transform.
                Global.GetService<LootManager>().SpawnMonsterLoot(transform.position - Vector3.up, transform.parent, SpawnForce);
            }

            status = TaskStatus.Success;
        }

        public override TaskStatus OnUpdate()
        {
            return status;
        }

    }
}
