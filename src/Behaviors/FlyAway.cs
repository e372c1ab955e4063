/*
 * Gives FlyAction a random destination within a radius around a start point. The start point is
 * the current position or FromPosition.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

namespace NEON.Behaviors
{
    public class FlyAway : FlyAction
    {
        public SharedFloat Distance = 2;
        public SharedVector3 FromPosition;
        public SharedFloat MinDistance = 0;
        public bool RandomDistance = true;
        public bool UsingCurrentPosition = true;

        protected override Vector2 GetTarget()
        {
            // Example: with MinDistance 0 and Distance 2, the target is 0 to 2 units away in a
            // random direction. With RandomDistance off, it is always exactly 2 units away.
            return (Vector2) (UsingCurrentPosition ? transform.position : FromPosition.Value) + // from where
                   (RandomDistance ? Random.Range(MinDistance.Value, Distance.Value) : Distance.Value) // in distance
                   * Random.insideUnitCircle.normalized; // toward
        }


        public override void OnFixedUpdate()
        {
            base.OnFixedUpdate();
        }
    }
}
