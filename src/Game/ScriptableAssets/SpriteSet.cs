using System.Collections.Generic;
using UnityEngine;

namespace NEON.Game.ScriptableAssets
{
    /// <summary>
    /// Sprites of one cosmetic part of the player; the first is the part at rest.
    /// </summary>
    public class SpriteSet : ScriptableObject
    {
        public List<Sprite> Sprites = new List<Sprite>();
    }
}
