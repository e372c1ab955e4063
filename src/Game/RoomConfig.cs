using System.Collections.Generic;
using UnityEngine;

namespace NEON.Game
{
    public abstract class RoomConfig : ScriptableObject
    {
        /// <summary>
        /// index -1 asks for a weighted pick.
        /// </summary>
        public abstract GameObject GetPrefab(int index = -1);

        public abstract bool isValid(List<string> errors);
    }
}
