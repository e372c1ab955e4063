using System.Collections;
using NEON.Framework;
using UnityEngine;
using UnityEngine.UI;

namespace NEON.Game.Managers
{
    /// <summary>
    /// Full-screen black cover faded over unscaled time, so fades also run while the game is
    /// paused. A fader made at run time builds its own cover and NoGoingBack groups.
    /// </summary>
    public class ScreenFader : PersistentService
    {
        /// <summary>
        /// Ends a pause of the game by setting the time scale back to 1.
        /// </summary>
        public class Pauser
        {
            public void Pause()
            {
                Time.timeScale = 1;
                Debug.Log("ScreenFader pauser: time scale 1");
            }
        }

        public CanvasGroup Cover;
        public CanvasGroup NoGoingBack;
        public Pauser pauser = new Pauser();
        public float LevelCrossSeconds = 0.5f;

        private Coroutine fading;

        protected override void Awake()
        {
            base.Awake();
            // The cover starts opaque, so the first scene fades in from black.
            if (!Cover)
                Cover = CreateGroup("Cover", true);
            if (!NoGoingBack)
                NoGoingBack = CreateGroup("NoGoingBack", false);
        }

        private CanvasGroup CreateGroup(string groupName, bool active)
        {
            var go = new GameObject(groupName, typeof(Canvas), typeof(CanvasGroup), typeof(Image));
            go.transform.SetParent(transform);
            go.GetComponent<Image>().color = new Color(0, 0, 0);
            go.SetActive(active);
            var group = go.GetComponent<CanvasGroup>();
            // Only a picture: clicks go through it.
            group.blocksRaycasts = false;
            return group;
        }

        /// <summary>
        /// Fades the cover from its current alpha to clear over the given unscaled seconds.
        /// </summary>
        public void ToClear(float seconds)
        {
            Debug.Log($"ScreenFader ToClear {seconds}");
            FadeTo(0, seconds);
        }

        /// <summary>
        /// Fades the cover from its current alpha to black over the given unscaled seconds.
        /// </summary>
        public void ToBlack(float seconds)
        {
            Debug.Log($"ScreenFader ToBlack {seconds}");
            FadeTo(1, seconds);
        }

        private void FadeTo(float target, float seconds)
        {
            // A new fade replaces the running one.
            if (fading != null)
                StopCoroutine(fading);
            fading = StartCoroutine(Fade(target, seconds));
        }

        private IEnumerator Fade(float target, float seconds)
        {
            Cover.gameObject.SetActive(true);
            var start = Cover.alpha;
            var t = 0f;
            while (t < seconds)
            {
                yield return null;
                t += Time.unscaledDeltaTime;
                Cover.alpha = Mathf.Lerp(start, target, t / seconds);
            }

            Cover.alpha = target;
            fading = null;
        }

        /// <summary>
        /// The crossing between levels: the cover is held black for LevelCrossSeconds of unscaled
        /// time.
        /// </summary>
        public IEnumerator DoLevelCross()
        {
            Debug.Log("ScreenFader level cross");
            Cover.gameObject.SetActive(true);
            Cover.alpha = 1;
            yield return new WaitForSecondsRealtime(LevelCrossSeconds);
        }
    }
}
