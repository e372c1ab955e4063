using UnityEngine;

namespace NEON.Game
{
    public class SpriteColorDelegate : MonoBehaviour
    {
        public Color BaseColor
        {
            set => throw new System.NotImplementedException("area C");
        }

        public Color DamageColor
        {
            set => throw new System.NotImplementedException("area C");
        }
    }
}
