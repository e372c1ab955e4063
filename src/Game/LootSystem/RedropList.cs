/*
 * An asset type made from the create menu that extends a fixed power-up list with a reference to
 * another power-up list.
 */
using UnityEngine;

namespace NEON.Game.LootSystem
{
    [CreateAssetMenu(fileName = "PowerUpList.asset", menuName = "Talrilix/Loots/Redrop PowerUp List")]
    public class RedropList : PowerUpListFixed
    {
        public PowerUpList RedroppingList;
    }
}
