/*
 * Conditional that casts a ray of CheckDistance length from the owner's collider centre toward the
 * side the MonsterActor faces. It succeeds if the ray meets any collider on the Ground layer.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using NEON.Game;

namespace NEON.Behaviors
{
    [TaskDescription("Raycast forward and return success if a wall is found.")]
    public class IsAgainstWall : Conditional
    {
        protected int groundLayer;

        public SharedFloat CheckDistance = 1f; //距离墙壁的判断距离
        MonsterActor mon;
        Collider2D shape;

        public override void OnAwake()
        {
            base.OnAwake();

            mon = Owner.GetComponent<MonsterActor>();
            shape = Owner.GetComponent<Collider2D>();
            // The mask is built once, so only colliders on the layer named Ground count as walls.
            groundLayer = LayerMask.GetMask(new string[] { "Ground" });
        }

        public override TaskStatus OnUpdate()
        {
            if (shape == null)
                return TaskStatus.Failure;

            // The origin is the transform position plus the collider's offset. Owner needs a
            // MonsterActor as well as a Collider2D, because the facing is read from it unchecked.
            var lastHit = Physics2D.Raycast((Vector2)transform.position+shape.offset, mon.isFacingRight ? Vector2.right : Vector2.left, CheckDistance.Value, groundLayer);

            if (lastHit.collider != null )
            {
                return TaskStatus.Success;
            }

            return TaskStatus.Failure;
        }
    }
}
