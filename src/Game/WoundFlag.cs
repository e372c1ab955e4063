namespace NEON.Game {
    /// <summary>
    /// 表示同時間只有一種受傷影響會起作用
    /// </summary>
    public enum WoundFlag {
        /// <summary>
        /// none is value zero, the default, meaning no wound effect is active.
        /// </summary>
        none,
        /// <summary>
        /// 降低傷害
        /// </summary>
        DamageReduction,
        /// <summary>
        /// 提升傷害
        /// </summary>
        DamageIncrease,
        /// <summary>
        /// 無傷害
        /// </summary>
        NoDamage,
    }
}
