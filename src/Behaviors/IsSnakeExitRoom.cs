/*
 * Conditional on the owner's SnakeNodeActor that succeeds only when isInRoom is false while
 * isInRoomSign is true. Any other flag combination fails, and so does a missing component.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using NEON.Framework;
using NEON.Game;

namespace NEON.Behaviors
{
    public class IsSnakeExitRoom : Conditional
    {
        protected SnakeNodeActor _SnakeNode;
        public override void OnAwake()
        {
            _SnakeNode = Owner.GetComponent<SnakeNodeActor>();
        }
        public override TaskStatus OnUpdate()
        {
            if (_SnakeNode == null)
            {
                return TaskStatus.Failure;
            }
            if (!_SnakeNode.isInRoom && _SnakeNode.isInRoomSign)
            {
                return TaskStatus.Success;
            }
            return TaskStatus.Failure;
        }
    }
}
