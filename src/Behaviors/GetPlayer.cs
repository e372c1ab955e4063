/*
 * Stores the current battle player in a tree variable, and fails if there is none.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using NEON.Framework;
using NEON.Game;
using NEON.Game.GameModes;
using UnityEngine;

namespace NEON.Behaviors
{
    /// <summary>
    /// Wraps Actor as a serializable shared variable type, so tasks can pass actors through the
    /// tree.
    /// </summary>
    [System.Serializable]
    public class SharedActor : SharedVariable<Actor>
    {
    }

    public class GetPlayer : Action
    {
        public SharedActor playerVariable;

        public override TaskStatus OnUpdate()
        {
            var player = (Global.GameMode as BattleMode).Player;
            // Unity's bool conversion also treats a destroyed player as missing.
            if (!player)
                return TaskStatus.Failure;
            playerVariable.Value = player;
            return TaskStatus.Success;
        }
    }
}
