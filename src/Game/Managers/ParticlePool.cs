using System;
using NEON.Framework;
using UnityEngine;

namespace NEON.Game.Managers
{
    /// <summary>
    /// Pools of particle effects by id and variant.
    /// </summary>
    public class ParticlePool : Service
    {
        public PooledParticle SpawnAt(Vector3 pos, int id, int variant)
        {
            throw new NotImplementedException("area F");
        }
    }
}
