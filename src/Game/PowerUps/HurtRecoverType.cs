/*
 * Resource kinds that recover after the player takes damage.
 */
namespace NEON.Game.PowerUps {
    /// <summary>
    /// 受傷後會恢復的資源類型
    /// </summary>
    public enum HurtRecoverType {
        Heatr,
        Shield,
        Mana,
    }
}
