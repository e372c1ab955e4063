/*
 * Action that copies the owning NPActor's target position into a shared Vector3. The actor is
 * looked up once in OnAwake, OnStart does all the work and fixes the result, and OnUpdate only
 * reports that stored status, so the task ends on its first tick.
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
    public class GetTargetPosition : BehaviorDesigner.Runtime.Tasks.Action
    {
        protected NPActor mon;
        protected TaskStatus status = TaskStatus.Running;

        public BehaviorDesigner.Runtime.SharedVector3 TargetPosition;

        public override void OnAwake()
        {
            base.OnAwake();
            mon = transform.GetComponent<NPActor>();
        }

        public override void OnStart()
        {
            if (mon.GetTarget() == null)
            {
                status = TaskStatus.Failure;
                return;
            }

            TargetPosition.SetValue(mon.GetTargetPosition());
            status = TaskStatus.Success;
        }

        public override TaskStatus OnUpdate()
        {
            return status;
        }
    }
} // namespace Behaviors
#pragma warning restore 1591
