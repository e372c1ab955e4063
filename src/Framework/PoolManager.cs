/*
 * Keeps prefab pools configured by a PoolConfig asset; each pool is addressed by its list index
 * and backed by a stack of inactive instances filled at startup. Spawn pops an instance, creating
 * one when the stack is empty, then places and activates it and starts its lifetime timer if it
 * has a LifeSpan. FixedUpdate advances the timers in a linked list; when one runs out it despawns
 * the object and pushes it back onto its pool's stack.
 */
using System.Collections.Generic;
using Sirenix.OdinInspector;
using UnityEngine;

namespace NEON.Framework
{
    [CreateAssetMenu(fileName = "PoolConfig", menuName = "Talrilix/Configs/Pool Config")]
    public class PoolConfig : ScriptableObject
    {
        public List<PoolConfigEntry> Pools;
    }

    [System.Serializable]
    public class PoolConfigEntry
    {
        public int InitialCount;
        public string note;
        public GameObject prefab;
        /// <summary>
        /// Filled at runtime by PoolsManager.Start, not stored in the asset.
        /// </summary>
        public Stack<GameObject> stack;
    }

    public class PoolsManager : Service
    {
        /// <summary>
        /// Objects whose lifetime is being counted; an object joins on spawn when its LifeSpan is
        /// positive, or through AddToPool, and leaves when its time runs out.
        /// </summary>
        private readonly LinkedList<Poolable> lifeSpanPool = new LinkedList<Poolable>();
        private LinkedListNode<Poolable> currentNode;
        private LinkedListNode<Poolable> nextNode;
        public PoolConfig PoolData;

        /// <summary>
        /// Waits for Global and one more frame before preloading, falling back to the PoolConfig
        /// data asset when none is assigned.
        /// </summary>
        private System.Collections.IEnumerator Start()
        {
            while (!Global.Instance)
            {
                yield return null;
            } 
 
            yield return null;
            if (PoolData == null)
            {
                PoolData = Global.GetDataAsset<PoolConfig>("PoolConfig");
            }
            for (int i = 0; i < PoolData.Pools.Count; i++)
            {
                var entry = PoolData.Pools[i];
                entry.stack = PreloadAllAtOnce(entry.prefab, entry.InitialCount, i);
            }
        }

        public GameObject Spawn(int id, Vector2 pos, bool asAwake = true)
        {
            // id is the pool's index in PoolData.Pools; an out-of-range id returns null instead of
            // throwing.
            if (id >= PoolData.Pools.Count || id < 0) return null;
            GameObject go = null;
            var entry = PoolData.Pools[id];
            Stack<GameObject> stack = entry.stack;
            if (stack.Count == 0)
                AddObjectToPool(entry.prefab, stack, id);
            go = stack.Pop();
            // A popped entry that compares equal to null, such as a destroyed instance, is
            // discarded and the spawn is tried again.
            if (go == null) return Spawn(id, pos, asAwake);
            go.transform.position = pos;
            go.transform.rotation = Quaternion.identity;
            go.SetActive(asAwake);
            var poolable = go.GetComponent<Poolable>();
            // Only objects with a positive LifeSpan are timed; TimeAlive is reset so a reused
            // instance starts its count from zero.
            if (poolable.LifeSpan > 0)
            {
                lifeSpanPool.AddLast(poolable);
                poolable.TimeAlive = 0;
            }

            poolable.OnSpawn();
            return go;
        }

        public void AddToPool(Poolable obj)
        {
            // Contains scans the list linearly; it keeps one object from being timed twice.
            if (lifeSpanPool.Contains(obj)) return;
            lifeSpanPool.AddLast(obj);
        }

        public T Spawn<T>(int id, float x = 0f, float y = 0f, bool asAwake = true) where T : Component
        {
            return Spawn<T>(id, new Vector2(x, y), asAwake);
        }

        public T Spawn<T>(int id, Vector2 pos, bool asAwake = true) where T : Component
        {
            var go = Spawn(id, pos, asAwake);
            if (go == null) return null;
            var com = go.GetComponent(typeof(T));
            return com as T;
        }

        private Stack<GameObject> PreloadAllAtOnce(GameObject prefab, int count, int poolid)
        {
            Stack<GameObject> newObjects = new Stack<GameObject>();
            if (prefab == null) return newObjects;

            for (int i = 0; i < count; ++i) AddObjectToPool(prefab, newObjects, poolid);
            return newObjects;
        }

        private GameObject AddObjectToPool(GameObject prefab, Stack<GameObject> stack, int poolId)
        {
            // New instances are children of the manager, start inactive and are tagged with their
            // pool index before being pushed.
            var newGO = UnityEngine.Object.Instantiate(prefab, transform);
            var poolable = newGO.GetOrAddComponent<Poolable>();
            poolable.Init(poolId);
            newGO.SetActive(false);
            stack.Push(newGO);
            poolable.OnAddedToPool();
            return newGO;
        }

        private void FixedUpdate()
        {
            currentNode = lifeSpanPool.First;
            while (currentNode != null)
            {
                // Next is saved first because the current node may be removed below.
                nextNode = currentNode.Next;
                var po = currentNode.Value;
                po.TimeAlive += Time.fixedDeltaTime;
                if (po.TimeAlive >= po.LifeSpan)
                {
                    // OnLifeSpanEnded fires only for objects still active, so an object already
                    // despawned is returned to its stack without that callback.
                    if(po.gameObject.activeSelf)
                        po.OnLifeSpanEnded();
                    po.Despawn();
                    lifeSpanPool.Remove(currentNode);
                    PoolData.Pools[po.PoolIndex].stack.Push(po.gameObject);
                }

                currentNode = nextNode;
            }
        }
    }
}
