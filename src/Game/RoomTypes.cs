using UnityEngine;

namespace NEON.Game {
    /// <summary>
    /// 房間類型
    /// </summary>
    public enum RoomTypes {
        /// <summary>
        /// 連接用的房間
        /// </summary>
        Linker,
        /// <summary>
        /// 1x1的一般房間
        /// </summary>
        Normal1x1,
        /// <summary>
        /// 2x1的一般房間
        /// </summary>
        Normal2x1,
        /// <summary>
        /// 2x2的一般房間
        /// </summary>
        Normal2x2,
        /// <summary>
        /// 1x1的特殊房間
        /// </summary>
        Special,
        /// <summary>
        /// 1x1的BOSS房
        /// </summary>
        Boss,
        /// <summary>
        /// 1x1的秘密房間
        /// </summary>
        Secret
    }
}
