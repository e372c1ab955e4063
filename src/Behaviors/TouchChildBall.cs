/*
 * Conditional that succeeds when the owner's circle overlaps any non-null ball in the tree's
 * ChildBallList variable, comparing center distance with summed radii instead of querying physics.
 */
using UnityEngine;
using System.Collections.Generic;

namespace NEON.Behaviors
{
    public class TouchChildBall : BehaviorDesigner.Runtime.Tasks.Conditional
    {
        protected Collider2D shape;
        private BehaviorDesigner.Runtime.BehaviorTree _BehaviorTree;
        private List<GameObject> ChildBallList;

        public override void OnAwake()
        {
            _BehaviorTree = Owner.GetComponent<BehaviorDesigner.Runtime.BehaviorTree>();
            shape = Owner.GetComponent<Collider2D>();
            // The list is fetched only here, so if the variable later holds a different list, this
            // task keeps checking the old one.
            ChildBallList = (List<GameObject>)_BehaviorTree.GetVariable("ChildBallList").GetValue();
        }

        public override BehaviorDesigner.Runtime.Tasks.TaskStatus OnUpdate()
        {
            if (ChildBallList == null || ChildBallList.Count <= 0)
            {
                return BehaviorDesigner.Runtime.Tasks.TaskStatus.Failure;
            }

            for (int i = 0; i < ChildBallList.Count; i++)
            {
                if (ChildBallList[i] == null)
                {
                    continue;
                }
                CircleCollider2D tempShape= ChildBallList[i].GetComponent<CircleCollider2D>();

                // Radii 0.5 and 0.3 touch when centers are under 0.8 apart; radii and offsets are
                // used without transform scale or rotation.
                float distance = (shape as CircleCollider2D).radius + tempShape.radius;
                if (Vector2.Distance((Vector2)tempShape.transform.position + tempShape.offset, (Vector2)shape.transform.position + shape.offset) < distance)
                {
                    return BehaviorDesigner.Runtime.Tasks.TaskStatus.Success;
                }
            }

            return BehaviorDesigner.Runtime.Tasks.TaskStatus.Failure;
        }

    }
}
