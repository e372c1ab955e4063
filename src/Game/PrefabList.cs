/*
 * A ScriptableObject asset holding an ordered array of prefabs.
 */
using UnityEngine;

namespace NEON.Game
{
    [CreateAssetMenu(menuName = "Talrilix/Configs/PrefabList")]
    public class PrefabList : ScriptableObject
    {
        public GameObject[] values;
    }
}
