/*
 * Marks an object as belonging to one pool in PoolsManager and carries its lifetime. SetLifeSpan,
 * or a spawn with positive LifeSpan, hands it to the manager's timer, which despawns it and pushes
 * it back onto its stack. When its particle system stops, it despawns at once and pushes itself
 * back only when it has no lifespan.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sirenix.OdinInspector;
using UnityEngine;

namespace NEON.Framework
{
    public class Poolable : MonoBehaviour
    {
        [TabGroup("Poolable")]
        [DisableInPlayMode]
        public int PoolIndex = -1;
        private Stack<GameObject> _ps;

        [TabGroup("Poolable")]
        [InfoBox("如果 LifeSpan 设置为 0，那么物品将无法自动消失, 设置 LifeSpan 需要使用 SetLifeSpan() 方法。", InfoMessageType.Warning)]
        public float LifeSpan;

        [TabGroup("Poolable")]
        [DisableInPlayMode]
        public float TimeAlive;

        public bool LifeSpanEnded { get; set; }

        protected PoolsManager pool => Global.GetService<PoolsManager>();

        /// <summary>
        /// Stack of this object's pool, looked up through PoolIndex on first use and cached.
        /// </summary>
        private Stack<GameObject> Poolstack => _ps ?? (_ps = Global.GetService<PoolsManager>().PoolData.Pools[PoolIndex].stack);

        public virtual void Init(int poolindex)
        {
            if (poolindex < 0 || poolindex >= Global.GetService<PoolsManager>().PoolData.Pools.Count)
            {
                Debug.LogError("pool size invalid");
                return;
            }

            PoolIndex = poolindex;
        }

        /// <summary>
        /// Restarts the count and registers with the manager's timer; registering is skipped if the
        /// object is already being timed.
        /// </summary>
        public virtual void SetLifeSpan(float value)
        {
            LifeSpan = value;
            TimeAlive = 0f;
            pool.AddToPool(this);
        }

        public virtual void Despawn()
        {
            // Setting TimeAlive to LifeSpan makes a timed object expire on the manager's next
            // FixedUpdate, which then pushes it back onto its stack.
            TimeAlive = LifeSpan;
            gameObject.SetActive(false);
        }

        public virtual void OnSpawn()
        {
            LifeSpanEnded = false;
        }

        public void OnParticleSystemStopped()
        {
            Despawn();
            // A timed object is pushed by the manager's next FixedUpdate instead.
            if (LifeSpan <= 0) Poolstack.Push(gameObject);
        }

        public virtual void OnLifeSpanEnded()
        {
            LifeSpanEnded = true;
        }

        public virtual void OnAddedToPool()
        {
        }
    }
}
