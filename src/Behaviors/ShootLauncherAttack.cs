/*
 * Attack action that fires a Launcher in a shared direction. OnStart looks for a launcher in the
 * children when none is assigned, then scales its damage by the game-state level. Attack sets the
 * status to Running, fires only when a launcher exists, and starts the base class's FinishTimer
 * coroutine in either case.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;
using NEON.Game.Launchers;
using NEON.Framework;

namespace NEON.Behaviors
{
    [TaskCategory("NEON/Attack")]
    public class ShootLauncherAttack : AttackAction
    {
        public SharedVector3 Direction;
        public Launcher Launcher;
        protected PlayerStateInt CurrentClipSize = "PlayerLevel";
        protected override bool EndsItself => true;



        public override void OnStart()
        {
            base.OnStart();
            if (Launcher == null)
            {
                Launcher = gameObject.GetComponentInChildren<Launcher>();
            }
            if (Launcher != null)
            {
                // Damage grows by 20% for each level above 1: level 1 gives 1.0, and level 4 gives
                // 1 + 0.2 * 3 = 1.6.
                Launcher.DamageMult = 1 + 0.2f * ((float)Global.Gamestate.attrs.Get("Level") - 1);
            }
        }

        protected override void Attack(int i = 0)
        {
            status = TaskStatus.Running;
            if (Launcher != null)
            {
                Launcher.Attack(Direction.Value, 0f);
            }

            StartCoroutine(FinishTimer());
        }
    }

    
}
