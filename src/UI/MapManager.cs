/*
 * Keeps a full map and a minimap of the generated level in step with the player. Start registers
 * this object as the shared instance, waits for Global, then hooks its handlers to EventHub
 * events. ConstructMinimap builds both views from the level's rooms and sets constructed; until
 * then the room and move handlers do nothing. Room enter and exit events go to both views, and the
 * last exited room is kept so the next entry can redraw it as well. Encounter and clear events
 * decide whether the full map may open, and the button methods send one of the numbered refresh
 * codes to chosen rooms in both views.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using NEON.Framework;
using NEON.Game;
using NEON.Game.Level;
using NEON.Game.GameModes;
using NEON.Game.Managers;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Room = NEON.Game.Room;

namespace NEON.UI
{
    public class MapManager : MonoBehaviour
    {
        /// <summary>
        /// Set at the start of Start, so it is null until this component's first Start has run.
        /// </summary>
        public static MapManager Instance;
        /// <summary>
        /// Stays false until ConstructMinimap has run; the handlers check it so events that arrive
        /// before the views hold any rooms are ignored.
        /// </summary>
        public bool constructed;
        private RoomMB curRoom;
        public FullMapView FullMap;
        private InputManager inputMan;
        private Level lvl;

        [AssetsOnly]
        [AssetList(Path = "NEON/Art/Sprites/UI/UI_map")]
        public MapRoom MiniBossRoomPrefab;

        [AssetsOnly]
        [AssetList(Path = "NEON/Art/Sprites/UI/UI_map")]
        public MapRoom MiniLinkRoomPrefab;

        public MiniMapView MiniMap;
        public RectTransform MiniMapRoot;

        [AssetsOnly]
        [AssetList(Path = "NEON/Art/Sprites/UI/UI_map")]
        public MapRoom MiniNormalRoomPrefab;

        /// <summary>
        /// Room passed to the last exit event; the enter handler hands it to both views so the room
        /// just left is redrawn along with the new one.
        /// </summary>
        private RoomMB PrevActiveRoom;
        private NEONPlayerState ps => Global.PlayerState as NEONPlayerState;

        protected IEnumerator Start()
        {
            // Instance is set before the wait, so other code can find this object while the event
            // subscriptions below are still pending.
            Instance = this;
            while (Global.Instance == null) yield return null;
            inputMan = Global.GetService<InputManager>();
            EventHub hub = Global.GetService<EventHub>();
            hub.OnLevelFinishGeneration += ConstructMinimap;
            hub.OnPlayerExitsRoom += PlayerOutMoveEventHandler;
            hub.OnPlayerEntersRoom += PlayerInMoveEventHandler;
            hub.OnRoomRevealed += RefreshRoom;
            hub.OnToggleMap += ShowFullMap;
            hub.ForceRoomUIRefresh += RefreshRoom;
            // An encounter only blocks opening the full map until the room is cleared; canShowMap
            // is checked only in ShowFullMap, so a map that is already open is not closed.
            hub.OnEncounterEnemy += () => { canShowMap = false; };
            hub.OnRoomCleared += () => { canShowMap = true; };
        }

        /// <summary>
        /// Opens the full map as a UI menu centred on the current room, passing teleport as its
        /// mode. It refuses before construction, during an encounter, or while any UI menu is
        /// stacked (UIStacks above zero).
        /// </summary>
        private void ShowFullMap(bool teleport)
        {
            if (!constructed) return;
            if (!canShowMap) return;
            if (Global.GetService<InputManager>().UIStacks > 0) return;
            FullMap.teleportMode = teleport;
            inputMan.AddUiMenu(FullMap);
            FullMap.CenterOn(curRoom);
        }

        public void RefreshRoom(RoomMB room)
        {
            if (!constructed) return;
            FullMap.RefreshRoom(room);
            MiniMap.RefreshRoom(room);
        }


        [Button]
        public void OpenAllLinkRoom()
        {
            // Code 9 makes each Linker room Explored in both views and in its RoomMB, and
            // refreshes that room's icon cache.
            for (int i = 0; i < Level.Instance.rooms.Count; i++)
            {
                var room = Level.Instance.rooms[i].RoomObject.GetComponent<RoomMB>();
                if (room.RoomType == RoomTypes.Linker)
                {
                    FullMap.RefreshRoom(room, 9);
                    MiniMap.RefreshRoom(room, 9);
                }
            }
        }

        [Button]
        public void RefreshRoomOnlyBg()
        {
            // Code 6 on every non-secret room turns Hidden into ShowBgOnly and ShowIconOnly into
            // Revealed, and hides connectors that lead to secret rooms.
            for (int i = 0; i < Level.Instance.rooms.Count; i++)
            {
                var room = Level.Instance.rooms[i].RoomObject.GetComponent<RoomMB>();
                if (room.RoomType != RoomTypes.Secret)
                {
                    FullMap.RefreshRoom(room, 6);
                    MiniMap.RefreshRoom(room, 6);
                }
            }
        }

        [Button]
        public void RefreshRoomOnlyIcon(bool OnlyShowSecret = false)
        {
            // Code 5 turns Hidden into ShowIconOnly and ShowBgOnly into Revealed. With
            // OnlyShowSecret only secret rooms get it; otherwise non-secret rooms do, plus secret
            // ones when the player state has ShowSecretRoomIcon set.
            for (int i = 0; i < Level.Instance.rooms.Count; i++)
            {
                var room = Level.Instance.rooms[i].RoomObject.GetComponent<RoomMB>();
                if (OnlyShowSecret)
                {
                    if (room.RoomType == RoomTypes.Secret)
                    {
                        FullMap.RefreshRoom(room, 5);
                        MiniMap.RefreshRoom(room, 5);
                    }
                }
                else if (room.RoomType != RoomTypes.Secret || ps.ShowSecretRoomIcon)
                {
                    FullMap.RefreshRoom(room, 5);
                    MiniMap.RefreshRoom(room, 5);
                }
            }
        }

        [Button]
        public void OpenSecretPassage(RoomMB r = null, bool isOnceEffect = false)
        {
            StartCoroutine(_OpenSecretPassage(r, isOnceEffect));
        }

        private IEnumerator _OpenSecretPassage(RoomMB r = null, bool isOnceEffect = false)
        {
            yield return new WaitForSeconds(1f);

            // The current room is read after the one-second wait, so it is the room the player is
            // in at that later moment.
            var room = (Global.GameMode as BattleMode).Player.CurrentRoom;
            if (r != null)
            {
                room = r;
            }

            // Inactive children are searched too, so hidden doors are included.
            var allDoor = room.GetComponentsInChildren<DoorObj>(true);

            if (allDoor.Length == 0)
            {
                yield break;
            }

            for (int i = 0; i < allDoor.Length; i++)
            {
                allDoor[i].DestroyIfSecretPassage();
            }
        }

        [Button]
        public void OpenSecretPassageOnce()
        {
            // Does the same as the delayed version, but at once and for every door in the whole
            // level instead of one room.
            var allDoor = Level.Instance.GetComponentsInChildren<DoorObj>(true);

            if (allDoor.Length == 0)
            {
                return;
            }

            for (int i = 0; i < allDoor.Length; i++)
            {
                allDoor[i].DestroyIfSecretPassage();
            }
        }


        private void PlayerInMoveEventHandler(RoomMB room)
        {
            if (!constructed) return;
            // The views are refreshed before FullMap.CurRoom and curRoom change; curRoom is the
            // room ShowFullMap centres on.
            FullMap.PlayerInMoveEventHandler(room, PrevActiveRoom);
            FullMap.CurRoom = room;
            MiniMap.PlayerInMoveEventHandler(room, PrevActiveRoom);
            curRoom = room;
        }

        private void PlayerOutMoveEventHandler(RoomMB room)
        {
            if (!constructed) return;
            FullMap.PlayerOutMoveEventHandler(room);
            MiniMap.PlayerOutMoveEventHandler(room);
            PrevActiveRoom = room;
        }

        private void Awake()
        {
        }

        /// <summary>
        /// Runs on each level generation. Both views are emptied first so rooms from an earlier
        /// level do not remain, then one entry per room is built in each. The full map is hidden
        /// afterwards and is shown again only through ShowFullMap.
        /// </summary>
        private void ConstructMinimap(Level lvl)
        {
            this.lvl = lvl;
            FullMap.ClearExistingContent();
            MiniMap.ClearExistingContent();
            foreach (var room in lvl.rooms)
            {
                FullMap.ConstructRoom(room);
                MiniMap.ConstructRoom(room);
            }

            FullMap.gameObject.SetActive(false);
            constructed = true;
        }

        private bool canShowMap = true;
    }
}
