/*
 * Action that stores in StoreValue the vector from the owner to the player and succeeds in the
 * same start.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using NEON.Game;
using NEON.Framework;
using NEON.Game.GameModes;

namespace NEON.Behaviors
{
    [TaskCategory("NEON/Attack")]
    public class SnakeHeadFaceToPlayer : Action
    {
        public SharedVector3 StoreValue;

        private TaskStatus status = TaskStatus.Running;



        protected NPActor monster
        {
            get { return Owner.GetComponent<NPActor>(); }
        }

        public override void OnStart()
        {
            

            status = TaskStatus.Success;

            // The length is kept: a player 3 units to the right of the owner gives (3,0,0), not a
            // unit vector.
            Vector3 dir = (Global.GameMode as BattleMode).Player.transform.position - transform.position;

            StoreValue.SetValue(dir);


        }

        public override TaskStatus OnUpdate()
        {
            return status;
        }

        
        
    }
}
