namespace NEON.Game {
    /// <summary>
    /// 頭上那部份類型
    /// </summary>
    public enum HeadGearPart {
        /// <summary>
        /// Unity stores enum fields as integers, so reordering members changes saved values.
        /// </summary>
        HAT,
        GOGGLE
    }
}
