/*
 * Map reveal options, from background or icons alone up to revealing secrets and linker rooms.
 */
namespace NEON.Game.PowerUps {
    public enum ShowMapTypes {
        ShowBgOnly,
        ShowIconOnly,
        ShowAll,
        FindSecretRoom,
        OpenAllLinker,
        none
    }
}
