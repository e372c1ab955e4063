using System.Collections.Generic;
using System.Linq;
using NEON.Game;
using NEON.Game.GameModes;
using Sirenix.OdinInspector;
using UnityEngine;
using Room = NEON.Game.Room;

namespace NEON.UI
{
    /// <summary>
    /// The full-screen map, opened as a menu. It is built like the minimap, a room tile per room,
    /// and centred on the picked room; navigation picks the nearest shown room that way. In
    /// teleport mode Confirm takes the player from the room it is in to the portal of the picked
    /// revealed room; a room without a portal is no destination. Back closes it.
    /// </summary>
    public class FullMapView : UiMenu
    {
        public bool teleportMode;
        public RoomMB CurRoom;

        [AssetsOnly] public MapRoom BossRoomPrefab;
        [AssetsOnly] public MapRoom SecretRoomPrefab;
        [AssetsOnly] public MapRoom LinkRoomPrefab;
        [AssetsOnly] public MapRoom NormalRoomPrefab;

        internal List<MapRoom> RoomDisplays = new List<MapRoom>();

        /// <summary>
        /// Pixel size of one grid cell, twice the minimap's.
        /// </summary>
        private static readonly Vector2 uiGridSize = new Vector2(88f, 92f);

        private RectTransform root;
        private RoomMB picked;

        private RectTransform Root => root ? root : root = transform.Find("Content") as RectTransform;

        public void ClearExistingContent()
        {
            foreach (var display in RoomDisplays) Destroy(display.gameObject);
            RoomDisplays.Clear();
            foreach (Transform tile in Root) Destroy(tile.gameObject);
        }

        public void ConstructRoom(Room room)
        {
            MapRoom prefab;
            switch (room.RoomType)
            {
                case RoomTypes.Linker:
                    prefab = LinkRoomPrefab;
                    break;
                case RoomTypes.Boss:
                    prefab = BossRoomPrefab;
                    break;
                case RoomTypes.Secret:
                    prefab = SecretRoomPrefab;
                    break;
                default:
                    prefab = NormalRoomPrefab;
                    break;
            }

            var display = Instantiate(prefab, Root);
            // The map is built while closed, where the tile has not woken yet.
            if (!display.isActiveAndEnabled)
                display.Awake();
            display.GetComponent<RectTransform>().anchoredPosition = (Vector2)room.GridLocation[0] * uiGridSize;
            display.roomReference = room.RoomObject.GetComponent<RoomMB>();
            display.Refresh();
            RoomDisplays.Add(display);
        }

        public void RefreshRoom(RoomMB room, int secStateNum = 0)
        {
            var display = RoomDisplays.FirstOrDefault(d => d.roomReference == room);
            if (display)
                display.Refresh(secStateNum);
        }

        /// <summary>
        /// Picks the room and moves the map so that it is in the middle.
        /// </summary>
        public void CenterOn(RoomMB room)
        {
            picked = room;
            if (room)
                Root.anchoredPosition = -(Vector2)room.Grid * uiGridSize;
        }

        public void PlayerInMoveEventHandler(RoomMB room, RoomMB prevActiveRoom)
        {
            foreach (var display in RoomDisplays)
                if (display.roomReference == room || display.roomReference == prevActiveRoom)
                    display.Refresh();
        }

        public void PlayerOutMoveEventHandler(RoomMB room)
        {
            RefreshRoom(room);
        }

        public override void OnCancel()
        {
            gameObject.SetActive(false);
        }

        public override void OnConfirm()
        {
            if (!teleportMode || !picked || picked == CurRoom || picked.ExploreState == RoomExplorationState.Hidden
                || !picked.GetComponentInChildren<Portal>(true))
                return;
            gameObject.SetActive(false);
            CurRoom.PlayerLeaves();
            BattleMode.Instance.PutPlayerActorInRoom(picked, true);
        }

        /// <summary>
        /// The nearest room shown on the map within 45 degrees of the pushed direction.
        /// </summary>
        public override void OnNavigationStart(Vector2 dir)
        {
            if (!picked)
                return;
            var next = RoomDisplays.Select(d => d.roomReference)
                .Where(r => r != picked && r.ExploreState != RoomExplorationState.Hidden)
                .Where(r => Vector2.Angle(dir, r.Grid - picked.Grid) <= 45)
                .OrderBy(r => ((Vector2)(r.Grid - picked.Grid)).sqrMagnitude).FirstOrDefault();
            if (next)
                CenterOn(next);
        }
    }
}
