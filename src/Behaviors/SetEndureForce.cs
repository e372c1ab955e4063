/*
 * Action that copies a shared bool into the Mover's EndureSuddenForce on each update, failing when
 * the object has no Mover.
 */
using System;
using BehaviorDesigner.Runtime.Tasks;
using NEON.Game;
using NEON.Game.GameModes;
using NEON.Framework;
using UnityEngine;


#pragma warning disable 1591

namespace NEON.Behaviors
{
    public class SetEndureForce : BehaviorDesigner.Runtime.Tasks.Action
    {
        public BehaviorDesigner.Runtime.SharedBool ShouldEndureForce;

        public override TaskStatus OnUpdate()
        {
            // Looked up on every update rather than cached.
            var mover = GetComponent<Mover>();
            if(mover)
            {
                mover.EndureSuddenForce = ShouldEndureForce.Value;
                return TaskStatus.Success;
            }
            return TaskStatus.Failure;
        }
    }
} // namespace Behaviors
#pragma warning restore 1591
