namespace NEON.Game {
    /// <summary>
    /// 門有哪些狀態
    /// </summary>
    public enum DoorStates {
        /// <summary>
        /// Opened is value zero and so the default for an unset DoorStates.
        /// </summary>
        Opened,
        /// <summary>
        /// 這個門已被鎖死
        /// </summary>
        Locked,
        /// <summary>
        /// 這個門是要藏的密室
        /// </summary>
        Secret,
        /// <summary>
        /// 用來表示牆壁
        /// </summary>
        Wall
    }
}
