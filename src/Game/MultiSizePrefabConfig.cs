/*
 * Asset holding the list of prefabs that MultiSizePrefab picks from by index.
 */
using System.Collections.Generic;
using UnityEngine;

namespace NEON.Game
{
    [CreateAssetMenu(menuName = "Talrilix/Configs/Multi Sized Prefab")]
    public class MultiSizePrefabConfig : ScriptableObject
    {
        public List<GameObject> data;
    }
}
