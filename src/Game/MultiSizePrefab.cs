/*
 * Spawns one prefab from a config list as a child while enabled and destroys it on disable; the
 * list index picks the size.
 */
using Sirenix.OdinInspector;
using UnityEngine;

namespace NEON.Game
{
    [RequireComponent(typeof(SpriteRenderer))]
    public class MultiSizePrefab : MonoBehaviour, IMultiSize
    {
        [ShowIf("MSPConfig", true)]
        [PropertyRange(0, nameof(MaxEntryIdx))]
        public int index;

        [InlineEditor]
        public MultiSizePrefabConfig MSPConfig;

        private GameObject particleInstance;

        protected int MaxEntryIdx => MSPConfig.data.Count - 1;

        /// <summary>
        /// Only stores the index; it takes effect the next time the object is enabled.
        /// </summary>
        public void SetSizeIndex(int idx)
        {
            index = idx;
        }

        public int SizeToIndex(float size)
        {
            return Mathf.RoundToInt((size - 1) / 0.4f);
        }

        private void OnEnable()
        {
            particleInstance = Instantiate(MSPConfig.data[index], transform.position, Quaternion.identity, transform);
        }

        private void OnDisable()
        {
            Destroy(particleInstance);
        }
    }
}
