/*
 * Resource kinds that can be gained: coins, keys, mana, hearts and shields.
 */
namespace NEON.Game.PowerUps {
    public enum GetResoureceType {
        Coin,
        Key,
        Mana,
        Heart,
        Shield
    }
}
