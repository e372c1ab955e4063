// Stand-in for TextMeshPro (text rendering plug-in): TMP_Text, a text holder (nothing is drawn).
using UnityEngine;

namespace TMPro
{
    [RequireComponent(typeof(RectTransform))]
    public class TMP_Text : MonoBehaviour
    {
        public string text { get; set; } = "";
        public Color color { get; set; } = Color.white;
    }
}
