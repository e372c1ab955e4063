/*
 * Replaces itself with one prefab picked at random from a list. At runtime, Start waits for the
 * game state's seeded random source, instantiates the picked prefab under this object's parent and
 * destroys this object. In the editor, gizmo drawing builds hidden copies of every prefab as
 * children and shows a different random one on each redraw.
 */
using System.Collections.Generic;
using UnityEngine;
using NEON.Framework;
using System.Collections;

namespace NEON.Game
{
    [SelectionBase]
    public class RandomPrefab : MonoBehaviour
    {
        [Sirenix.OdinInspector.OnValueChanged("refreshInstances")]
        public GameObject[] prefabs;

        private List<GameObject> _instances;

        private void OnDrawGizmos()
        {
            Gizmos.DrawIcon(transform.position, "arrow.png");
            // The copies are rebuilt whenever none exist while the prefab list has entries.
            if (_instances.IsNullOrEmpty() && !prefabs.IsNullOrEmpty())
                refreshInstances();
            showRandomElement();
        }

        private void showRandomElement()
        {
            if (_instances.IsNullOrEmpty())
                return;
            foreach (var item in _instances)
                item.SetActive(false);
            _instances.RandomElement().SetActive(true);
        }

        private void refreshInstances()
        {
            // destroy _instances
            if (!_instances.IsNullOrEmpty())
            {
                foreach (var item in _instances)
                    DestroyImmediate(item);
                _instances.Clear();
            }
            else
            {
                _instances = new List<GameObject>();
            }
            // re-instantiate _instances
            foreach (var item in prefabs)
            {
                GameObject go = Instantiate<GameObject>(item, transform.position, Quaternion.identity, transform);
                // HideAndDontSave keeps the preview copies out of the hierarchy and out of the
                // saved scene; each copy starts inactive until showRandomElement enables one.
                go.hideFlags = HideFlags.HideAndDontSave;
                _instances.Add(go);
                go.SetActive(false);
            }
        }

        private IEnumerator Start()
        {
            while (Global.Gamestate == null || Global.Gamestate.SeededRandom == null)
            {
                yield return null;
            }
            // The pick is drawn from the game state's SeededRandom rather than from
            // UnityEngine.Random.
            Instantiate(prefabs.RandomElement(Global.Gamestate.SeededRandom), transform.position, Quaternion.identity, transform.parent);
            Destroy(gameObject);
        }
    }
}
