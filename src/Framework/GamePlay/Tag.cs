using UnityEngine;

namespace NEON.Framework.GamePlay
{
    /// <summary>
    /// Identity asset of an element, bullet kind or bomb kind; compared by reference.
    /// </summary>
    public class Tag : ScriptableObject
    {
        /// <summary>
        /// Value of the sound parameter that picks this element's attack sound.
        /// </summary>
        public float AttackShootElement;
    }
}
