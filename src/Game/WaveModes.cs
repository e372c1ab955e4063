using System;

namespace NEON.Game {
    /// <summary>
    /// Manual is value zero, so an unset wave mode starts manually.
    /// </summary>
    [Serializable]
    public enum WaveModes {
        /// <summary>
        /// 手動
        /// </summary>
        Manual,
        /// <summary>
        /// 時間到了
        /// </summary>
        Time,
        /// <summary>
        /// 上一個波次結束之後
        /// </summary>
        AfterWave,
        /// <summary>
        /// 當玩家靠近時
        /// </summary>
        WhenPlayerEnter
    }
}
