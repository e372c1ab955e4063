/*
 * Draws one room cell of the map from its RoomMB. Refresh runs a fixed chain: SyncRoomData settles
 * the exploration state, and with codes 5, 6 or 9 moves it forward and writes it back to the
 * RoomMB. The icons, background and door connectors are then redrawn from that state, and every
 * RectTransform under the icon holder is reset to unit scale. Background objects and connector
 * images are looked up in two serialized dictionaries, one keyed by exploration state and one by
 * door grid offset. In the editor, Refresh calls Awake itself so the icon holder is found even if
 * the component was never awoken.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NEON.Game;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

namespace NEON.UI
{
    [SelectionBase]
    public class MapRoom : MonoBehaviour
    {
        /// <summary>
        /// Maps each exploration state to a background object; RefreshBackground enables the
        /// matching one and disables the rest.
        /// </summary>
        [DrawWithUnity] public ExploreStateGameObject BGs;

        /// <summary>
        /// Maps a door's grid offset to the image drawn for that connector. Keys come from
        /// RoomMB.Doors, mirrored on x for flipped rooms.
        /// </summary>
        [DrawWithUnity] public Vec2Image Connectors;


        /// <summary>
        ///     when exploration state go down to minimap will update
        /// </summary>
        [OnValueChanged("Refresh")]
        public RoomExplorationState ExplorationState = RoomExplorationState.Revealed;

        /// <summary>
        /// Found by Awake as the first GridLayoutGroup among the children, inactive ones included;
        /// the icon methods need it set.
        /// </summary>
        private GridLayoutGroup iconHolder;
        public List<Sprite> Icons;

        public RoomMB roomReference;

        /// <summary>
        /// The order matters. RefreshBackground enables every connector and RefreshConnectors then
        /// turns off those it should hide, so swapping them would leave all connectors lit.
        /// RefreshBackground also has the last word on whether the icon holder is active,
        /// overriding RefreshIconDisplay.
        /// </summary>
        [Button]
        public virtual void Refresh(int SecStateNum = 0)
        {
            if (!Application.isPlaying)
            {
                Awake();
            }

            SyncRoomData(SecStateNum);
            RefreshIconDisplay();
            RefreshBackground();
            RefreshConnectors(SecStateNum);
            UnifiedIcon();
        }

        protected void UnifiedIcon()
        {
            // Icons made in RefreshIconDisplay are parented with SetParent, which keeps their
            // world transform and can leave a non-unit local scale; this resets the holder and
            // every descendant to scale one.
            foreach (var rectTransform in iconHolder.GetComponentsInChildren<RectTransform>(true))
            {
                rectTransform.localScale = Vector3.one;
            }
        }

        /// <summary>
        /// Hidden and ShowIconOnly rooms show no connectors. Otherwise each door's connector is set
        /// from the room it joins. It is off when the door joins nothing or no RoomMB sits above
        /// the joining door; in other cases code 6 or the joined room's state decides it.
        /// </summary>
        protected virtual void RefreshConnectors(int SecStateNum = 0)
        {
            if (ExplorationState == RoomExplorationState.Hidden)
            {
                foreach (var keyValuePair in Connectors)
                {
                    keyValuePair.Value.enabled = false;
                }
            }
            else if (ExplorationState == RoomExplorationState.ShowIconOnly)
            {
                foreach (var keyValuePair in Connectors)
                {
                    keyValuePair.Value.enabled = false;
                }
            }
            else if (roomReference)
            {
                foreach (var pair in roomReference.Doors)
                {
                    var connectorPos = pair.Key;
                    // In a flipped room with negative x scale the key is mirrored, so a door at
                    // (1,0) uses the connector at (-1,0).
                    if (roomReference.NeedFlip && roomReference.transform.localScale.x < 0)
                    {
                        connectorPos.x = -connectorPos.x;
                    }
                    if (!pair.Value.joiningDoor) Connectors[connectorPos].enabled = false;
                    else
                    {
                        // The nearest RoomMB at or above the joining door is taken as the room on
                        // the other side.
                        RoomMB[] joiningRoom = pair.Value.joiningDoor.GetComponentsInParent<RoomMB>(true);
                        if (joiningRoom.Length == 0) Connectors[connectorPos].enabled = false;
                        else
                        {
                            RoomMB room = joiningRoom[0];
                            //如果连接到了隐藏房间，只显示图标化状态的房间
                            if (SecStateNum == 6)
                            {
                                if (room.RoomType == RoomTypes.Secret)
                                {
                                    Connectors[connectorPos].enabled = false;
                                }
                                else
                                {
                                    Connectors[connectorPos].enabled = true;
                                    Connectors[connectorPos].color = new Color(.5f, .5f, .5f, .15f);
                                }

                                // With code 6 the state-based switch below is skipped.
                                continue;
                            }

                            // Example: if the joined room is Explored and this one is only
                            // Revealed, the connector shows at alpha .15; had this room been
                            // Explored as well, alpha would be 1. A Revealed neighbour always gets
                            // the dim .15 line.
                            switch (room.ExploreState)
                            {
                                case RoomExplorationState.Hidden:
                                    Connectors[connectorPos].enabled = false;
                                    break;
                                case RoomExplorationState.ShowIconOnly:
                                    Connectors[connectorPos].enabled = false;
                                    break;
                                case RoomExplorationState.Revealed:
                                    Connectors[connectorPos].enabled = true;
                                    Connectors[connectorPos].color = new Color(.5f, .5f, .5f, .15f);
                                    break;
                                default:
                                    Connectors[connectorPos].enabled = true;
                                    if (roomReference.ExploreState == RoomExplorationState.Revealed)
                                    {
                                        Connectors[connectorPos].color = new Color(.5f, .5f, .5f, .15f);
                                    }
                                    else
                                    {
                                        Connectors[connectorPos].color = new Color(.5f, .5f, .5f, 1f);
                                    }

                                    break;
                            }
                        }
                    }
                }
            }
        }

        private void RefreshBackground()
        {
            // Only the background keyed by the current state stays active.
            foreach (var keyValuePair in BGs)
            {
                keyValuePair.Value.SetActive(keyValuePair.Key == ExplorationState);
            }

            //隐藏状态不显示IconHolder
            if (ExplorationState == RoomExplorationState.Hidden)
            {
                // This returns early, so for Hidden the connectors are left as they were until
                // RefreshConnectors turns them all off.
                iconHolder.gameObject.SetActive(false);
                return;
            }

            //离开房间不会刷新链接状态，所以只能在bg回当前创建链接
            foreach (var keyValuePair in Connectors)
            {
                keyValuePair.Value.enabled = true;
            }

            // The holder is shown for every remaining state except ShowBgOnly, since Hidden
            // returned above.
            iconHolder.gameObject.SetActive(ExplorationState != RoomExplorationState.ShowBgOnly);
        }

        /// <summary>
        /// Both this view and the RoomMB are updated. The other map view compares its own field, so
        /// it makes the same step, and later plain refreshes read the new state back. Code 6:
        /// Hidden to ShowBgOnly, ShowIconOnly to Revealed. Code 5: Hidden to ShowIconOnly,
        /// ShowBgOnly to Revealed. Code 9: any state to Explored. Any other code, including the
        /// default 0, copies the RoomMB's state. Starting states not named for a code are left
        /// alone.
        /// </summary>
        private void SyncRoomData(int SecStateNum = 0)
        {
            // Without a RoomMB, the state and the icon list stay as they are.
            if (!roomReference) return;
            if (SecStateNum == 6)
            {
                if (ExplorationState == RoomExplorationState.Hidden)
                {
                    ExplorationState = RoomExplorationState.ShowBgOnly;
                    roomReference.ExploreState = RoomExplorationState.ShowBgOnly;
                }
                else if (ExplorationState == RoomExplorationState.ShowIconOnly)
                {
                    ExplorationState = RoomExplorationState.Revealed;
                    roomReference.ExploreState = RoomExplorationState.Revealed;
                }
            }
            else if (SecStateNum == 5)
            {
                if (ExplorationState == RoomExplorationState.Hidden)
                {
                    ExplorationState = RoomExplorationState.ShowIconOnly;
                    roomReference.ExploreState = RoomExplorationState.ShowIconOnly;
                    roomReference.RefreshIconCache(true);
                }
                else if (ExplorationState == RoomExplorationState.ShowBgOnly)
                {
                    ExplorationState = RoomExplorationState.Revealed;
                    roomReference.ExploreState = RoomExplorationState.Revealed;
                    roomReference.RefreshIconCache(false);
                }
            }
            else if (SecStateNum == 9)
            {
                if (ExplorationState != RoomExplorationState.Explored)
                {
                    ExplorationState = RoomExplorationState.Explored;
                    roomReference.ExploreState = RoomExplorationState.Explored;
                    roomReference.RefreshIconCache(true);
                }
            }
            else ExplorationState = roomReference.ExploreState;

            // Every path that gets here ends by taking the RoomMB's icon list for
            // RefreshIconDisplay.
            Icons = roomReference.RoomICons;
        }

        /// <summary>
        /// Existing icon children are reused. With three children and one sprite, the first child
        /// gets the sprite and the other two are destroyed. With one child and three sprites, two
        /// new 32 by 32 Image objects named after their sprites are added. Icons are built for
        /// Explored, ShowIconOnly, and rooms whose RoomMB has showIconOnReveal; ShowBgOnly only
        /// hides the holder, and any other case removes every icon.
        /// </summary>
        private void RefreshIconDisplay()
        {
            if (ExplorationState == RoomExplorationState.Explored ||
                ExplorationState == RoomExplorationState.ShowIconOnly ||
                roomReference && roomReference.showIconOnReveal)
            {
                int index = 0;
                // The children are copied to an array first, because DestroyImmediate in the
                // editor removes them from the holder at once and would disturb a live
                // enumeration.
                foreach (Transform item in iconHolder.transform.Cast<Transform>().ToArray())
                {
                    if (index >= Icons.Count)
                    {
                        // In play mode Destroy waits until the end of the frame; outside play mode
                        // DestroyImmediate is needed.
                        if (Application.isPlaying) Destroy(item.gameObject);
                        else DestroyImmediate(item.gameObject);
                    }
                    else
                    {
                        item.GetComponent<Image>().sprite = Icons[index];
                    }

                    index++;
                }

                for (; index < Icons.Count; index++)
                {
                    var newIcon = new GameObject(Icons[index].name, typeof(Image));
                    newIcon.transform.SetParent(iconHolder.transform);
                    newIcon.GetComponent<Image>().sprite = Icons[index];
                    newIcon.GetComponent<RectTransform>().sizeDelta = new Vector2(32, 32);
                }
            }
            else if (ExplorationState == RoomExplorationState.ShowIconOnly)
            {
                roomReference.RefreshIconCache(true);
                int index = 0;
                foreach (Transform item in iconHolder.transform)
                {
                    if (index >= Icons.Count)
                    {
                        if (Application.isPlaying) Destroy(item.gameObject);
                        else DestroyImmediate(item.gameObject);
                    }
                    else
                    {
                        item.GetComponent<Image>().sprite = Icons[index];
                    }

                    index++;
                }

                for (; index < Icons.Count; index++)
                {
                    var newIcon = new GameObject(Icons[index].name, typeof(Image));
                    newIcon.transform.SetParent(iconHolder.transform);
                    newIcon.GetComponent<Image>().sprite = Icons[index];
                    newIcon.GetComponent<RectTransform>().sizeDelta = new Vector2(32, 32);
                }

                iconHolder.gameObject.SetActive(true);
            }
            else if (ExplorationState == RoomExplorationState.ShowBgOnly)
            {
                iconHolder.gameObject.SetActive(false);
            }
            else
            {
                foreach (Transform item in iconHolder.transform.Cast<Transform>().ToArray())
                {
                    if (Application.isPlaying) Destroy(item.gameObject);
                    else DestroyImmediate(item.gameObject);
                }
            }
        }

        /// <summary>
        /// This is public so Refresh can call it outside play mode, where Unity does not run Awake
        /// for this component.
        /// </summary>
        public void Awake()
        {
            iconHolder = GetComponentInChildren<GridLayoutGroup>(true);
        }


        [Serializable]
        public class Vec2Image : Dict<Vector2Int, Image>
        {
        }
    }

    [Serializable]
    public class ExploreStateGameObject : Dict<RoomExplorationState, GameObject>
    {
    }
}
