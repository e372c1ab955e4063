using System.Collections.Generic;
using NEON.Framework;
using UnityEngine;

namespace NEON.Game.Level
{
    /// <summary>
    /// The level as laid out in the scene. On Awake its RoomMB children become its rooms; the root
    /// is the room holding the PlayerSpawnPoint, else the first one. On Start it tells that the
    /// level is ready.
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
            foreach (var mb in GetComponentsInChildren<RoomMB>(true))
            {
                var room = new Room(mb.RoomType, mb.Grid, -1) { RoomObject = mb.gameObject };
                rooms.Add(room);
                if (root == null && mb.GetComponentInChildren<PlayerSpawnPoint>(true))
                    root = room;
            }
            if (root == null && rooms.Count > 0)
                root = rooms[0];
            isDone = true;
        }

        private void Start()
        {
            Global.GetService<EventHub>().OnLevelFinishGeneration?.Invoke(this);
        }
    }
}
