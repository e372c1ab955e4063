/*
 * A room configuration asset that maps room prefabs to float weights. GetPrefab returns either the
 * prefab at a given position or a weighted random one, and isValid checks that the table is
 * usable.
 */
using Sirenix.OdinInspector;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace NEON.Game
{
    [CreateAssetMenu(menuName = "Talrilix/Configs/Room/RoomEntry")]
    public class RoomConfigEntry : RoomConfig
    {
        public GameObjectFloat prefabs;

        public override GameObject GetPrefab(int index = -1)
        {
            if (index != -1)
            {
                // An explicit index selects an entry by the table's enumeration order.
                return prefabs.ElementAt(index).Key;
            }

            // Weighted pick. With weights 1 and 3 the total is 4, so a roll below 1 picks the first
            // entry and a roll from 1 to 4 picks the second.
            var total = prefabs.Values.Sum();
            var roll = Random.Range(0, total);
            var sum = 0f;

            foreach (var rc in prefabs)
            {
                sum += rc.Value;
                if (roll < sum)
                    return rc.Key;
            }
            // This is reached when the table is empty or every weight is zero, because the roll of
            // 0 never falls below a running sum of 0.
            return null;
        }

        public override bool isValid(List<string> errors)
        {
            // An empty table is invalid. The first null prefab adds an error (when a list is
            // passed) and fails the check; weights are not checked.
            if (prefabs.Count > 0)
            {
                foreach (var gf in prefabs)
                {
                    if(gf.Key == null)
                    {
                        errors?.Add(string.Format("RoomConfig {0} | {1} error",
                        name, gf.Key));
                        return false;
                    }
                }
                return true;
            }
            return false;
        }
    }
}
