/*
 * Places a prefab at this node. In play mode it spawns the prefab as a sibling at the same world
 * position; in the editor it shows a preview copy as a child. Refresh picks the mode and runs on
 * enable and whenever m_Prefab changes, and both paths first remove every child.
 */
using Sirenix.OdinInspector;
using UnityEngine;

namespace NEON.Game
{
    /// <summary>
    /// 将prefab资源加载,或者预览显示到节点的位置
    /// </summary>
    [ExecuteInEditMode]
    [SelectionBase]
    public class PrefabConfig : MonoBehaviour
    {
        [OnValueChanged("Refresh")]
        public GameObject m_Prefab;

        private void OnEnable()
        {
            Refresh();
        }

        [Button]
        public void Refresh()
        {
            if (Application.isPlaying)
                Spawn();
            else
                SpawnForPreview();
        }

        public GameObject Spawn()
        {
            EmptyChild();
            return CreateGameObject();
        }

        protected virtual GameObject CreateGameObject()
        {
            if (!m_Prefab)
                return null;
            // The instance is parented to this object's parent rather than to this object, so
            // clearing this node's children does not remove it.
            var go = Instantiate(m_Prefab, transform.parent);
            go.transform.position = transform.position;
            return go;
        }

        public virtual void SpawnForPreview()
        {
            EmptyChild();
            if (m_Prefab != null)
            {
                GameObject go = Instantiate<GameObject>(m_Prefab, transform);
                go.transform.localPosition = Vector3.zero;
            }
        }

        protected virtual void EmptyChild()
        {
            var toDestroy = transform.childCount;
            Transform latest;
            for (var i = 0; i < toDestroy; i++)
            {
                latest = transform.GetChild(0);
                // Detaching first matters in play mode, where Destroy is deferred; without it,
                // GetChild(0) would keep returning the same child.
                latest.parent = null;
                if (Application.isPlaying)
                    Destroy(latest.gameObject);
                else
                    DestroyImmediate(latest.gameObject);
            }
        }
    }
}
