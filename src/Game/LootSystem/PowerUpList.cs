using System.Collections.Generic;
using UnityEngine;

namespace NEON.Game.LootSystem
{
    /// <summary>
    /// A list of loot to draw from; a list in the list is drawn from in turn.
    /// </summary>
    [CreateAssetMenu(fileName = "PowerUpList.asset", menuName = "Talrilix/Loots/PowerUp List")]
    public class PowerUpList : Loot, ILootList
    {
        public List<Loot> PowerUps = new List<Loot>();

        /// <summary>
        /// One entry at random; null from an empty list.
        /// </summary>
        public Loot GetRandomPowerUp(ref LootManager.LootDropData data)
        {
            if (PowerUps.Count == 0)
                return null;
            var loot = PowerUps.RandomElement();
            return loot is ILootList list ? list.GetRandomPowerUp(ref data) : loot;
        }
    }
}
