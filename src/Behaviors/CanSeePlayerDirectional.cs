/*
 * Conditional that looks for the player along a fixed direction instead of straight at the player,
 * mirroring that direction when the owner's MonsterActor faces left. The forward ray starts at the
 * owner's position plus RayOffset. When CanSeePlayerAtBack is set and the forward ray does not end
 * on the player, a second ray is cast the opposite way from the owner's position. Success means
 * the deciding ray's first collider on BlockingLayers is the player's, and OnStart must run first
 * to cache that collider.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using NEON.Framework;
using NEON.Game;
using NEON.Game.GameModes;
namespace NEON.Behaviors
{
    public class CanSeePlayerDirectional : Conditional
    {
        public LayerMask BlockingLayers;
        public Vector2 RayOffset;
        /// <summary>
        /// Given in facing-right terms, and only its x is mirrored: (1, 0.5) becomes (-1, 0.5) for
        /// a left-facing owner.
        /// </summary>
        public SharedVector2 CheckDirection;
        public SharedFloat maxDistance;
        /// <summary>
        /// 是否能追踪玩家从背后
        /// </summary>
        public bool CanSeePlayerAtBack;
        /// <summary>
        /// 追踪后的距离
        /// </summary>
        public SharedFloat maxBackDistance;

        private PlayerActor player;
        private Collider2D playerShape;
        public override void OnStart()
        {
            base.OnStart();
            player = (Global.GameMode as BattleMode).Player;
            playerShape = player.GetComponent<Collider2D>();
        }

        public override TaskStatus OnUpdate()
        {
            var actorDir = CheckDirection.Value.normalized;
            // Owner must carry a MonsterActor, since it is read here without a null check.
            actorDir.x = Owner.GetComponent<MonsterActor>().isFacingRight ? actorDir.x : -actorDir.x;
            var hit = Physics2D.Raycast(Owner.transform.position + (Vector3)RayOffset, actorDir, maxDistance.Value, BlockingLayers);
            if (!CanSeePlayerAtBack)//是否能从背后追踪玩家
            {
                if (hit.collider != null)
                {
                    if (hit.collider != playerShape)
                        return TaskStatus.Failure;
                    return TaskStatus.Success;
                }
            }
            else
            {
                //可以从背后追踪玩家
                if (hit.collider != null)
                {
                    // A forward hit on the player ends the check at once; only a forward hit on
                    // something else goes on to test behind.
                    if (hit.collider == playerShape)//射线发射的圆圈范围内，碰到玩家
                        return TaskStatus.Success;
                    //射线发射的圆圈范围内，没碰到玩家，反方向追踪，即背后
                    actorDir.x = -actorDir.x;
                    //反方向发射射线，射线范围可能有所不同
                    hit = Physics2D.Raycast(Owner.transform.position, actorDir, maxBackDistance.Value > 0 ? maxBackDistance.Value : maxDistance.Value, BlockingLayers);
                    // The backward ray uses maxBackDistance only when it is above zero, else
                    // maxDistance. For example, 0 falls back to maxDistance and 3 gives a 3-unit
                    // reach. Any blocker or an empty ray fails.
                    if (hit.collider != playerShape)//背后有障碍物
                        return TaskStatus.Failure;
                    //背后有玩家
                    return TaskStatus.Success;
                }
                //射线发射的圆圈范围内，没碰到玩家，反方向追踪，即背后
                actorDir.x = -actorDir.x;
                //反方向发射射线，射线范围可能有所不同
                hit = Physics2D.Raycast(Owner.transform.position, actorDir, maxBackDistance.Value > 0 ? maxBackDistance.Value : maxDistance.Value, BlockingLayers);
                // Reached when the forward ray hit nothing, so with back tracking on, an empty
                // view ahead still leads to the backward check.
                if (hit.collider != playerShape)//背后有障碍物
                    return TaskStatus.Failure;
                //背后有玩家
                return TaskStatus.Success;
            }
            // Only the front-only mode gets here, when its forward ray hit nothing.
            return TaskStatus.Failure;
        }

        public override void OnDrawGizmos()
        {
            var actorDir = CheckDirection.Value.normalized;
            actorDir.x = Owner.GetComponent<MonsterActor>().isFacingRight ? actorDir.x : -actorDir.x;
            Gizmos.color = Color.yellow;
            // Draws just the forward ray, from the owner's position, at maxDistance length.
            Gizmos.DrawLine(Owner.transform.position, (Vector3)((Vector2)Owner.transform.position + actorDir * maxDistance.Value));
        }
    }
}
