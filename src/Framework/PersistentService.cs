using UnityEngine;

namespace NEON.Framework
{
    /// <summary>
    /// Service that lives with Global and survives stage changes.
    /// </summary>
    public class PersistentService : Service
    {
        protected virtual void Awake()
        {
            // A child of Global is already kept by Global's own DontDestroyOnLoad.
            if (transform.parent == null)
                DontDestroyOnLoad(gameObject);
        }
    }
}
