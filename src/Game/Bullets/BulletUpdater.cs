using UnityEngine;

namespace NEON.Game.Bullets
{
    public class BulletUpdater : MonoBehaviour
    {
        public float BulletSpeedMult = 1.0f;
    }
}
