using UnityEngine;

namespace NEON.Game
{
    public class DoorObj : MonoBehaviour
    {
        public void DestroyIfSecretPassage()
        {
            throw new System.NotImplementedException("area I");
        }
    }
}
