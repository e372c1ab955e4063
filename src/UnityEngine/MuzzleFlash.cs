/*
 * A gunpoint effect that applies one color to its particles and its sprite delegate. When fired,
 * it activates itself and raises an event assigned in the inspector.
 */
using System;
using NEON.Game;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.Events;
using Object = System.Object;

namespace UnityEngine
{
    public class MuzzleFlash : GunpointEffect
    {
        /// <summary>
        /// Inspector edits call SetColor, so the new color shows at once.
        /// </summary>
        [OnValueChanged("SetColor")]
        public Color _color = Color.white;
        public UnityEvent OnTriggered;

        [NonSerialized] public GameObject prefab;

        public override Color color
        {
            set
            {
                // Queries the children each time instead of using the parts array, so setting the
                // color does not depend on Awake having run.
                foreach (ParticleSystem ps in GetComponentsInChildren<ParticleSystem>(true))
                {
                    // Only single-color start colors are replaced; gradient modes keep their
                    // authored colors.
                    if (ps.main.startColor.mode == ParticleSystemGradientMode.Color)
                    {
                        ParticleSystem.MainModule main = ps.main;
                        main.startColor = value;
                    }
                }

                SpriteColorDelegate scd;
                if (this.TryGetComponentInChildren(out scd, true))
                {
                    scd.BaseColor = value;
                }
            }
        }

        public void SetColor(Color val) => color = val;

        public void Fire()
        {
            // Activation happens before the event, so listeners see an active object.
            gameObject.SetActive(true);
            OnTriggered.Invoke();
        }
    }
}
