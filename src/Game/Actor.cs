using UnityEngine;

namespace NEON.Game
{
    public class Actor : MonoBehaviour
    {
        public Collider2D shape;

        public bool isFacingRight
        {
            get => throw new System.NotImplementedException("area B");
            set => throw new System.NotImplementedException("area B");
        }

        public bool isOnGround => throw new System.NotImplementedException("area B");

        public bool isOnAir => throw new System.NotImplementedException("area B");
    }
}
