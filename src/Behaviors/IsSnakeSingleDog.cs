/*
 * Conditional that succeeds exactly when the owner's SnakeNodeActor returns true from isSingleDog,
 * with the component cached in OnAwake.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using NEON.Framework;
using NEON.Game;


namespace NEON.Behaviors
{
    public class IsSnakeSingleDog : Conditional
    {
        protected SnakeNodeActor _SnakeNode;
        public override void OnAwake()
        {
            _SnakeNode = Owner.GetComponent<SnakeNodeActor>();
        }
        public override TaskStatus OnUpdate()
        {
            // An owner with no SnakeNodeActor fails rather than throwing.
            if (_SnakeNode == null)
            {
                return TaskStatus.Failure;
            }
            if (!_SnakeNode.isSingleDog())
            {
                return TaskStatus.Failure;
            }
            return TaskStatus.Success;
        }
    }
}
