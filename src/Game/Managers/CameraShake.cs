using System.Collections;
using UnityEngine;

namespace NEON.Game.Managers
{
    /// <summary>
    /// Shakes the camera it is on.
    /// </summary>
    public class CameraShake : MonoBehaviour
    {
        private Coroutine shaking;
        private Vector3 rest;

        /// <summary>
        /// Moves the camera around its place, frequency swings a second, amplitude units at first
        /// and fading to nothing over duration seconds of real time; a new shake replaces one
        /// still running.
        /// </summary>
        public void Shake(float duration, float frequency, float amplitude)
        {
            if (shaking != null)
                StopCoroutine(shaking);
            else
                rest = transform.localPosition;
            shaking = StartCoroutine(Shaking(duration, frequency, amplitude));
        }

        private IEnumerator Shaking(float duration, float frequency, float amplitude)
        {
            for (var t = 0f; t < duration; t += Time.unscaledDeltaTime)
            {
                var angle = 2 * Mathf.PI * frequency * t;
                var size = amplitude * (1 - t / duration);
                transform.localPosition = rest + new Vector3(Mathf.Sin(angle), Mathf.Cos(angle * 1.3f), 0) * size;
                yield return null;
            }

            Stop();
        }

        private void OnDisable()
        {
            if (shaking != null)
                Stop();
        }

        private void Stop()
        {
            transform.localPosition = rest;
            shaking = null;
        }
    }
}
