/*
 * Contract for lists that pick a random power-up using loot drop data.
 */
namespace NEON.Game.LootSystem {
    public interface ILootList {
        /// <summary>
        /// The drop data is passed by reference, so an implementation can change the caller's copy.
        /// </summary>
        Loot GetRandomPowerUp(ref LootManager.LootDropData data);
    }
}
