/*
 * Cycles the colour of a TMP text or Image on this object through a gradient. On enable it finds a
 * target if none is held and restarts the cycle, and each frame it samples the gradient with a
 * cosine of unscaled time.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace NEON.UI
{
    public class PulsingUIElement : MonoBehaviour
    {
        public float Frequency = 2;

        //TMP or Image
        private Component target;
        public Gradient colorGrad;

        public pulsingMode mode;

        private float timer;

        public enum pulsingMode
        {
            none,
            TMP,
            Image,
        }

        private void OnEnable()
        {
            if (target == null)
            {
                // Looks for a target until one is found, whatever mode is set. TMP text is tried
                // before Image.
                trySetMode();
            }

            timer = 0;
        }


        // Update is called once per frame
        void Update()
        {
            // t runs from 1 down to 0 and back: it is 1 at timer 0, and one full cycle takes
            // 2π/Frequency seconds, about 3.14 s at the default of 2.
            float t = (Mathf.Cos(timer * Frequency) + 1) * .5f;
            switch (mode)
            {
                case pulsingMode.TMP:
                    (target as TMP_Text).color = colorGrad.Evaluate(t);
                    break;
                case pulsingMode.Image:
                    (target as Image).color = colorGrad.Evaluate(t);
                    break;
                case pulsingMode.none: break;
            }

            // Unscaled time keeps the pulse running when Time.timeScale is zero.
            timer += Time.unscaledDeltaTime;
        }


        /// <summary>
        /// If neither component exists, target stays null and mode is left as it was.
        /// </summary>
        private void trySetMode()
        {
            target = GetComponent<TMP_Text>();
            if (target)
            {
                mode = pulsingMode.TMP;
                return;
            }

            target = GetComponent<Image>();
            if (target)
            {
                mode = pulsingMode.Image;
                return;
            }
        }
    }
}
