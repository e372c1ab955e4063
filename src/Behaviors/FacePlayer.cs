/*
 * Turns the owning actor to face the player once per run. It succeeds when a player exists and
 * fails otherwise.
 */
using BehaviorDesigner.Runtime.Tasks;
using NEON.Framework;
using NEON.Game;
using NEON.Game.GameModes;
using UnityEngine;

namespace NEON.Behaviors
{
    public class FacePlayer : Action
    {
        protected Actor monsterActor;
        private PlayerActor player;
        private TaskStatus status = TaskStatus.Running;

        public override void OnAwake()
        {
            base.OnAwake();
            monsterActor = Owner.GetComponent<Actor>();
        }

        public override void OnStart()
        {
            // The player is looked up again on each start. Outside BattleMode the cast gives null,
            // so OnUpdate fails.
            player = (Global.GameMode as BattleMode)?.Player;
        }

        public override TaskStatus OnUpdate()
        {
            if (player)
            {
                // A player at exactly the same x counts as not right, so the actor faces left.
                monsterActor.isFacingRight = player.transform.position.x > transform.position.x;
                return TaskStatus.Success;
            }

            return TaskStatus.Failure;
        }
    }
}
