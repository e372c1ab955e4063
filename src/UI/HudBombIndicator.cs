/*
 * Activates only the bomb indicator whose index matches the selected tag's position in Tags,
 * hiding the rest. It reacts in the same way to both OnSelectBomb and DealSelectBombUI from the
 * event hub.
 */
using System;
using System.Collections;
using NEON.Framework;
using NEON.Framework.GamePlay;
using Sirenix.OdinInspector;
using UnityEngine;

namespace NEON.UI
{
    public class HudBombIndicator : MonoBehaviour
    {
        [ColorPalette("HUD Elements")] public Color[] ColorArray;

        public GameObject[] Indicators;
        public Tag[] Tags;

        // Use this for initialization
        private IEnumerator Start()
        {
            while (Global.Instance == null) yield return null;
            // One extra frame passes after the global instance appears before the hub is fetched.
            yield return null;
            var e = Global.GetService<EventHub>();
            e.OnSelectBomb += tag =>
            {
                // Indicators and Tags are matched by index; a tag missing from Tags gives -1,
                // which hides every indicator.
                var index = Array.IndexOf(Tags, tag);
                for (int i = 0; i < Indicators.Length; i++)
                {
                    Indicators[i].SetActive(i == index);
                }
            };
            e.DealSelectBombUI += tag =>
            {
                var index = Array.IndexOf(Tags, tag);
                for (int i = 0; i < Indicators.Length; i++)
                {
                    Indicators[i].SetActive(i == index);
                }
            };
        }
    }
}
