/*
 * Serializable dictionary giving a particle system for each element Tag key.
 */
using System;
using NEON.Framework.GamePlay;
using UnityEngine;

namespace NEON.Game.Beams
{
    [Serializable]
    public class ElementParticleDict : Dict<Tag, ParticleSystem>
    {
    }
}
