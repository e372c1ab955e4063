/*
 * Stores whether the player is to the right of this object, with an option to invert the answer.
 * It always succeeds.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using NEON.Framework;
using NEON.Game;
using NEON.Game.GameModes;
using UnityEngine;

namespace NEON.Behaviors
{
    public class GetPlayerIsRight : Action
    {
        private TaskStatus status = TaskStatus.Running;
        public bool RevertDirection = false;
        public SharedBool StoreValue;
        
        protected NPActor monster => Owner.GetComponent<NPActor>();

        public override void OnStart()
        {
            status = TaskStatus.Success;
            // An equal x counts as right because of the >= test.
            var isRight = ((Global.GameMode as BattleMode).Player.transform.position - transform.position).x >= 0;
            if (RevertDirection)
                isRight = !isRight;
            // With RevertDirection set, the stored value means "player is left or level".
            StoreValue.SetValue(isRight);
        }

        public override TaskStatus OnUpdate()
        {
            return status;
        }
    }
}
