/*
 * Fires an inner Launcher only at full charge and passes it this launcher's one-shot bullet
 * factory. UpdateAttr refreshes the inner launcher's stats and core-gun flag before its own.
 */
using System.Collections;
using Sirenix.OdinInspector;

namespace NEON.Game.Launchers
{
    public class ChargeBulletLauncher : BulletLauncher
    {
        [TabGroup("Charge")] public Launcher Launcher;

        public override void UpdateAttr()
        {
            Launcher.UpdateAttr();
            Launcher.IsCoreGun = true;
            base.UpdateAttr();
        }

        public override IEnumerator _Attack(UnityEngine.Vector2 dir, float chargePercent = 1f, float offset = 0)
        {
            if (CanFireWithPercentage(chargePercent))
            {
                Launcher.TemporalFactory = this.TemporalFactory;
                yield return Launcher._Attack(dir, chargePercent, offset);
            }
        }

        /// <summary>
        /// Charge is a fraction, so 1 or more fires and 0.99 does not.
        /// </summary>
        public override bool CanFireWithPercentage(float percent)
        {
            return percent >= 1f;
        }

    }
}
