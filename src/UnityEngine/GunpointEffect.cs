/*
 * Base class for gun muzzle effects. Awake caches every child particle system, including inactive
 * ones, so that SetFacing can flip them later. Subclasses decide how a color is applied.
 */
using UnityEngine;

namespace UnityEngine
{
    public abstract class GunpointEffect : MonoBehaviour
    {
        protected ParticleSystem[] parts;

        public abstract Color color { set; }

        public void SetFacing(bool faceRight)
        {
            foreach (ParticleSystem ps in parts)
            {
                if (ps.main.startRotation.mode == ParticleSystemCurveMode.Constant)
                {
                    ParticleSystem.MainModule main = ps.main;
                    // Facing left sets the start rotation to pi radians, a half turn. Other
                    // rotation modes keep their authored values.
                    main.startRotation = faceRight ? 0f : Mathf.PI;
                }
            }
        }

        protected virtual void Awake()
        {
            parts = GetComponentsInChildren<ParticleSystem>(true);
        }
    }
}
