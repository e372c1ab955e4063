/*
 * Returns a particle object to its stack when its system stops or the object is disabled. inPool
 * is cleared on enable and set on return, which keeps the object from being pushed twice when both
 * events fire.
 */
using System.Collections.Generic;
using UnityEngine;

namespace NEON.Framework
{
    public class PooledParticle : MonoBehaviour
    {
        public ParticleSystem OriginalPrefab;
        public ParticleSystem particle;
        public int PoolIndex;
        public Transform PoolRoot;
        public Stack<PooledParticle> Stack;
        public int VariantIndex;
        public bool inPool = true;

        public void OnParticleSystemStopped()
        {
            ReturnToPool();
        }

        private void OnDisable()
        {
            ReturnToPool();
        }

        public void ReturnToPool()
        {
            // When the object was active, this triggers OnDisable, which re-enters this method and
            // does the push; the outer call then finds inPool set and stops.
            gameObject.SetActive(false);
            transform.localScale = Vector3.one;
            if (inPool) return;
            Stack.Push(this);
            inPool = true;
        }

        private void OnEnable()
        {
            inPool = false;
        }

        public void Stop()
        {
            particle.Stop();
            particle.Clear();
        }
    }
}
