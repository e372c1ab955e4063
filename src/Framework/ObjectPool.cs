/*
 * Holds a prefab and a starting count for a pool, with no behavior.
 */
using Sirenix.OdinInspector;
using UnityEngine;

namespace NEON.Framework
{
    public class ObjectPool
    {
        public int InitialSize;
        public GameObject Prefab;
    }
}
