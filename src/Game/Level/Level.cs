using System.Collections.Generic;
using NEON.Framework;
using UnityEngine;

namespace NEON.Game.Level
{
    /// <summary>
    /// The level as laid out in the scene. On Awake its RoomMB children become its rooms; the root
    /// is the room holding the PlayerSpawnPoint, else the first one. Distance counts doors from the
    /// root (-1 when no door path leads there). On Start it tells that the level is ready.
    /// </summary>
    public class Level : MonoBehaviour, ILoading
    {
        public static Level Instance;

        public List<Room> rooms = new List<Room>();

        public Room root { get; private set; }

        public bool isDone { get; set; }

        private void Awake()
        {
            Instance = this;
            rooms.Clear();
            root = null;
            var byObject = new Dictionary<RoomMB, Room>();
            foreach (var mb in GetComponentsInChildren<RoomMB>(true))
            {
                var room = new Room(mb.RoomType, mb.Grid, -1) { RoomObject = mb.gameObject };
                rooms.Add(room);
                byObject[mb] = room;
                if (root == null && mb.GetComponentInChildren<PlayerSpawnPoint>(true))
                    root = room;
            }
            if (root == null && rooms.Count > 0)
                root = rooms[0];

            if (root != null)
            {
                root.Distance = 0;
                var open = new Queue<Room>();
                open.Enqueue(root);
                while (open.Count > 0)
                {
                    var room = open.Dequeue();
                    foreach (var next in room.RoomObject.GetComponent<RoomMB>().GetJoiningRooms())
                    {
                        if (byObject.TryGetValue(next, out var nextRoom) && nextRoom.Distance < 0)
                        {
                            nextRoom.Distance = room.Distance + 1;
                            open.Enqueue(nextRoom);
                        }
                    }
                }
            }
            isDone = true;
        }

        private void Start()
        {
            Global.GetService<EventHub>().OnLevelFinishGeneration?.Invoke(this);
        }
    }
}
