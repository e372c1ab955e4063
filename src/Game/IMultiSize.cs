using UnityEngine;

namespace NEON.Game
{
    /// <summary>
    /// Interface for objects that can change sizes
    /// </summary>
    public interface IMultiSize
    {
        void SetSizeIndex(int idx);
        /// <summary>
        /// Pairs with SetSizeIndex by turning a float size into an integer size index.
        /// </summary>
        int SizeToIndex(float size);
    }
}
