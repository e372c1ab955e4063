using UnityEngine;

namespace NEON.Game.ScriptableAssets
{
    /// <summary>
    /// Sprites of one cosmetic part of the player.
    /// </summary>
    public class SpriteSet : ScriptableObject
    {
    }
}
