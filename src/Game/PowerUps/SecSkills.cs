namespace NEON.Game.PowerUps
{
    /// <summary>
    /// 次要技能類型
    /// </summary>
    public enum SecSkills
    {
        /// <summary>
        /// 手動拉槍
        /// </summary>
        ManualReload,
        /// <summary>
        /// 翻滾
        /// </summary>
        DodgeRoll,
        /// <summary>
        /// 瞬移
        /// </summary>
        Blink,
        /// <summary>
        /// 滑翔
        /// </summary>
        Glide,
        /// <summary>
        /// 蹲下
        /// </summary>
        Crouch,
        /// <summary>
        /// 蹲下和瞄準
        /// </summary>
        CrouchAim,
        /// <summary>
        /// 傳送機
        /// </summary>
        Teleport,
        /// <summary>
        /// 無敵
        /// </summary>
        Invincibility,
        /// <summary>
        /// 護盾
        /// </summary>
        Shield,
        /// <summary>
        /// 漂浮 (1段跳浮空)
        /// </summary>
        Levitate,
        /// <summary>
        /// 超高跳
        /// </summary>
        SuperJump,
        /// <summary>
        /// 翻牆
        /// </summary>
        WallClaw,
        /// <summary>
        /// 後退
        /// </summary>
        BackOff,
        /// <summary>
        /// 熱氣球
        /// </summary>
        Balloon,
        /// <summary>
        /// 噴射背包
        /// </summary>
        Jetpack,
        /// <summary>
        /// 幽靈
        /// </summary>
        Ghost,

        /// <summary>
        /// 加血包
        /// </summary>
        AddHeart,
        /// <summary>
        /// 加護盾
        /// </summary>
        AddShield,
        /// <summary>
        /// 獲得道具
        /// </summary>
        GetItem,
        /// <summary>
        /// 獲得鑰匙
        /// </summary>
        GetKey,
        /// <summary>
        /// 獲得炸彈
        /// </summary>
        GetBomb,
        /// <summary>
        /// 顯示地圖背景（探索度）
        /// </summary>
        ShowMapOnlyBg,
        /// <summary>
        /// 顯示地圖道具
        /// </summary>
        ShowMapOnlyIcon,
        /// <summary>
        /// 房內射速UP
        /// </summary>
        InRoomRpmUp,
        /// <summary>
        /// 房內傷害UP
        /// </summary>
        InRoomDamageUP,
        /// <summary>
        /// 房內武器強化
        /// </summary>
        InRoomWeaponUpgrade,
        /// <summary>
        /// 使用近戰
        /// </summary>
        MeleeAttack,
        /// <summary>
        /// 下落攻击
        /// </summary>
        Smashdown,
        /// <summary>
        /// None is last, so an unset SecSkills field defaults to ManualReload, not None. Unity
        /// saves enum fields as integers, so inserting or reordering members changes which skill
        /// every saved value refers to; adding a member before None also shifts None's own number,
        /// currently 28.
        /// </summary>
        None
    }
}
