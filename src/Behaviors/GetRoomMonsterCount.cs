/*
 * Writes the number of monsters in the player's current room to a shared int. It can count all
 * monsters or only active ones.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using NEON.Framework;
using NEON.Game;
using NEON.Game.GameModes;
using UnityEngine;

namespace NEON.Behaviors
{
    public class GetRoomMonsterCount : Action
    {
        private TaskStatus status = TaskStatus.Running;
        public SharedBool aliveOnly = false;
        public SharedInt SavedVariable;

        public override void OnStart()
        {
            // The room comes from the player, not from the monster running the task.
            var r = (Global.GameMode as BattleMode).Player.CurrentRoom;
            // With no current room, nothing is written and the task fails.
            if (!r)
            {
                Debug.Log("Monster cannot find parent room");
                status = TaskStatus.Failure;
                return;
            }

            status = TaskStatus.Success;
            // aliveOnly selects ActiveMonsterCount; otherwise the total MonsterCount is used.
            SavedVariable.Value = aliveOnly.Value ? r.ActiveMonsterCount : r.MonsterCount;
        }

        public override TaskStatus OnUpdate()
        {
            return status;
        }
    }
}
