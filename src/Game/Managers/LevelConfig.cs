/*
 * Asset holding the room counts, room prefabs, grid size and visual theme for building a level.
 * Three of the counts get a random increase once, applied lazily by whichever getter is called
 * first. Deviate writes the increase into the fields themselves, so the base values are not kept.
 */
using Sirenix.OdinInspector;
using UnityEngine;

namespace NEON.Game.Managers
{
    [CreateAssetMenu(fileName = "LevelConfig", menuName = "Talrilix/Configs/LevelConfig")]
    public class LevelConfig : ScriptableObject
    {
        [InfoBox("MaxSingleNormalRoom+Deviation", InfoMessageType.Info)]
        public int MaxSingleNormalRoom = 99;
        
        [InfoBox("NormalRoomInNeed+Deviation", InfoMessageType.Info)]
        public int NormalRoomInNeed = 4;
        
        [InfoBox("SpecialRoomInNeed+Deviation", InfoMessageType.Info)]
        public int SpecialRoomInNeed = 5;
        
        public float[] ORoomOdd = { .8f,.6f,.4f, 0f };

        public GameObject StartingLinkerRoom;
        public GameObject[] NormalRooms;
        public GameObject[] LinkerRooms;
        [System.Obsolete]
        public GameObject[] SpecialRooms;
        public GameObject[] BossRooms;
        public RoomList SpecialRoomList;
        public GameObject[] SecretRoomList;
        public int levelHeight;
        public int levelWidth;

        public ThemeManager.VisualTheme LevelTheme;

        /// <summary>
        /// Not serialized by Unity, because it is protected and has no SerializeField.
        /// </summary>
        protected bool Deviated = false;

        public void Deviate()
        {
            // This guard makes the increase happen only once per loaded instance.
            if (Deviated)
                return;
            // Integer Random.Range excludes its upper bound: 4 with deviation 3 becomes 4, 5 or 6.
            // A deviation of 0 adds nothing.
            NormalRoomInNeed += Random.Range(0, NormalRoomInNeedDeviation);
            MaxSingleNormalRoom += Random.Range(0, MaxSingleNormalRoomDeviation);
            SpecialRoomInNeed += Random.Range(0,SpecialRoomInNeedDeviation);
            Deviated = true;
        } 

        /// <summary>
        /// Reading the field directly before any getter has run gives the value without deviation.
        /// </summary>
        public int GetNormalRoomInNeed()
        {
            if (!Deviated)
                Deviate();
            return NormalRoomInNeed;
        }

        public int GetSpecialRoomInNeed()
        {
            if (!Deviated)
                Deviate();
            return SpecialRoomInNeed;
        }

        public int GetMaxSingleNormalRoom()
        {
            if (!Deviated)
                Deviate();
            return MaxSingleNormalRoom;
        }

        #region Deviation Parameters
        
        public int MaxSingleNormalRoomDeviation;
        public int NormalRoomInNeedDeviation;

        public int SpecialRoomInNeedDeviation;

        #endregion
    }
}
