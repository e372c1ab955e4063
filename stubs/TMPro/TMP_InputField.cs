// Stand-in for TextMeshPro (text rendering plug-in): TMP_InputField, a text field the host types into.
using System.Runtime.CompilerServices;
using UnityEngine;

namespace TMPro
{
    [RequireComponent(typeof(RectTransform))]
    public class TMP_InputField : MonoBehaviour
    {
        // host: the field that has keyboard focus (set by ActivateInputField)
        public static TMP_InputField focused;

        public string text { get; set; } = "";

        public void ActivateInputField()
        {
            focused = this;
        }

        public void DeactivateInputField()
        {
            if (focused == this) focused = null;
        }

        #pragma warning disable CA2255 // hooks the engine before any script runs
        [ModuleInitializer]
        internal static void Hook()
        {
            Engine.OnReset += () => focused = null;
        }
    }
}
