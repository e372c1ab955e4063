namespace NEON.Game.PowerUps {
    /// <summary>
    /// 道具店背景Prefab顏色
    /// </summary>
    public enum PowerUpBackGroundPrefab {
        /// <summary>
        /// 綠色
        /// </summary>
        Green,
        /// <summary>
        /// 黃色
        /// </summary>
        Yellow,
        /// <summary>
        /// 藍色
        /// </summary>
        Blue,
        /// <summary>
        /// 粉色
        /// </summary>
        Pink,
        /// <summary>
        /// 紫色
        /// </summary>
        Purple,
        /// <summary>
        /// 無色
        /// </summary>
        None
    }
}
