/*
 * Action that tells a snake's head that a teleport has ended. Starting from the owner's
 * SnakeNodeActor, it walks back through PrevNode until it reaches the head, then sets TeleportSign
 * on it and succeeds. If the chain runs out before a head, or the owner has no node, it logs a
 * message and fails; OnUpdate returns that result.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;
using NEON.Framework;
using NEON.Game;

namespace NEON.Behaviors
{
    [TaskCategory("NEON/Snake/")]
    public class SnakeEndTeleport : Action
    {
        protected SnakeNodeActor SnakeNode;
        protected TaskStatus status;

        public override void OnAwake()
        {
            SnakeNode = Owner.GetComponent<SnakeNodeActor>();
        }

        public override void OnStart()
        {
            base.OnStart();
            if (SendEndMessageToHead(SnakeNode))
            {
                status = TaskStatus.Success;
            }
            else
            {
                Debug.Log("发送结束传送信息时未发现SnakeHead !!!");
                status = TaskStatus.Failure;
            }
        }

        public override TaskStatus OnUpdate()
        {
            return status;
        }

        /// <summary>
        /// Recursive walk toward the head. A null node ends the walk with false, so an owner
        /// without the component also fails here.
        /// </summary>
        private bool SendEndMessageToHead(SnakeNodeActor Node)
        {
            if (Node == null)
            {
                return false;
            }

            if (Node.isHeadNode())
            {
                Node.TeleportSign = true;
                return true;
            }

            return SendEndMessageToHead(Node.PrevNode);

        }
    }
}
