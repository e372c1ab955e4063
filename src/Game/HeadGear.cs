/*
 * Holds references to the goggle and hat objects currently worn.
 */
using UnityEngine;

namespace NEON.Game
{
    public class HeadGear : MonoBehaviour
    {
        public GameObject CurrentGoggle;
        public GameObject CurrentHat;
    }
}
