/*
 * Conditional that succeeds while the owner's SnakeNodeActor has TeleportSign set and fails
 * otherwise.
 */
using UnityEngine;
using NEON.Game;

namespace NEON.Behaviors
{
    public class SnakeHeadAfterTeleport : BehaviorDesigner.Runtime.Tasks.Conditional
    {
        protected SnakeNodeActor _SnakeNode;

        public override void OnAwake()
        {
            _SnakeNode = Owner.GetComponent<SnakeNodeActor>();
        }

        public override BehaviorDesigner.Runtime.Tasks.TaskStatus OnUpdate()
        {
            // When the component was missing at awake, it is looked up again here, but this update
            // still fails and only a later update can use it.
            if (_SnakeNode == null)
            {
                _SnakeNode = Owner.GetComponent<SnakeNodeActor>();
                return BehaviorDesigner.Runtime.Tasks.TaskStatus.Failure;
            }

            if (_SnakeNode.TeleportSign)
            {
                return BehaviorDesigner.Runtime.Tasks.TaskStatus.Success;
            }

            return BehaviorDesigner.Runtime.Tasks.TaskStatus.Failure;
        }
    }
}
