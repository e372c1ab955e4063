namespace NEON.Game {
    /// <summary>
    /// 子彈碰撞時的反應
    /// </summary>
    public interface IBulletResponse {
        /// <summary>
        /// 子彈進入碰撞
        /// </summary>
        void OnBulletEnter(Bullet b);
        /// <summary>
        /// 子彈判定穿越瞬間
        /// </summary>
        void OnBulletPenetration(Bullet b);
        /// <summary>
        /// 子彈退出碰撞
        /// </summary>
        void OnBulletExit(Bullet b);
    }
}
