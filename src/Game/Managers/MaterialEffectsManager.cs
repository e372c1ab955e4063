using System.Collections.Generic;
using FMODUnity;
using NEON.Framework;
using UnityEngine;

namespace NEON.Game.Managers
{
    /// <summary>
    /// Impact effects per physics material. The row without a material serves the surfaces that
    /// have none or no row of their own.
    /// </summary>
    public class MaterialEffectsManager : Service
    {
        public List<PhysMatEffect> PhysMatEffects = new List<PhysMatEffect>();

        /// <summary>
        /// Plays the material's effect for the size at point, pointing along normal, and its sound.
        /// </summary>
        public void SpawnEffect(PhysicsMaterial2D mat, Vector2 point, Vector2 normal, int sizeIndex)
        {
            var row = PhysMatEffects.Find(r => r.Mat == mat);
            if (row.Effects == null)
                row = PhysMatEffects.Find(r => r.Mat == null);
            if (row.Effects == null || row.Effects.Count == 0)
                return;
            var effect = Global.GetService<ParticlePool>()
                .SpawnAt(point, row.Effects[Mathf.Min(sizeIndex, row.Effects.Count - 1)], 0);
            effect.transform.SetDirection2D(normal);
            if (!string.IsNullOrEmpty(row.soundFX))
                RuntimeManager.PlayOneShot(row.soundFX, point);
        }
    }
}
