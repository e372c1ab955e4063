using UnityEngine;

namespace NEON.UnityExtensions
{
    /// <summary>
    /// Inspector attribute that shows a field without letting it be edited.
    /// </summary>
    public class EditorReadOnlyAttribute : PropertyAttribute
    {
    }
}
