/*
 * Drives a gun-charging effect. The color setter retints child particle systems and an optional
 * SpriteColorDelegate. The progress property sends its value to the Animator's "progress" float.
 */
using UnityEngine;

namespace NEON.Game
{
    public class GunChargingFx : GunpointEffect
    {
        public void SetColor(Color val) => color = val;

        /// <summary>
        /// Editing _color in the inspector calls SetColor, which passes the value through the color
        /// setter.
        /// </summary>
        [Sirenix.OdinInspector.OnValueChanged("SetColor")]
        public Color _color = Color.white;

        public override Color color
        {
            set
            {
                foreach (var ps in GetComponentsInChildren<ParticleSystem>(true))
                {
                    // Only systems whose start color is one constant color are retinted; other
                    // start-color modes keep their authored colors.
                    if (ps.main.startColor.mode == ParticleSystemGradientMode.Color)
                    {
                        var main = ps.main;
                        main.startColor = value;
                    }
                }

                if (this.TryGetComponentInChildren<SpriteColorDelegate>(out var scd))
                {
                    scd.BaseColor = value;
                }
            }
        }

        [System.NonSerialized] public GameObject prefab;

        private Animator anim;

        protected override void Awake()
        {
            base.Awake();
            anim = GetComponent<Animator>();
        }

        private float _progress = 0;

        public float progress
        {
            get => _progress;

            set
            {
                // Looks up the Animator if progress is set before Awake has run.
                if (!anim)
                {
                    Awake();
                }

                // Skips the Animator write when the value has not changed.
                if (value == _progress)
                {
                    return;
                }

                anim.SetFloat(Progress, value);

                _progress = value;
            }
        }

        private static readonly int Progress = Animator.StringToHash("progress");
    }
}
