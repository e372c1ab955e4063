/*
 * Contract for objects that can be pushed by outside forces; implementers must also provide
 * equality comparison.
 */
using System.Collections;
using UnityEngine;

namespace NEON.Game {
    /// <summary>
    /// 有實作這個的物件就可以受到外力的影響
    /// (例如:被強風吹動）
    /// </summary>
    public interface IExternalForceHandler : IEqualityComparer {
        void AddExternalForce(Vector2 force);
    }
}
