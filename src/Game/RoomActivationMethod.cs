namespace NEON.Game {
    /// <summary>
    /// 房間要怎麼啟動
    /// </summary>
    public enum RoomActivationMethod {
        /// <summary>
        /// 玩家進到房間內之後啟動
        /// </summary>
        OnPlayerEntersRoom,
        /// <summary>
        /// 在房內所有怪物死光之後啟動
        /// </summary>
        OnMonsterCleared,
        /// <summary>
        /// 手動啟動
        /// </summary>
        Manual
    }
}
