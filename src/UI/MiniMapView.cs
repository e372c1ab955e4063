/*
 * Builds and scrolls the minimap. One MapRoom per level room is created under the Content child,
 * placed on a 44 by 46 grid, and kept in RoomDisplays for later refreshes. On entering a room it
 * redraws the new and previous rooms and slides Content so the new room sits at the centre.
 * EventHub events hide it during an encounter, redraw every room and show it again when the room
 * is cleared, and show it on OnTransitionReLife.
 */
using System.Collections;
using System.Collections.Generic;
using NEON.Framework;
using NEON.Game;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.UI;

namespace NEON.UI
{
    public class MiniMapView : MonoBehaviour
    {
        /// <summary>
        /// Holds every display made by ConstructRoom; RefreshRoom and the move handlers search it
        /// by RoomMB.
        /// </summary>
        internal List<MapRoom> RoomDisplays = new List<MapRoom>();

        /// <summary>
        /// Pixel step per grid cell, used both to place the rooms and to compute the centring
        /// offset.
        /// </summary>
        private static readonly Vector2 uiGridSize = new Vector2(44f, 46f);

        [AssetsOnly]
        [AssetList(Path = "NEON/Art/Sprites/UI/UI_map")]
        public MapRoom MiniBossRoomPrefab;

        [AssetsOnly]
        [AssetList(Path = "NEON/Art/Sprites/UI/UI_map")]
        public MapRoom MiniSecretRoomPrefab;

        [AssetsOnly]
        [AssetList(Path = "NEON/Art/Sprites/UI/UI_map")]
        public MapRoom MiniLinkRoomPrefab;

        [AssetsOnly]
        [AssetList(Path = "NEON/Art/Sprites/UI/UI_map")]
        public MapRoom MiniNormalRoomPrefab;

        private RectTransform root;
        /// <summary>
        /// The last centring target, kept so OnEnable can slide to it after the object was hidden.
        /// </summary>
        private Vector2 centre;

        public void ClearExistingContent()
        {
            // The tracked displays are destroyed first, then every remaining child of Content, so
            // nothing from the previous build stays.
            foreach (var display in RoomDisplays) Destroy(display.gameObject);
            RoomDisplays.Clear();
            foreach (Transform tile in root) Destroy(tile.gameObject);
        }

        private void Awake()
        {
            // Content is the moving root; the centring coroutine shifts its anchored position.
            root = transform.Find("Content") as RectTransform;
        }

        /// <summary>
        /// Hiding stops a slide and a move while hidden starts none, so showing the map again
        /// slides to the last room it was told of.
        /// </summary>
        private void OnEnable()
        {
            StartCoroutine(DoMapCentering(centre));
        }

        private IEnumerator Start()
        {
            while (Global.Instance == null) yield return null;
            EventHub evh = Global.GetService<EventHub>();
            evh.OnEncounterEnemy += () => { gameObject.SetActive(false); };
            evh.OnRoomCleared += () =>
            {
                // Every room is redrawn with code 0, copying its state from its RoomMB, before the
                // minimap is shown again.
                foreach (var e in RoomDisplays) e.Refresh();
                gameObject.SetActive(true);
            };

            EventHub hub = Global.GetService<EventHub>();
            if (hub != null)
            {
                hub.OnTransitionReLife += OnPlayerTransitionReLife;
            }
        }

        /// <summary>
        /// The prefab is chosen by room type; any type other than Linker, Boss or Secret uses the
        /// normal one. The position is the room's first grid cell times the cell size, so cell
        /// (2,-1) lands at (88,-46).
        /// </summary>
        public void ConstructRoom(Room room)
        {
            MapRoom mapRoomObject;
            switch (room.RoomType)
            {
                case RoomTypes.Linker:
                    mapRoomObject = Instantiate(MiniLinkRoomPrefab, root);
                    break;
                case RoomTypes.Boss:
                    mapRoomObject = Instantiate(MiniBossRoomPrefab, root);
                    break;
                case RoomTypes.Secret:
                    mapRoomObject = Instantiate(MiniSecretRoomPrefab, root);
                    break;
                default:
                    mapRoomObject = Instantiate(MiniNormalRoomPrefab, root);
                    break;
            }

            mapRoomObject.GetComponent<RectTransform>().anchoredPosition =
                (Vector2)room.GridLocation[0] * uiGridSize;
            mapRoomObject.roomReference = room.RoomObject.GetComponent<RoomMB>();
            mapRoomObject.Refresh();
            RoomDisplays.Add(mapRoomObject);
        }

        /// <summary>
        /// Only the first display for that room is refreshed; a room with no display is ignored.
        /// </summary>
        public void RefreshRoom(RoomMB room, int SecStateNum = 0)
        {
            foreach (var display in RoomDisplays)
                if (display.roomReference == room)
                {
                    display.Refresh(SecStateNum);
                    break;
                }
        }

        /// <summary>
        /// The new room and prevActiveRoom are redrawn with code 0, so each copies its state back
        /// from its RoomMB.
        /// </summary>
        public void PlayerInMoveEventHandler(RoomMB room, RoomMB prevActiveRoom)
        {
            foreach (MapRoom display in RoomDisplays)
            {
                if (display.roomReference == room || display.roomReference == prevActiveRoom)
                {
                    display.Refresh();
                }
            }

            CenterMiniMap(room);
        }

        private void CenterMiniMap(RoomMB r)
        {
            /*Stop any other coroutines since they are mutually exclusize*/
            StopAllCoroutines();
            // The root moves opposite to the room's position to bring the room to the middle: Grid
            // (2,-1) gives a centre of (-88,46). If the object is inactive, only the target is
            // stored and OnEnable starts the slide.
            centre = -(Vector2)r.Grid * uiGridSize;
            if (isActiveAndEnabled) StartCoroutine(DoMapCentering(centre));
        }

        private IEnumerator DoMapCentering(Vector2 pos)
        {
            var curVel = Vector2.zero;
            // Eases toward the target each frame with SmoothDamp over roughly a quarter second,
            // stops once within sqrt(0.2), about 0.45 units, then snaps exactly onto it.
            while ((root.anchoredPosition - pos).sqrMagnitude > 0.2f)
            {
                root.anchoredPosition = Vector2.SmoothDamp(root.anchoredPosition, pos, ref curVel, 0.25f);
                yield return 0;
            }

            root.anchoredPosition = pos;
        }

        public void PlayerOutMoveEventHandler(RoomMB room)
        {
            foreach (MapRoom display in RoomDisplays)
            {
                if (display.roomReference == room)
                {
                    display.Refresh();
                    break;
                }
            }
        }

        public void OnPlayerTransitionReLife()
        {
            gameObject.SetActive(true);
        }
    }
}
