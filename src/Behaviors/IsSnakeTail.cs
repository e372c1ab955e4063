/*
 * Conditional that succeeds exactly when the owner's SnakeNodeActor reports isTailNode as true.
 * Both components are fetched once in OnAwake, and each update only queries the snake node.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using NEON.Framework;
using NEON.Game;
using UnityEngine;


namespace NEON.Behaviors
{
    public class IsSnakeTail : Conditional
    {
        protected Collider2D shape;
        protected SnakeNodeActor _SnakeNode;
        public override void OnAwake()
        {
            shape = Owner.GetComponent<Collider2D>();
            _SnakeNode = Owner.GetComponent<SnakeNodeActor>();
        }
        public override TaskStatus OnUpdate()
        {
            // An owner with no SnakeNodeActor is treated as not being the tail.
            if (_SnakeNode == null)
            {
                return TaskStatus.Failure;
            }
            if (!_SnakeNode.isTailNode())
            {
                return TaskStatus.Failure;
            }
            return TaskStatus.Success;
        }
    }
}
