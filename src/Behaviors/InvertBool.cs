/*
 * Action that flips a shared bool in place and succeeds.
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
    public class InvertBool : BehaviorDesigner.Runtime.Tasks.Action
    {
        public BehaviorDesigner.Runtime.SharedBool BoolValue;
        public override TaskStatus OnUpdate()
        {
            // A field not bound to a tree variable fails and is left unchanged, since flipping it
            // would affect only this task.
            if (!BoolValue.IsShared)
            {
                return TaskStatus.Failure;
            }

            BoolValue.Value = (!BoolValue.Value);
            return TaskStatus.Success;
        }
    }
} // namespace Behaviors
#pragma warning restore 1591
