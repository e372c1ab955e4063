/*
 * Conditional that succeeds while the owner's collider overlaps any collider on the Player layer.
 */
using UnityEngine;

namespace NEON.Behaviors
{
    public class TouchPlayer : BehaviorDesigner.Runtime.Tasks.Conditional
    {
        /// <summary>
        /// One slot suffices because only whether a hit exists matters, not which collider it is.
        /// </summary>
        readonly Collider2D[] res = new Collider2D[1];
        ContactFilter2D cf;

        protected Collider2D shape;

        public override void OnAwake()
        {
            shape = Owner.GetComponent<Collider2D>();
            cf.useLayerMask = true;
            cf.layerMask = LayerMask.GetMask("Player");
        }

        public override BehaviorDesigner.Runtime.Tasks.TaskStatus OnUpdate()
        {
            if( shape.OverlapCollider(cf, res) > 0)
            {
                return BehaviorDesigner.Runtime.Tasks.TaskStatus.Success;
            }

            return BehaviorDesigner.Runtime.Tasks.TaskStatus.Failure;
        }
    }
}
