/*
 * Forwards attacks to another launcher unchanged. Its own UpdateAttr does nothing, so the
 * forwarded launcher keeps whatever stats it already has.
 */
using System.Collections;
using NEON.Game.Managers;
using UnityEngine;

namespace NEON.Game.Launchers
{
    public class MinionSyncPlayerLauncher : Launcher
    {

        /// <summary>
        /// Must be set, because every attack call goes to it.
        /// </summary>
        public Launcher launcher;

        private void Start()
        {
            
        }
        public override void UpdateAttr()
        {
           
        }

        public override void Attack(Vector2 dir, float offset = 0)
        {
            launcher.Attack(dir, offset);
        }

        public override IEnumerator _Attack(Vector2 dir, float chargePercent = 1, float offset = 0)
        {
            // Forwards direction, charge and offset.
            yield return launcher._Attack(dir, chargePercent, offset);
        }
    }
}
