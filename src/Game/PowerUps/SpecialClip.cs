using UnityEngine;

namespace NEON.Game.PowerUps
{
    /// <summary>
    /// A special magazine: loaded in the player's gun, its launchers fire in place of the gun's
    /// own, one volley a round, until ClipSize runs out.
    /// </summary>
    public class SpecialClip : MonoBehaviour
    {
        public int ClipSize;

        public PowerUp PowerUp { get; set; }

        public void DestroyClip()
        {
            Destroy(gameObject);
        }
    }
}
