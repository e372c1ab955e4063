/*
 * Gun that copies the player's firing. After the base Start finishes, it subscribes to the event
 * hub's shooting, stop-shooting and aiming events, and it removes the same handlers on destroy so
 * a destroyed gun is no longer called.
 */
using System.Collections;
using NEON.Framework;
using NEON.UnityExtensions;
using UnityEngine;

namespace NEON.Game
{
    public class MinionGun : Gun
    {
        public float StaticRPM;

        protected override IEnumerator shootingInterval()
        {
            // Fixed rate: 120 RPM waits 0.5 seconds between shots.
            yield return new WaitForSeconds(60 / StaticRPM);
        }

        protected override IEnumerator Start()
        {
            yield return base.Start();

            var evtHub = Global.GetService<EventHub>();

            evtHub.OnPlayerShooting += Fire;
            evtHub.OnPlayerStopShooting += StopFire;
            evtHub.OnPlayerAiming += OnAiming;
        }


        private void OnAiming(Vector2 dir)
        {
            Direction = dir;
            FirepointBone.SetDirection2D(dir);
        }

        private void OnDestroy()
        {
            var evtHub = Global.GetService<EventHub>();
            evtHub.OnPlayerShooting -= Fire;
            evtHub.OnPlayerStopShooting -= StopFire;
            evtHub.OnPlayerAiming -= OnAiming;
        }
    }
}
