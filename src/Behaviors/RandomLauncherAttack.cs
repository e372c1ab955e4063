/*
 * ShootLauncherAttack variant that picks one Launcher among the object's children at random each
 * time the task starts. It scales that launcher's damage by the game-state Level, and Attack then
 * fires only that launcher.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using NEON.Framework;
using NEON.Game.Launchers;
using UnityEngine;

namespace NEON.Behaviors
{
    public class RandomLauncherAttack : ShootLauncherAttack
    {
        protected Launcher SelectLauncher;
        public override void OnStart()
        {
            base.OnStart();
            var launchers = gameObject.GetComponentsInChildren<Launcher>();
            // With no launchers, SelectLauncher keeps whatever it held before, which is null on
            // the first run.
            if (launchers == null || launchers.Length == 0)
                return;
            // The integer overload excludes the upper bound, so the index runs from 0 to Length -
            // 1.
            int rVal = Random.Range(0, launchers.Length);
            SelectLauncher = gameObject.GetComponentsInChildren<Launcher>()[rVal];
            // Each level above 1 adds 20 percent: Level 1 gives 1.0 and Level 3 gives 1.4.
            SelectLauncher.DamageMult = 1 + 0.2f * (float)(Global.Gamestate.attrs.Get("Level") - 1);
        }

        protected override void Attack(int i = 0)
        {
            this.status = TaskStatus.Running;
            if (SelectLauncher != null)
            {
                this.SelectLauncher.Attack(Direction.Value, 0f);
            }
            // The timer starts even when no launcher was fired.
            StartCoroutine(FinishTimer());
        }
    }
}
