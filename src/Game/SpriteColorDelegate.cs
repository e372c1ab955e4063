using UnityEngine;

namespace NEON.Game
{
    /// <summary>
    /// Tints the sprites below it: each keeps its own colour, multiplied by BaseColor, and is
    /// overlaid by DamageColor as far as that colour's alpha goes (transparent: no flash).
    /// </summary>
    public class SpriteColorDelegate : MonoBehaviour
    {
        private Color baseColor = Color.white;
        private Color damageColor = new Color(0, 0, 0, 0);
        private SpriteRenderer[] sprites;
        private Color[] ownColors;

        public Color BaseColor
        {
            set
            {
                baseColor = value;
                Apply();
            }
        }

        public Color DamageColor
        {
            set
            {
                damageColor = value;
                Apply();
            }
        }

        /// <summary>
        /// The sprites and their own colours are taken on the first tint.
        /// </summary>
        private void Apply()
        {
            if (sprites == null)
            {
                sprites = GetComponentsInChildren<SpriteRenderer>(true);
                ownColors = new Color[sprites.Length];
                for (var i = 0; i < sprites.Length; i++)
                    ownColors[i] = sprites[i].color;
            }

            for (var i = 0; i < sprites.Length; i++)
            {
                if (!sprites[i])
                    continue;
                var tinted = ownColors[i] * baseColor;
                var flash = Color.Lerp(tinted, damageColor, damageColor.a);
                flash.a = tinted.a;
                sprites[i].color = flash;
            }
        }
    }
}
