/*
 * Spins the object around Z at RotationPerSecond full turns per second, and reverses direction
 * while the object moves left.
 */
using UnityEngine;

namespace NEON.Game
{
    public class Rotator : MonoBehaviour
    {
        public bool FlipIfGoingLeft = true;
        private bool Fliped = false;
        private Vector2 lastPosition = Vector2.zero;
        public float RotationPerSecond = 2f;

        private void OnEnable()
        {
            lastPosition = transform.position;
        }

        private void Update()
        {
            if (FlipIfGoingLeft)
            {
                if (transform.position.x < lastPosition.x)
                {
                    Fliped = true;
                }
                else if (transform.position.x > lastPosition.x)
                {
                    Fliped = false;
                }
                lastPosition = transform.position;
            }

            // The angle comes straight from Time.time rather than being accumulated: 2 turns per
            // second at 0.25 seconds gives 180 degrees. Because of this, a flip jumps to the
            // mirrored angle.
            transform.localRotation = Quaternion.Euler(0, 0, Time.time * RotationPerSecond * (Fliped ? -360 : 360));
        }
    }
}
