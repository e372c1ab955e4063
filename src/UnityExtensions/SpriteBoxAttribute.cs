using UnityEngine;

namespace NEON.UnityExtensions
{
    /// <summary>
    /// Inspector attribute that draws a sprite field as a preview box.
    /// </summary>
    public class SpriteBoxAttribute : PropertyAttribute
    {
    }
}
