/*
 * Conditional that succeeds only when a ray cast from the owner toward the player first strikes
 * the player's own collider. OnStart caches the player and its Collider2D from the current
 * BattleMode, so OnUpdate and the gizmo rely on OnStart having run.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using NEON.Framework;
using NEON.Game;
using NEON.Game.GameModes;
namespace NEON.Behaviors
{
    public class CanSeePlayer : Conditional
    {
        public LayerMask BlockingLayers;
        public Vector2 RayOffset;
        public SharedFloat maxDistance;

        private PlayerActor player;
        private Collider2D playerShape;
        public override void OnStart()
        {
            base.OnStart();
            // The game mode must be a BattleMode; otherwise the as-cast gives null and this line
            // throws.
            player = (Global.GameMode as BattleMode).Player;
            playerShape = player.GetComponent<Collider2D>();
        }

        public override TaskStatus OnUpdate()
        {
            Vector3 dir = (player.transform.position - Owner.transform.position).normalized;
            var hit = Physics2D.Raycast(Owner.transform.position + (Vector3) RayOffset, dir, maxDistance.Value,
                BlockingLayers);
            // A hit on any other collider means the view is blocked. No hit at all also fails,
            // which covers a player beyond maxDistance or a player whose layer is not in
            // BlockingLayers.
            if (hit.collider != null)
            {
                if (hit.collider != playerShape)
                    return TaskStatus.Failure;
                return TaskStatus.Success;
            }

            return TaskStatus.Failure;
        }

        public override void OnDrawGizmos()
        {
            // The player is cached only in OnStart, so before the task starts no ray is drawn.
            if (player)
            {
                Vector3 dir = (player.transform.position - Owner.transform.position).normalized;

                Gizmos.color = Color.yellow;
                Gizmos.DrawRay(Owner.transform.position, dir * maxDistance.Value);
            }
        }
    }
}
