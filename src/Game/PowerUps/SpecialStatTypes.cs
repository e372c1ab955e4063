/*
 * Special stat kinds: a bag, or none.
 */
namespace NEON.Game.PowerUps {
    public enum SpecialStatTypes {
        Bag,
        None
    }
}
