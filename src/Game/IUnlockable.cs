/*
 * Contract for abilities that have a matching weapon unlock effect.
 */
using UnityEngine;

namespace NEON.Game {
    /// <summary>
    /// 有實作這個的VeeAbility有對應的武器被解放的效果
    /// </summary>
    public interface IUnlockable {
        void Unlock();
    }
}
