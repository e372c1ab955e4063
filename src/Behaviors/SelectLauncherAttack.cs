/*
 * Attack task that fires one chosen child Launcher rather than the base shooting, setting that
 * launcher's damage multiplier from the game state's Level attribute when the task starts.
 */
using NEON.Game.Launchers;
using UnityEngine;
namespace NEON.Behaviors
{
    public class SelectLauncherAttack : ShootLauncherAttack
    {
        public int SelectLauncherIndex;
        protected Launcher SelectLauncher;

        public override void OnStart()
        {
            base.OnStart();
            var launchers = gameObject.GetComponentsInChildren<Launcher>();
            if (launchers == null || launchers.Length == 0)
            {
                return;
            }

            // SelectLauncherIndex is one-based and clamped into range: 0 picks the first launcher,
            // and 7 with three launchers picks the third.
            if (SelectLauncherIndex < 1)
            {
                SelectLauncherIndex = 1;
            }

            if (SelectLauncherIndex > launchers.Length)
            {
                SelectLauncherIndex = launchers.Length;
            }

            SelectLauncher = gameObject.GetComponentsInChildren<Launcher>()[SelectLauncherIndex - 1];
            // Damage grows 20% per level above 1, so Level 3 gives 1 + 0.2 × 2 = 1.4.
            SelectLauncher.DamageMult = 1 + 0.2f * (float)(Framework.Global.Gamestate.attrs.Get("Level") - 1);
        }

        protected override void Attack(int i = 0)
        {
            status = BehaviorDesigner.Runtime.Tasks.TaskStatus.Running;
            if (SelectLauncher != null)
            {
                SelectLauncher.Attack(Direction.Value, 0f);
            }
            StartCoroutine(FinishTimer());
        }
    }
}
