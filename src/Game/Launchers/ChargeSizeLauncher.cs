/*
 * Scales the inner launcher's shot by charge before each attack. Size and damage are the player's
 * size and damage stats plus curve values at the charge fraction. The spread angle comes straight
 * from SpreadCurve, which requires the inner Launcher to be a SpreadBulletLauncher.
 */
using System.Collections;
using Sirenix.OdinInspector;
using UnityEngine;

namespace NEON.Game.Launchers
{
    public class ChargeSizeLauncher : ChargeBulletLauncher
    {
        [TabGroup("Charge")] public AnimationCurve SizeCurve;
        [TabGroup("Charge")] public AnimationCurve DamageCurve;
        [TabGroup("Charge")] public AnimationCurve SpreadCurve;

        public override IEnumerator _Attack(Vector2 dir, float chargePercent = 1f, float offset = 0)
        {
            // For example, a size stat of 1.2 and SizeCurve(0.5) = 0.3 give a size of 1.5.
            Launcher.BulletSize = (float)kBulletSize + SizeCurve.Evaluate(chargePercent);
            Launcher.Damage = (float)kBulletDamageMult + DamageCurve.Evaluate(chargePercent);
            Launcher.TemporalFactory = this.TemporalFactory;
            (Launcher as SpreadBulletLauncher).SeperateDegree = SpreadCurve.Evaluate(chargePercent);
            yield return Launcher._Attack(dir, chargePercent, offset);
        }

        public override bool CanFireWithPercentage(float percent)
        {
            return true;
        }
    }
}
