using UnityEngine;

namespace NEON.Game
{
    /// <summary>
    /// Marks an int as an index into the PoolsManager's pools.
    /// </summary>
    public class PooledPrefabIDAttribute : PropertyAttribute
    {
    }
}
