/*
 * Placeholder that spawns its monster through the parent room at its own position; outside play
 * mode, Awake spawns a preview instead.
 */
using UnityEngine;

namespace NEON.Game
{
    [SelectionBase]
    public class MonsterConfig : PrefabConfig
    {
        void Awake()
        {
            if (!Application.isPlaying)
            {
                SpawnForPreview();
            }
        }

        protected override GameObject CreateGameObject()
        {
            return GetComponentInParent<RoomMB>().SpawnMonster(m_Prefab, transform.position).gameObject;
        }
    }
}
