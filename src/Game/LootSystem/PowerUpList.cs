namespace NEON.Game.LootSystem
{
    public class PowerUpList : Loot, ILootList
    {
        public Loot GetRandomPowerUp(ref LootManager.LootDropData data)
        {
            throw new System.NotImplementedException("area H");
        }
    }
}
