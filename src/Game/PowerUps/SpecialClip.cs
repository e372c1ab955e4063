using UnityEngine;

namespace NEON.Game.PowerUps
{
    public class SpecialClip : MonoBehaviour
    {
        public int ClipSize;

        public PowerUp PowerUp { get; set; }

        public void DestroyClip()
        {
            throw new System.NotImplementedException("area H");
        }
    }
}
