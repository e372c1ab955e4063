namespace NEON.Game {
    /// <summary>
    /// 物件的陣營
    /// </summary>
    [System.Flags]
    public enum Factions {
        /// <summary>
        /// 玩家
        /// </summary>
        Player = 1 << 0,
        /// <summary>
        /// 怪物
        /// </summary>
        Monster = 1 << 1,
        /// <summary>
        /// 環境物件
        /// </summary>
        Environment = 1 << 2,
        /// <summary>
        /// 所有陣營
        /// </summary>
        All = Player | Monster | Environment
    }
}
