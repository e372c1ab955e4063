/*
 * Searches for an open spot in a ring around the player, using the parent's clearance test and try
 * limit. It draws the last candidate and the chosen result as gizmos.
 */
using System.Collections;
using System.Collections.Generic;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using NEON.Framework;
using NEON.Game;
using NEON.Game.GameModes;
using UnityEngine;

namespace NEON.Behaviors
{
    public class GetEmptyPositionAroundPlayer : GetEmptyPosition
    {
        public SharedFloat MaxDistance = 10, MinDistance = 3;

        protected override IEnumerator FindEmptySpot()
        {
            var shape = monster.shape as CircleCollider2D;

            var locationValid = false;
            var tries = 20;

            do
            {
                var sideOffset = Random.insideUnitCircle.normalized;
                // Example: with the defaults, a point lies 3 to 10 units from the player in a
                // random direction.
                tryLocation = sideOffset * Random.Range(MinDistance.Value, MaxDistance.Value) + // main position
                              ((Vector2) (Global.GameMode as BattleMode).Player.transform.position);// sub offset

                // The point must still be inside the room edge, so a player near a wall limits the
                // usable part of the ring.
                if (!Physics2D.OverlapCircle(tryLocation, shape.radius, layerMask) &&
                    RoomEdge.OverlapPoint(tryLocation)) //we found empty space, we're done
                {
                    locationValid = true;
                    Result.Value = tryLocation;
                }

                yield return null;
            } while (!locationValid && tries-- >= 0);

            status = locationValid ? TaskStatus.Success : TaskStatus.Failure;
        }

        public override void OnDrawGizmos()
        {
            // Any exception, such as monster not yet being set, is swallowed so gizmo drawing
            // never throws.
            try
            {
                Gizmos.DrawWireSphere(tryLocation, ((CircleCollider2D)monster.shape).radius);
                // The last candidate draws in the current color and the result in green, then
                // white is set again for later gizmos.
                Gizmos.color = Color.green;
                Gizmos.DrawWireSphere(Result.Value, ((CircleCollider2D)monster.shape).radius);
                Gizmos.color = Color.white;
            }
            catch (System.Exception)
            {
            }
        }
        
    }
}
