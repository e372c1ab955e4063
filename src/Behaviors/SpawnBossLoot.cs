/*
 * Action that asks the LootManager service to spawn boss loot at the owner's position, under the
 * owner's parent transform, with SpawnForce, and then succeeds.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using NEON.Framework;
using NEON.Game.LootSystem;


namespace NEON.Behaviors
{
    [TaskCategory("NEON/Action")]
    public class SpawnBossLoot : Action
    {
        private TaskStatus status = TaskStatus.Running;




        /// <summary>
        /// Passed unchanged to the loot manager; the default is 300 by 1000.
        /// </summary>
        public Vector2 SpawnForce = new Vector2(300f, 1000);

        public override void OnStart()
        {
            Global.GetService<LootManager>().SpawnBossLoot(transform.position, transform.parent, SpawnForce);

            status = TaskStatus.Success;
        }

        public override TaskStatus OnUpdate()
        {
            return status;
        }

    }
}
