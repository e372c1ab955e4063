/*
 * Kinds of pickup: coins, hearts, keys and bombs.
 */
namespace NEON.Game.PowerUps
{
    public enum PickupType
    {
        Coin,
        Heart,
        Key,
        Bomb
    }
}
