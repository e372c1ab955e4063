using UnityEngine;

namespace NEON.Game
{
    /// <summary>
    /// A doorway's wall piece; one that hides a secret passage can be blown away.
    /// </summary>
    public class DoorObj : MonoBehaviour
    {
        public DoorStates State;

        public void DestroyIfSecretPassage()
        {
            if (State == DoorStates.Secret)
                Destroy(gameObject);
        }
    }
}
