/*
 * Action that succeeds when the shared actor variable holds an actor and fails when it is empty.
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
    public class MinionGetFollowActor : BehaviorDesigner.Runtime.Tasks.Action
    {
         public SharedActor SavedVariable;

         public override TaskStatus OnUpdate()
        {
            // Unity's object test also treats a destroyed actor as empty.
            if (!SavedVariable.Value)
            {
                return TaskStatus.Failure;
            }
             return TaskStatus.Success;
        }
    }
} // namespace Behaviors
#pragma warning restore 1591
