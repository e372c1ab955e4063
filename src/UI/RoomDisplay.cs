/*
 * Base for a map cell that draws one room according to its exploration state. Setting
 * roomBehavior, or enabling the object with a room assigned, calls Refresh. Refresh toggles the
 * active image, inactive image and icon, dims revealed rooms, and hides this object's own Image
 * for hidden rooms. It then lets the subclass update its doors through RefreshDoors.
 */
using System;
using NEON.Game;
using NEON.UnityExtensions;
using UnityEngine;
using UnityEngine.UI;

namespace NEON.UI
{
    public abstract class RoomDisplay : MonoBehaviour
    {
        [SerializeField] [EditorReadOnly] private RoomMB _rdt;
        public Image ActiveImage;
        
        public Image Icon;
        public Image InactiveImage;

        public Image LeftImage;
        public Image RightImage;
        
        public RoomMB roomBehavior {
            get => _rdt;
            set
            {
                _rdt = value;
                Refresh();
            }
        }

        public void Refresh()
        {
            switch (roomBehavior.ExploreState)
            {
                case RoomExplorationState.Active:
                case RoomExplorationState.Selected:
                    ActiveImage.gameObject.SetActive(true);
                    InactiveImage.gameObject.SetActive(false);
                    InactiveImage.color = Color.white;
                    // Icon is optional; the null-conditional skips it when it is unassigned.
                    Icon?.gameObject.SetActive(true);
                    break;
                case RoomExplorationState.Revealed:
                    // Revealed rooms show the inactive image at 15% opacity, while the other
                    // states reset it to white so that a room leaving Revealed is not left dim.
                    InactiveImage.color = new Color(1,1,1,.15f);
                    ActiveImage.gameObject.SetActive(false);
                    InactiveImage.gameObject.SetActive(true);
                    Icon?.gameObject.SetActive(true);
                    break;
                case RoomExplorationState.Explored:
                    InactiveImage.color = Color.white;
                    ActiveImage.gameObject.SetActive(false);
                    InactiveImage.gameObject.SetActive(true); 
                    Icon?.gameObject.SetActive(true);
                    break;
                case RoomExplorationState.Hidden:
                    ActiveImage.gameObject.SetActive(false);
                    InactiveImage.gameObject.SetActive(false);
                    InactiveImage.color = Color.white;
                    Icon?.gameObject.SetActive(false);
                    break;
                default:
                    // Any state not listed throws, so a new RoomExplorationState value needs its
                    // own case here.
                    throw new ArgumentOutOfRangeException();
            }
            
            // Requires an Image on this same object.
            GetComponent<Image>().enabled = roomBehavior.ExploreState != RoomExplorationState.Hidden;
            RefreshDoors();
        }

        public abstract void RefreshDoors();

        private void OnEnable()
        {
            // Skipped until a room is assigned, because Refresh reads that room's state.
            if (roomBehavior != null)
                Refresh();
        }
    }

}
