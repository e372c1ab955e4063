/*
 * An editor-created asset that maps gameplay tags to pooled bullet prefab IDs, and uses a default
 * ID when no tag is given.
 */
using NEON.Game;
using NEON.Framework.GamePlay;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
namespace NEON.Framework {
    [CreateAssetMenu(fileName = "BulletConfig", menuName = "Talrilix/Configs/Bullet Config")]
    public class BulletConfig : ScriptableObject
    {
        [System.Serializable]
        public class TagPrefab{
            [PooledPrefabID]
            public int prefabID;
            public Tag tag;
        }
        [PooledPrefabID]
        public int DefaultPrefabID;
        public List<TagPrefab> TagPrefabs;
        public int GetPrefabID(Tag tag){
            if(tag == null) return DefaultPrefabID;
            // Returns the first entry whose tag matches. If no entry matches, First throws
            // InvalidOperationException.
            return TagPrefabs.Where(e => e.tag == tag).First().prefabID;
        }
    }
}
