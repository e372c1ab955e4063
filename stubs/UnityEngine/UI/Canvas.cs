// Stand-in for UnityEngine.UI (Unity UI): the engine-side canvas types (namespace UnityEngine) as property holders.
namespace UnityEngine
{
    [RequireComponent(typeof(RectTransform))]
    public class Canvas : Behaviour
    {
        public Camera worldCamera;
    }

    [RequireComponent(typeof(RectTransform))]
    public class CanvasGroup : Behaviour
    {
        [SerializeField] float m_alpha = 1f;
        public bool interactable = true;
        public bool blocksRaycasts = true;

        /// <summary>
        /// Here this only stores the value; in Unity a group's alpha also multiplies the alpha of
        /// every UI graphic under it.
        /// </summary>
        public float alpha
        {
            get => m_alpha;
            set => m_alpha = Mathf.Clamp(value, 0f, 1f);
        }
    }

    public class CanvasRenderer : Component
    {
        float m_alpha = 1f;

        public void SetAlpha(float alpha) => m_alpha = alpha;
        public float GetAlpha() => m_alpha;
    }
}
