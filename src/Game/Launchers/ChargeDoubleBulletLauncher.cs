/*
 * Splits firing by charge: below full charge it fires SecondLauncher, and at full charge it fires
 * the inherited Launcher, each taking this launcher's one-shot bullet factory. Because any charge
 * fires something, CanFireWithPercentage always allows the shot.
 */
using System.Collections;
using Sirenix.OdinInspector;
using UnityEngine;

namespace NEON.Game.Launchers
{
    public class ChargeDoubleBulletLauncher:ChargeBulletLauncher
    {
        [InfoBox("第二把枪是不充能使用的枪，数值固定，不可以build", InfoMessageType.Info)]
        [TabGroup("Charge")] public BulletLauncher SecondLauncher;
        
        
        
        /// <summary>
        /// Only SecondLauncher's core-gun flag is set here. Its UpdateAttr is not called, so its
        /// stats stay as set in the inspector, while the base refreshes the charged Launcher.
        /// </summary>
        public override void UpdateAttr()
        {
            SecondLauncher.IsCoreGun = true;
            base.UpdateAttr();
        }

        public override IEnumerator _Attack(Vector2 dir, float chargePercent = 1f, float offset = 0f)
        {
            if (chargePercent < 1f)
            {
                SecondLauncher.TemporalFactory = this.TemporalFactory;
                yield return SecondLauncher._Attack(dir, chargePercent, offset);
            }
            else
            {
                this.Launcher.TemporalFactory = this.TemporalFactory;
                yield return Launcher._Attack(dir, chargePercent, offset);
            }
            
        }

        public override bool CanFireWithPercentage(float percent)
        {
            return true;
        }
    }
}
