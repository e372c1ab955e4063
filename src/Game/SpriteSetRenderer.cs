using NEON.Game.ScriptableAssets;
using UnityEngine;

namespace NEON.Game
{
    /// <summary>
    /// One cosmetic part of the player, drawn from a SpriteSet.
    /// </summary>
    public class SpriteSetRenderer : MonoBehaviour
    {
        public SpriteSet data;

        public void ForceRefresh()
        {
            throw new System.NotImplementedException("area H");
        }
    }
}
