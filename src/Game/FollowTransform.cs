using UnityEngine;

namespace NEON.Game
{
    public class FollowTransform : MonoBehaviour
    {
        public Transform following;
    }
}
