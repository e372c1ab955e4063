/*
 * Asset listing size entries for MultiSizedSprite, each with a scale multiplier, animation frames
 * and a frame rate.
 */
using System;
using System.Collections.Generic;
using Sirenix.OdinInspector;
using UnityEngine;

namespace NEON.Game
{
    [CreateAssetMenu(menuName = "Talrilix/Configs/Multi Sized Sprite")]
    public class MultiSizedSpriteConfig : ScriptableObject
    {
        [Sirenix.OdinInspector.TableList(ShowIndexLabels = true, AlwaysExpanded = true)]
        public List<MSSEntry> data;
    }

    [Serializable]
    public struct MSSEntry
    {
        /// <summary>
        /// Size relative to the other entries; borrowed sprites are scaled by the ratio of two
        /// multipliers.
        /// </summary>
        [SuffixLabel("倍", Overlay = true)] public float Multiplier;

        [PreviewField(Height = 30f)]
        [ListDrawerSettings(ShowIndexLabels = true, Expanded = true, ShowItemCount = false, HideAddButton = true,
            ShowPaging = false)]
        public List<Sprite> sprites;

        [SuffixLabel("帧率", Overlay = true)] public float FPS;

        public override string ToString()
        {
            // Label shown in the table: the multiplier followed by its suffix.
            return $"{Multiplier}倍";
        }
    }
}
