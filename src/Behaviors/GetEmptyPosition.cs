/*
 * Looks for a random open spot in the upper part of the room, trying one spot per frame, and
 * writes it to Result. A spot counts as open when a circle the size of the monster touches no
 * Ground collider and the point lies inside the room-edge collider. The task reports Running until
 * the coroutine settles on Success or Failure.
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
    //This is used for Drop Attack only, all other AOE attacks use AOE object indicator
    public class GetEmptyPosition : Action
    {
        protected Animator anim;
        protected LayerMask layerMask;
        protected MonsterActor monster;
        protected Bounds RoomBounds;
        protected BoxCollider2D RoomEdge;
        public SharedVector3 Result = Vector3.zero;
        protected TaskStatus status;
        protected Vector2 tryLocation;

        public override void OnAwake()
        {
            // The room bounds are cached here, so later searches use the room's size as it was at
            // awake time.
            RoomEdge = Owner.GetComponentInParent<RoomMB>().RoomEdge;
            RoomBounds = RoomEdge.bounds;
            monster = GetComponent<MonsterActor>();
            layerMask = LayerMask.GetMask("Ground");
        }

        protected virtual IEnumerator FindEmptySpot()
        {
            // The monster's shape must be a CircleCollider2D, because its radius sets the
            // clearance test.
            var shape = monster.shape as CircleCollider2D;

            var locationValid = false;
            var tries = 20;
            do
            {
                // x spans the whole room, while y runs from 2 units below the room's centre up to
                // its top.
                tryLocation = new Vector2(Random.Range(RoomBounds.min.x, RoomBounds.max.x),
                    Random.Range(RoomBounds.center.y - 2, RoomBounds.max.y));
               
                if (!Physics2D.OverlapCircle(tryLocation, shape.radius, layerMask) &&
                    RoomEdge.OverlapPoint(tryLocation)) //we found empty space, we're done
                {
                    locationValid = true;
                    Result.Value = tryLocation;
                }
                // Yielding spreads the search over frames, one candidate per frame.
                yield return null;
            } while (!locationValid && tries-- >= 0);

            status = locationValid ? TaskStatus.Success : TaskStatus.Failure;
        }

        public override void OnStart()
        {
            base.OnStart();
            // Result is cleared first, so on failure it holds zero rather than a spot from an
            // earlier run.
            Result.Value = Vector2.zero;
            status = TaskStatus.Running;
            StartCoroutine(FindEmptySpot());
        }

        public override TaskStatus OnUpdate()
        {
            return status;
        }
    }
}
