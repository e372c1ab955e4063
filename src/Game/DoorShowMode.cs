namespace NEON.Game {
    /// <summary>
    /// 門要怎麼取得
    /// </summary>
    public enum DoorShowMode {
        /// <summary>
        /// 當門關的時候才取得
        /// </summary>
        WhenClosed,
        /// <summary>
        /// 當門是牆壁的時候才取得
        /// </summary>
        WhenWalled,
        /// <summary>
        /// 當門打開時才取得 
        /// </summary>
        WhenOpen,
        /// <summary>
        /// 只有藏密室門被找到時才取得
        /// </summary>
        WhenSecret
    }
}
