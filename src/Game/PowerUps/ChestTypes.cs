using Sirenix.OdinInspector;

namespace NEON.Game.PowerUps {
    /// <summary>
    /// 寶箱類型
    /// </summary>
    public enum ChestTypes {
        /// <summary>
        /// 正常打開
        /// </summary>
        Normal,
        /// <summary>
        /// 需要鑰匙
        /// </summary>
        Locked,
        /// <summary>
        /// 冰凍效果
        /// </summary>
        Icy,
        /// <summary>
        /// 死亡效果
        /// </summary>
        Death,
        /// <summary>
        /// 會產生荊棘果實
        /// </summary>
        Thorn,
        /// <summary>
        /// 會發射火焰子彈
        /// </summary>
        Fire,
        /// <summary>
        /// 會噴射小型地雷
        /// </summary>
        Mechanical
    }
}
