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
    /// <summary>
    /// Finds a point on a Ground surface next to empty space, plus a rotation matching the side it
    /// was found on.
    /// </summary>
    public class GetEmptyWallPosition : GetEmptyPosition
    {
        public SharedQuaternion Rotation;
        protected int Dir;

        public override void OnAwake()
        {
            base.OnAwake();
            // Props and destructables also stop the ray, so a spot behind them is rejected rather
            // than reached through them.
            layerMask = LayerMask.GetMask("Ground", "PhysicsProps", "Destructable");
        }

        protected Vector2 GetDirectionVector(int dir)
        {
            // The ray is cast along the returned vector; any other value gives zero.
            switch (dir)
            {
                //these are directions we want the wall to face, ie
                // direction -1 means direction facing to the right, wall would be coming from the left
                case -1: return Vector2.right;
                case 0: return Vector2.up;
                case 1: return Vector2.left;
                default: return Vector2.zero;
            }
        }

        protected override IEnumerator FindEmptySpot()
        {
            var shape = monster.shape as CircleCollider2D;

            var locationValid = false;
            var tries = 20;
            do
            {
                tryLocation = new Vector2(Random.Range(RoomBounds.min.x, RoomBounds.max.x),
                    Random.Range(RoomBounds.center.y - 2, RoomBounds.max.y));
                // A 0.1 probe only, since the result is the wall point, not this spot.
                if (!Physics2D.OverlapCircle(tryLocation, 0.1f,
                    layerMask)) //we found empty space, we're done
                {
                    // The integer Range excludes its max, so this gives -1, 0 or 1.
                    Dir = Random.Range(-1, 2); //left, up right. NOTE this is also constrained in the degree
                    var raycastHit = Physics2D.Raycast(tryLocation, GetDirectionVector(Dir), 100,
                        layerMask);
                    // The first thing the ray hits must be Ground.
                    if (raycastHit &&
                        raycastHit.collider.gameObject.layer ==
                        LayerMask.NameToLayer("Ground")) // position is valid path, we're done
                    {
                        // -1 gives 90, 0 gives 180 and 1 gives 270 degrees.
                        Rotation.Value = Quaternion.Euler(0, 0, 180 + Dir * 90);
                        locationValid = true;
                        Result.Value = raycastHit.point;
                    }
                }

                // Keeps OnUpdate reporting Running while the search is under way.
                status = TaskStatus.Running;
                yield return null;
            } while (!locationValid && tries-- >= 0);

            status = locationValid ? TaskStatus.Success : TaskStatus.Failure;
        }
    }
}
