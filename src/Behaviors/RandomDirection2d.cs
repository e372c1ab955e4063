/*
 * Action that writes a random direction into each bound output and succeeds if it wrote at least
 * one, failing when neither is shared.
 */
using System;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;


#pragma warning disable 1591

namespace NEON.Behaviors
{
    public class RandomDirection2d : BehaviorDesigner.Runtime.Tasks.Action
    {
        public BehaviorDesigner.Runtime.SharedVector2 saveVec2;
        public BehaviorDesigner.Runtime.SharedVector3 saveVec3;
        private bool saved;

        public override void OnStart()
        {
            base.OnStart();
            saved = false;
            if (saveVec2.IsShared)
            {
                // A point inside the circle, so its length can be anything up to 1.
                saveVec2.Value = UnityEngine.Random.insideUnitCircle;
                saved = true;
            }

            if(saveVec3.IsShared)
            {
                // Integer Range gives whole degrees 0 to 359, rotating (1,0,0) in the XY plane to
                // a unit vector.
                saveVec3.Value = Quaternion.Euler(0, 0, UnityEngine.Random.Range(0, 360)) * Vector3.right;
                saved = true;
            }
        }

        public override TaskStatus OnUpdate()
        {
            return saved ? TaskStatus.Success : TaskStatus.Failure;
        }
    }
} // namespace Behaviors
#pragma warning restore 1591
