/*
 * Action that makes a minion stop following. It fails when the owner's Actor is not a MinionActor.
 * Otherwise it removes a FollowingMinionActor from the player's minions, turns following off, and
 * succeeds.
 */
using NEON.Game;
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using NEON.Framework;
using NEON.Game.GameModes;

namespace NEON.Behaviors
{
    [TaskCategory("NEON/Action")]
    public class StopFollow : Action
    {
        protected TaskStatus status = TaskStatus.Running;
        protected Actor mon;
        /// <summary>
        /// Looked up from the battle mode on each access rather than cached.
        /// </summary>
        protected PlayerActor player {
            get
            {
                return (Global.GameMode as BattleMode).Player;
            }
        }

        public override void OnAwake()
        {
            base.OnAwake();
            mon = Owner.GetComponent<Actor>();
        }


        public override void OnStart()
        {
            MinionActor mn = mon as MinionActor;
            if (mn == null)
            {
                status = TaskStatus.Failure;
                return;
            }

            // Removal from the player applies only to the FollowingMinionActor subtype; other
            // minions just have following turned off below.
            FollowingMinionActor minion = mon as FollowingMinionActor;
            if(minion != null)
            {
                player.RemoveMinion(minion, false);
            }
            

            mn.SetFollow(false);
            status = TaskStatus.Success;
        }

        public override TaskStatus OnUpdate()
        {
            return status;
        }
    }
}
