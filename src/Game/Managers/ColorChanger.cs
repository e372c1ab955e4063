/*
 * Holds tuned gradients and durations for hit and teleport flashes. It plays a gradient over time
 * on a SpriteColorDelegate's DamageColor through a coroutine run by this service.
 */
using System.Collections;
using System.Collections.Generic;
using NEON.Framework;
using Sirenix.OdinInspector;
using UnityEngine;

namespace NEON.Game.Managers
{
    public class ColorChanger : Service
    {
        [TabGroup("OnHitActor")] public Gradient OnHitAlphaChange;

        [TabGroup("OnHitActor")] public Gradient OnHitCGradient;

        [TabGroup("OnHitDestructible")] public Gradient OnHitDesCGradient;
        [TabGroup("OnHitDestructible")] public float OnHitDesDuration;
        [TabGroup("OnHitActor")] public float OnHitDuration;

        [TabGroup("OnTeleport")] public float OnTeleportDuration;

        [TabGroup("OnTeleport")] public Gradient OnTeleportGradient;

        /// <summary>
        /// Returns at once and the tint plays over the following frames. Several calls on one
        /// target run side by side, each writing DamageColor every frame.
        /// </summary>
        public void ApplyColorGradientSprite(SpriteColorDelegate target, Gradient g, float duration)
        {
            StartCoroutine(ApplyGradSprite(target, g, duration));
        }

        private IEnumerator ApplyGradSprite(SpriteColorDelegate target, Gradient g, float duration)
        {
            var curTime = 0f;
            // A do-while loop, so the first frame is always evaluated. With duration 0.5 and 0.1 s
            // frames, t steps through 0.2, 0.4 … 1.0.
            do
            {
                curTime += Time.deltaTime;
                var t = curTime / duration;
                target.DamageColor = g.Evaluate(t);
                yield return 0;
            } while (target && curTime < duration);

            // The loop also stops when the target is destroyed, and then the target is left
            // untouched.
            if (!target)
                yield break;
            // Fully transparent black clears the tint once the gradient has finished.
            target.DamageColor = new Color(0, 0, 0, 0);
        }
    }
}
