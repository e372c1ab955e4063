using System;
using System.Collections.Generic;
using NEON.Framework;
using UnityEngine;

namespace NEON.Game.Managers
{
    /// <summary>
    /// Pools of particle effects by id and variant: Effects[id] lists the prefabs of its variants.
    /// An effect goes back to its pool when its particles stop or it is disabled.
    /// </summary>
    public class ParticlePool : Service
    {
        [Serializable]
        public class Variants
        {
            public List<ParticleSystem> Prefabs = new List<ParticleSystem>();
        }

        public List<Variants> Effects = new List<Variants>();

        private readonly Dictionary<(int, int), Stack<PooledParticle>> pools = new Dictionary<(int, int), Stack<PooledParticle>>();

        /// <summary>
        /// Takes an effect from its pool, or makes one, and plays it at pos.
        /// </summary>
        public PooledParticle SpawnAt(Vector3 pos, int id, int variant)
        {
            if (!pools.TryGetValue((id, variant), out var stack))
                pools[(id, variant)] = stack = new Stack<PooledParticle>();
            PooledParticle effect = null;
            while (!effect && stack.Count > 0)
                effect = stack.Pop();
            if (!effect)
                effect = Create(id, variant, stack);
            effect.transform.position = pos;
            effect.gameObject.SetActive(true);
            effect.particle.Play();
            return effect;
        }

        private PooledParticle Create(int id, int variant, Stack<PooledParticle> stack)
        {
            var prefab = Effects[id].Prefabs[variant];
            var particle = Instantiate(prefab, transform);
            var main = particle.main;
            main.stopAction = ParticleSystemStopAction.Callback;
            var effect = particle.GetOrAddComponent<PooledParticle>();
            effect.OriginalPrefab = prefab;
            effect.particle = particle;
            effect.PoolIndex = id;
            effect.VariantIndex = variant;
            effect.PoolRoot = transform;
            effect.Stack = stack;
            return effect;
        }
    }
}
