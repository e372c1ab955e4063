/*
 * Fades an Image to opaque or to transparent with CrossFadeAlpha, optionally starting by itself
 * after a delay.
 */
using UnityEngine;
using UnityEngine.UI;

namespace NEON.UI
{
    [RequireComponent(typeof(Image))]
    public class ImageFader : MonoBehaviour
    {
        public bool autoStart = true;
        public float autoStartDelay = 1f;
        public float duration = .2f;
        public bool ToBlack = true;

        private Image img;

        private void Awake()
        {
            img = GetComponent<Image>();
        }

        private void Start()
        {
            if (autoStart)
            {
                // When fading out, the image is first made fully visible so that the fade starts
                // from opaque.
                if (!ToBlack)
                {
                    img.canvasRenderer.SetAlpha(1);
                    img.enabled = true;
                }

                // Invoked by name, so Fade has to keep its name.
                Invoke("Fade", autoStartDelay);
            }
        }


        public void Fade()
        {
            if (img == null) return;
            if (ToBlack)
            {
                img.canvasRenderer.SetAlpha(0);
                img.enabled = true;
                // The third argument ignores time scale, so the fade also runs while the game is
                // paused.
                img.CrossFadeAlpha(1, duration, true);
            }
            else
            {
                img.CrossFadeAlpha(0, duration, true);
            }
        }
    }
}
