namespace NEON.Game.Beams
{
    /// <summary>
    /// Values follow declaration order from zero; Unity stores enum fields as integers, so append
    /// new modes rather than inserting them.
    /// </summary>
    public enum BeamModes
    {
        /// <summary>
        /// 即時雷射
        /// </summary>
        InstantMode,
        /// <summary>
        /// 連續瞬發雷射
        /// </summary>
        ContinuousMode,
        /// <summary>
        /// 使用射速調整雷射
        /// </summary>
        SpeedNodesMode,
        /// <summary>
        /// 使用貝茲調整雷射
        /// </summary>
        BezierNodesMode,
        /// <summary>
        /// 慢慢進來射一段距離（真曲線雷射測試用）
        /// </summary>
        Miantiao,
        /// <summary>
        /// 粒子雷射
        /// </summary>
        ParticleMode
    }
}
