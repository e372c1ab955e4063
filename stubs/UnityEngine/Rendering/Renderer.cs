// Stand-in for UnityEngine (rendering, animation and particles): renderers as property holders; nothing is drawn.
namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode { Off, On, TwoSided, ShadowsOnly }
}

namespace UnityEngine
{
    public class Renderer : Component
    {
        public bool enabled = true;
        public Material sharedMaterial;
        public string sortingLayerName = "Default";
        public Rendering.ShadowCastingMode shadowCastingMode = Rendering.ShadowCastingMode.On;
        public bool receiveShadows = true;
        public bool allowOcclusionWhenDynamic = true;
        [System.NonSerialized] Material instance;

        // The renderer's own copy of its shared material, made on first use and kept.
        public Material material
        {
            get => instance != null ? instance : instance = sharedMaterial != null ? new Material(sharedMaterial) : new Material();
            set => instance = sharedMaterial = value;
        }

        public bool isVisible
        {
            get
            {
                var cam = Camera.main;
                if (cam == null) return true;
                var v = cam.WorldToViewportPoint(transform.position);
                return v.x >= 0 && v.x <= 1 && v.y >= 0 && v.y <= 1;
            }
        }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }
}
