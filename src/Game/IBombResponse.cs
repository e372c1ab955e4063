using UnityEngine;

namespace NEON.Game {
    /// <summary>
    /// Implemented by objects hit by a bomb blast; the return value tells the bomb whether to
    /// bounce.
    /// </summary>
    public interface IBombResponse {
        /// <summary>
        /// 被炸彈炸到之後的觸發
        /// 應該要使用這方法來判斷自己需不需要反應
        /// </summary>
        /// <param name="bombPosition">炸彈所在位置</param>
        /// <param name="damage">傷害</param>
        /// <returns>炸彈是否反彈，被反彈炸彈會爆炸</returns>
        bool Bombed(Vector3 bombPosition, float damage);
    }
}
