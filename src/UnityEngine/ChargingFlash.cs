/*
 * A gunpoint effect that copies its progress value into a float parameter of a child Animator
 * every frame, and applies its color through a child SpriteColorDelegate.
 */
using System;
using Sirenix.OdinInspector;
using UnityEngine;
using Object = UnityEngine.Object;

namespace UnityEngine
{
    public class ChargingFlash : GunpointEffect
    {
        private Animator _anim;
        /// <summary>
        /// Searches children on first use, including inactive ones, and caches the result, so later
        /// frames skip the lookup.
        /// </summary>
        private Animator anim
        {
            get
            {
                if (_anim == null)
                {
                    _anim = GetComponentInChildren<Animator>(true);
                }
                return _anim;
            }
        }

        public string AnimatorProgressKey;

        /// <summary>
        /// Shown in the inspector as a bar from 0 to 1 and passed unchanged to the Animator under
        /// AnimatorProgressKey.
        /// </summary>
        [ProgressBar(0f, 1f, 0.15f, 0.47f, 0.74f)]
        public float progress;

    
        public override Color color
        {
            set
            {
                NEON.Game.SpriteColorDelegate scd;
                // If no delegate is found, the color is dropped; particle colors are not touched
                // here.
                if (this.TryGetComponentInChildren<NEON.Game.SpriteColorDelegate>(out scd, false))
                {
                    scd.BaseColor = value;
                }
            }
        }


        void Update()
        {
            anim.SetFloat(AnimatorProgressKey, progress);
        }
    }
}
