// Stand-in for UnityEngine (rendering, animation and particles): immediate-mode GUI and editor gizmos, which draw nothing here.
namespace UnityEngine
{
    public static class GUI
    {
        public static Color color = Color.white;

        // Nothing is drawn: the label is dropped.
        public static void Label(Rect position, string text) { }
    }

    // Gizmos draw only in the editor's scene view; at run time they do nothing, as in a player build.
    public static class Gizmos
    {
        public static Color color = Color.white;
        public static void DrawRay(Vector3 from, Vector3 direction) { }
        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawWireSphere(Vector3 center, float radius) { }
        public static void DrawIcon(Vector3 center, string name, bool allowScaling = true) { }
    }
}
