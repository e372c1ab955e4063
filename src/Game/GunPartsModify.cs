using UnityEngine;
using NEON.Framework;
using NEON.Framework.GamePlay;

namespace NEON.Game
{
    /// <summary>
    /// 槍的部件的改變
    /// </summary>
    public struct GunPartsModify
    {
        /// <summary>
        /// 改變成這個子彈
        /// </summary>
        public BulletConfig Bullet;
        /// <summary>
        /// 改變成特定ID的子彈
        /// </summary>
        public int BulletID;
        /// <summary>
        /// 使用的標籤的列表
        /// 這標籤會被加到子彈各個部份上，好方便管理
        /// </summary>
        public Tag BulletTag;
        /// <summary>
        /// 子彈的尺寸
        /// 正常的子彈應該要是1.0x來當基準
        /// </summary>
        public string strBulletSize;
        /// <summary>
        /// 子彈的傷害
        /// 正常子彈應該是1.0x來當基準
        /// </summary>
        public string strDamage;
    }
}
