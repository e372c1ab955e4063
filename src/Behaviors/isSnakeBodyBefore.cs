/*
 * Conditional that succeeds exactly when the owner's SnakeNodeActor returns true from
 * isSnakeBodyBefore, with the component cached once in OnAwake.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using NEON.Framework;
using NEON.Game;


namespace NEON.Behaviors
{
    public class isSnakeBodyBefore : Conditional
    {
        protected SnakeNodeActor _SnakeNode;
        public override void OnAwake()
        {
            _SnakeNode = Owner.GetComponent<SnakeNodeActor>();
        }
        public override TaskStatus OnUpdate()
        {
            // An owner with no SnakeNodeActor fails instead of querying a null node.
            if (_SnakeNode == null)
            {
                return TaskStatus.Failure;
            }
            if (!_SnakeNode.isSnakeBodyBefore())
            {
                return TaskStatus.Failure;
            }
            return TaskStatus.Success;
        }
    }
}
