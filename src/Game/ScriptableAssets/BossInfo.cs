/*
 * Boss name, text and image, shown on meeting a Boss room.
 */
using UnityEngine;

namespace NEON.Game.ScriptableAssets
{
    public class BossInfo : ScriptableObject
    {
        public string Name;
        public string Description;
        public Sprite Image;
    }
}
