/*
 * Finds the ground point straight below a given x, level with this object, and saves it as a
 * strike location.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

namespace NEON.Behaviors
{
    public class GetLightningStrikeLocation : Action
    {
        public SharedFloat xPosition;
        public SharedVector3 SavedPosition;
        public LayerMask CheckLayer;

        public override TaskStatus OnUpdate()
        {
            // A mask of 0 means no layer was chosen, so it defaults to Ground.
            if (CheckLayer == 0)
            {
                CheckLayer = LayerMask.GetMask("Ground");
            }

            // Fails unless SavedPosition is bound to a named, non-dynamic tree variable to receive
            // the result.
            if (SavedPosition.IsNone || SavedPosition.IsDynamic)
            {
                return TaskStatus.Failure;
            }

            // checks the ground hit position
            RaycastHit2D rh =
                Physics2D.Raycast(new Vector2(xPosition.Value, transform.position.y), Vector2.down, 100, CheckLayer);
            // A miss leaves distance at 0, so a miss is treated as failure. A hit exactly at the
            // ray's origin also has distance 0 and is treated the same way.
            if (rh.distance == 0) return TaskStatus.Failure;
            // sets the position
            SavedPosition.Value = rh.point;
            return TaskStatus.Success;
        }
    }
}
