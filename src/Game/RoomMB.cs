using System.Collections.Generic;
using UnityEngine;

namespace NEON.Game
{
    /// <summary>
    /// Runtime root of one room. Doors holds the room's Door children, keyed by the connector
    /// position its map tile lights for that door (e.g. (1,0) for a door on the right).
    /// </summary>
    public class RoomMB : MonoBehaviour
    {
        public RoomTypes RoomType;
        public Vector2Int Grid;
        public Dict<Vector2Int, Door> Doors = new Dict<Vector2Int, Door>();

        public BoxCollider2D RoomEdge;
        public List<MonsterActor> mons = new List<MonsterActor>();
        public RoomEvents.EventRoomMB OnAllMonsterDead = new RoomEvents.EventRoomMB();
        public List<Sprite> RoomICons = new List<Sprite>();
        public bool showIconOnReveal;
        public bool NeedFlip;

        public RoomExplorationState ExploreState { get; set; } = RoomExplorationState.Hidden;

        public int ActiveMonsterCount => throw new System.NotImplementedException("area I");

        public int MonsterCount => throw new System.NotImplementedException("area I");

        /// <summary>
        /// The rooms behind this room's connected doors, each once.
        /// </summary>
        public IEnumerable<RoomMB> GetJoiningRooms()
        {
            var joining = new List<RoomMB>();
            foreach (var door in Doors.Values)
            {
                if (!door || !door.joiningDoor)
                    continue;
                // Rooms may be inactive, so the search includes inactive parents.
                var rooms = door.joiningDoor.GetComponentsInParent<RoomMB>(true);
                if (rooms.Length > 0 && !joining.Contains(rooms[0]))
                    joining.Add(rooms[0]);
            }
            return joining;
        }

        public MonsterActor SpawnMonster(GameObject prefab, Vector3 pos, bool flag = false, bool ignoreLoot = false)
        {
            throw new System.NotImplementedException("area I");
        }

        public MonsterActor GetNearestMonster(Vector3 pos, bool flag)
        {
            throw new System.NotImplementedException("area I");
        }

        public MonsterActor GetRandomMonster()
        {
            throw new System.NotImplementedException("area I");
        }

        public void SlaughterMonsters()
        {
            throw new System.NotImplementedException("area I");
        }

        public void OpenDoorWhenMonsterAllDead(RoomMB room)
        {
            throw new System.NotImplementedException("area I");
        }

        public void RefreshIconCache(bool b = false)
        {
            throw new System.NotImplementedException("area I");
        }
    }
}
