using NEON.Game.ScriptableAssets;
using UnityEngine;

namespace NEON.Game
{
    /// <summary>
    /// One cosmetic part of the player, drawn from a SpriteSet by the SpriteRenderer beside it.
    /// </summary>
    [RequireComponent(typeof(SpriteRenderer))]
    public class SpriteSetRenderer : MonoBehaviour
    {
        public SpriteSet data;

        /// <summary>
        /// Shows the part from data at once.
        /// </summary>
        public void ForceRefresh()
        {
            GetComponent<SpriteRenderer>().sprite = data && data.Sprites.Count > 0 ? data.Sprites[0] : null;
        }
    }
}
