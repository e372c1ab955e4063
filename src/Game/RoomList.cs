/*
 * A room configuration built from other weighted room configurations, so a pick happens in two
 * steps: first a weighted choice of a child config, then that child's own GetPrefab(-1). isValid
 * recurses through every child.
 */
using Sirenix.OdinInspector;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace NEON.Game
{
    [CreateAssetMenu(menuName = "Talrilix/Configs/Room/RoomList")]
    public class RoomList : RoomConfig
    {
        [DrawWithUnity]
        public RoomConfigFloat Rooms;

        public virtual GameObject GetSpecialPrefab(int index = -1)
        {
            if (Rooms.IsNullOrEmpty())
            {
                Debug.Log("没有配置特殊房列表!!!!!!!!!!!!!!!");
                return null;
            }
            // The index is clamped into range; for example, -2 becomes 0, and 7 with three entries
            // becomes 2.
            if(index < 0)
            {
                index = 0;
            }
            else if(index >= Rooms.Count)
            {
                index = Rooms.Count - 1;
            }
            return Rooms.ElementAt(index).Key.GetPrefab(-1);
        }

        public override GameObject GetPrefab(int index = -1)
        {
            if (index == -1)
            {
                // This uses the same running-sum pick as the entry asset. With weights 2 and 2, a
                // roll of 3 selects the second config; the result is null when the table is empty
                // or every weight is zero.
                var total = Rooms.Values.Sum();
                var roll = Random.Range(0f, total);
                var sum = 0f;

                foreach (var rc in Rooms)
                {
                    sum += rc.Value;
                    if (roll < sum)
                        return rc.Key.GetPrefab(-1);
                }
                return null;
            }
            // Indices past the end fall back to the last entry.
            if (index >= Rooms.Count)
            {
                index = Rooms.Count - 1;
            }
            return Rooms.ElementAt(index).Key.GetPrefab(-1);
        }

        public override bool isValid(List<string> errors)
        {
            foreach (var rc in Rooms)
            {
                if (!rc.Key.isValid(errors))
                {
                    // A failing child adds its own errors first and this list's line after them,
                    // and the check stops at the first bad child. An empty list counts as valid.
                    errors?.Add(string.Format("RoomList {0} | {1} error",
                        name, rc.Key));
                    return false;
                }
            }

            return true;
        }
    }
}
