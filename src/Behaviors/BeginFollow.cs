/*
 * Behavior-tree action that puts its owner into follow mode once. A minion is set to follow, a
 * following minion is also added to the player's minions, and any other actor makes the task fail;
 * OnStart decides the result and OnUpdate only reports it.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;
using NEON.Game.GameModes;
using NEON.Game;

namespace NEON.Behaviors
{
    public class BeginFollow : Action
    {
        protected Actor mon;
        protected TaskStatus status = TaskStatus.Running;
        
        public override void OnAwake()
        {
            base.OnAwake();
            mon = transform.GetComponent<Actor>();
        }

        public override void OnStart()
        {
            if (!(mon is MinionActor self))
            {
                status = TaskStatus.Failure;
                return;
            }

            if (mon is FollowingMinionActor follower)
            {
                player.AddMinion(follower);
            }
            
            self.SetFollow(true);
            status = TaskStatus.Success;
        }

        public override TaskStatus OnUpdate()
        {
            return status;
        }

        /// <summary>
        /// Casts the global game mode to BattleMode, so this only works during a battle.
        /// </summary>
        protected PlayerActor player => ((BattleMode)Framework.Global.GameMode).Player;
    }
}
