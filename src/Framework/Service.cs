using UnityEngine;

namespace NEON.Framework
{
    /// <summary>
    /// Base of the components that Global's service registry hands out. It declares no Awake, so
    /// subclasses may declare their own.
    /// </summary>
    public class Service : MonoBehaviour
    {
        /// <summary>
        /// A destroyed service leaves the registry. Skipped while quitting and when no Global is
        /// awake, because Global.Instance throws before Global.Awake.
        /// </summary>
        private void OnDestroy()
        {
            if (Global.ApplicationIsQuitting || !FindObjectOfType<Global>())
                return;
            Global.UnloadService(GetType());
        }
    }
}
