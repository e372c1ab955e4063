using UnityEngine;

namespace NEON.Game
{
    /// <summary>
    /// Keeps an effect on the object it follows, each frame after everything has moved.
    /// </summary>
    public class FollowTransform : MonoBehaviour
    {
        public Transform following;

        private void LateUpdate()
        {
            if (following)
                transform.position = following.position;
        }
    }
}
