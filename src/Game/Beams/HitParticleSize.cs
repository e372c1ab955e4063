/*
 * Serializable pairing of a hit particle system with a scale value.
 */
using System;
using UnityEngine;

namespace NEON.Game.Beams
{
    [Serializable]
    public struct HitParticleSize
    {
        public float scale;
        public ParticleSystem Particle;
    }
}
