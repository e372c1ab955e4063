/*
 * Ways a character can fly, plus a value for none.
 */
namespace NEON.Game.PowerUps {
    public enum FlyType {
        Wing, Balloon, Jetpack, None
    }
}
