// Stand-in for UnityEngine.UI (Unity UI): the Image graphic as a property holder, with its alpha cross-fade.
using System.Collections.Generic;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform), typeof(CanvasRenderer))]
    public class Image : MonoBehaviour
    {
        public Sprite sprite;
        public Color color = Color.white;
        [SerializeField] float m_fillAmount = 1f;

        public float fillAmount
        {
            get => m_fillAmount;
            set => m_fillAmount = Mathf.Clamp(value, 0f, 1f);
        }

        public RectTransform rectTransform => transform as RectTransform;

        public CanvasRenderer canvasRenderer => GetComponent<CanvasRenderer>();

        // Sizes the rect to the sprite's pixel size.
        public void SetNativeSize()
        {
            if (sprite != null) rectTransform.sizeDelta = sprite.rect.size;
        }

        // Tweens the CanvasRenderer's alpha to `alpha` over `duration` seconds, as a coroutine on this object would.
        public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale) =>
            Fade.Start(this, alpha, duration, ignoreTimeScale);

        sealed class Fade
        {
            static readonly List<Fade> fades = new List<Fade>();
            Image img;
            CanvasRenderer cr;
            float from, to, duration, elapsed;
            bool unscaled;
            int frame;

            static Fade()
            {
                Engine.OnPreUpdate += Tick;
                Engine.OnReset += fades.Clear;
            }

            internal static void Start(Image img, float alpha, float duration, bool ignoreTimeScale)
            {
                fades.RemoveAll(f => ReferenceEquals(f.img, img));
                var cr = img.canvasRenderer;
                var f = new Fade { img = img, cr = cr, from = cr.GetAlpha(), to = alpha, duration = duration, unscaled = ignoreTimeScale, frame = Engine.FrameCount };
                // Unity's tween runner jumps to the end on an inactive object, and takes its first step at once.
                if (!Lifecycle.IsLive(img.gameObject) || f.Step()) return;
                fades.Add(f);
            }

            // Advances one frame; true when done.
            bool Step()
            {
                if (elapsed >= duration)
                {
                    cr.SetAlpha(to);
                    return true;
                }
                elapsed += unscaled ? Time.unscaledDeltaTime : Time.deltaTime;
                cr.SetAlpha(Mathf.Lerp(from, to, elapsed / duration));
                return false;
            }

            static void Tick()
            {
                foreach (var f in fades.ToArray())
                {
                    if (f.frame == Engine.FrameCount) continue;
                    // Like a coroutine, the fade dies with its object's activity.
                    if (f.img == null || f.cr == null || !Lifecycle.IsLive(f.img.gameObject) || f.Step()) fades.Remove(f);
                }
            }
        }
    }
}
