using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

namespace NEON.Behaviors
{
    /// <summary>
    /// Flies toward the point GetTarget picks: on start it takes the target, and each physics step
    /// it steers there at MovementSpeed, succeeding within half a unit of it.
    /// </summary>
    public class FlyAction : MovementAction
    {
        public override void OnStart()
        {
            base.OnStart();
            targetPosition = GetTarget();
            hasTarget = true;
        }

        /// <summary>
        /// The actor's target, or its own place when it has none.
        /// </summary>
        protected virtual Vector2 GetTarget()
        {
            return mon.GetTargetPosition();
        }

        protected override void MovementUpdate()
        {
            if (!hasTarget)
            {
                mover.SetDesiredVel(Vector2.zero);
                return;
            }

            var toTarget = (Vector2)(targetPosition - transform.position);
            if (toTarget.magnitude < 0.5f)
            {
                status = TaskStatus.Success;
                return;
            }

            mover.SetDesiredVel(toTarget.normalized * MovementSpeed.Value);
        }

        public override void OnFixedUpdate()
        {
            MovementUpdate();
        }
    }
}
