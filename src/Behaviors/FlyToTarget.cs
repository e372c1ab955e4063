/*
 * Flies to a point at a set distance and random angle around the monster's target. It steers away
 * from or toward the target depending on how close it is, and succeeds when within half a unit of
 * the chosen point.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using NEON.Game;
using UnityEngine;

namespace NEON.Behaviors
{
    public class FlyToTarget : FlyAction
    {
        public SharedFloat DistanceFromTarget = 2;
        public float MaxDegree = 360;
        private float _protectedDistance;
        private float _weight;
        public bool DegreeRelatedToTarget = false;
        public float MinDegree = 0;

        public override void OnStart()
        {
            base.OnStart();
            // This is the square of twice the distance. Example: a distance of 2 gives 16.
            _protectedDistance = DistanceFromTarget.Value * DistanceFromTarget.Value * 4;
        }

        protected override Vector2 GetTarget()
        {
            // calculate rotational offset
            var offset = Quaternion.Euler(0, 0, Random.Range(MinDegree, MaxDegree)) *
                         (DegreeRelatedToTarget
                             ? (transform.position - mon.GetTargetPosition()).normalized
                             : Vector3.right);

            return (Vector2) (mon.GetTargetPosition() // we want to go toward it
                              + ( //offset at
                                  offset * // toward 
                                  DistanceFromTarget.Value)); // at specific distance
        }


        public override void OnFixedUpdate()
        {
            base.OnFixedUpdate();
        }

        protected override void MovementUpdate()
        {
            // The vector runs from the monster to its chosen destination, not to the target.
            var distanceFromTarget = targetPosition - transform.position;

            if (mon.Target == null)
            {
                status = TaskStatus.Failure;
                return;
            }

            // The vector runs from the monster to the target, and its squared length drives the
            // weight.
            var distanceFromTargetToPlayer = mon.GetTargetPosition() - transform.position;
            var playerDist = distanceFromTargetToPlayer.sqrMagnitude;


            // The weight is positive inside 5 units, which pushes away from the target, zero at 5,
            // and negative beyond, which pulls toward it. Example: at 3 units, 9 / 25 = 0.36 gives
            // a weight of 0.32.
            _weight = (1 - playerDist / 25) * 0.5f;

            // The pull is capped at -0.5, reached when the squared distance is 50 or more, about
            // 7.07 units.
            if (_weight < -0.5)
                _weight = -0.5f;

            // 0.25 is the squared value of a 0.5 unit radius.
            if (distanceFromTarget.sqrMagnitude < 0.25f) // reached goal or cannot get in position
                status = TaskStatus.Success;
            else
            {
                mover.SetDesiredVel((Vector2) (distanceFromTarget.normalized -
                                               _weight * distanceFromTargetToPlayer.normalized) * MovementSpeed
                    .Value);
                status = TaskStatus.Running;
            }
        }
    }
}
