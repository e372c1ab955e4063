/*
 * Picks a flight target along Direction, rotated by a random angle. The angle is drawn between
 * MinDegree and MaxDegree.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

namespace NEON.Behaviors
{
    public class FlyAwayStraight : FlyAway
    {
        public SharedVector3 Direction = Vector3.right;
        public float MinDegree = 0;
        public float MaxDegree = 360;

        protected override Vector2 GetTarget()
        {
            // calculate rotational offset
            var offset = Quaternion.Euler(0, 0, Random.Range(MinDegree, MaxDegree)) * Direction.Value.normalized;

            // Direction is normalized before rotating, so the distance term alone sets how far the
            // point is. Setting MinDegree and MaxDegree both to 0 flies straight along Direction.
            // The Vector3 sum drops its z when converted to Vector2.
            return (UsingCurrentPosition ? transform.position : FromPosition.Value) + // from where
                   offset // toward
                   * (RandomDistance ? Random.Range(MinDistance.Value, Distance.Value) : Distance.Value);
        }


        public override void OnFixedUpdate()
        {
            base.OnFixedUpdate();
        }
    }
}
