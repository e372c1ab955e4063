// Stand-in for UnityEngine.UI (Unity UI): the Image graphic as a property holder, with its alpha cross-fade.
using System.Collections;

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

        [System.NonSerialized] Coroutine fade;

        // Tweens the CanvasRenderer's alpha to `alpha` over `duration` seconds in a coroutine on this object, which
        // takes its first step at once; on an inactive object the alpha jumps to the end, as Unity's tween runner does.
        public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale)
        {
            if (fade != null) StopCoroutine(fade);
            fade = null;
            if (!gameObject.activeInHierarchy)
            {
                canvasRenderer.SetAlpha(alpha);
                return;
            }
            fade = StartCoroutine(FadeAlpha(alpha, duration, ignoreTimeScale));
        }

        IEnumerator FadeAlpha(float to, float duration, bool unscaled)
        {
            var cr = canvasRenderer;
            var from = cr.GetAlpha();
            for (var elapsed = 0f; elapsed < duration;)
            {
                elapsed += unscaled ? Time.unscaledDeltaTime : Time.deltaTime;
                cr.SetAlpha(Mathf.Lerp(from, to, elapsed / duration));
                yield return null;
            }
            cr.SetAlpha(to);
        }
    }
}
