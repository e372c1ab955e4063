/*
 * An asset mapping keyboard keys to the sprites that picture them.
 */
using UnityEngine;

namespace NEON.Game.ScriptableAssets
{
    public class KeyNameGraphics : ScriptableObject
    {
        public Dict<KeyCode, Sprite> keyboardKeys = new Dict<KeyCode, Sprite>();
    }
}
