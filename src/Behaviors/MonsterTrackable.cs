/*
 * Behavior tree action that copies a shared bool onto the owner's MonsterActor isTrackable flag,
 * succeeding once it is set and failing when the owner has no MonsterActor.
 */
using UnityEngine;
using BehaviorDesigner;
using BehaviorDesigner.Runtime.Tasks;
using NEON.Game;

namespace NEON.Behaviors
{
    public class MonsterTrackable : BehaviorDesigner.Runtime.Tasks.Action
    {
        public BehaviorDesigner.Runtime.SharedBool trackable;

        public override TaskStatus OnUpdate()
        {
            MonsterActor monster= GetComponent<MonsterActor>();
            if (!monster)
            {
                return TaskStatus.Failure;
            }

            monster.isTrackable = trackable.Value;
            return TaskStatus.Success;
        }
    }
}
