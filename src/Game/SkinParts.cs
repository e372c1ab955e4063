/*
 * Cosmetic gun part slots used for weapon skins.
 */
namespace NEON.Game {
    /// <summary>
    /// 槍的外觀部件
    /// </summary>
    public enum SkinParts {
        Stock,
        Sight,
        Barrel,
        Magazine,
        Attachment,
        Pistol
    }
}
