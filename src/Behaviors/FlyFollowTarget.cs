/*
 * Keeps updating the fly target to the monster's current target plus a fixed offset, so a moving
 * target is tracked.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using NEON.Game;
using UnityEngine;

namespace NEON.Behaviors
{
    public class FlyFollowTarget : FlyAction
    {
        public SharedVector2 offset = Vector2.zero;

        public override void OnFixedUpdate()
        {
            base.OnFixedUpdate();
        }

        protected override void MovementUpdate()
        {
            // With no target, hasTarget is cleared and targetPosition is left as it was before
            // handing off to the base movement.
            if (mon.GetTarget() == null)
            {
                hasTarget = false;
            }
            else
            {
                targetPosition = (Vector3) (GetTarget() + offset.Value);
            }

            base.MovementUpdate();
        }
    }
}
