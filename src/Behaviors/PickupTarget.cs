/*
 * Action that makes the actor pick up its current target: if the target has a Pickup component,
 * Interact is called with the actor, the target is cleared and the task succeeds; no target or no
 * Pickup fails. OnStart fixes the result and OnUpdate reports it.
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
    public class PickupTarget : BehaviorDesigner.Runtime.Tasks.Action
    {
        protected NPActor mon;
        protected TaskStatus status;

        protected PlayerActor player => (Global.GameMode as BattleMode).Player;

        public override void OnAwake()
        {
            mon = transform.GetComponent<NPActor>();
            base.OnAwake();
        }

        public override void OnStart()
        {
            if (mon.GetTarget() == null)
            {
                status = TaskStatus.Failure;
                return;
            }

            var target = mon.GetTarget()?.GetComponent<Pickup>();
            if (target != null)
            {
                target.Interact(mon);
                // Cleared so GetTarget no longer returns the item just picked up.
                mon.SetTarget(null);
                status = TaskStatus.Success;
                return;
            }

            status = TaskStatus.Failure;
        }

        public override TaskStatus OnUpdate()
        {
            return status;
        }
    }
} // namespace Behaviors
#pragma warning restore 1591
