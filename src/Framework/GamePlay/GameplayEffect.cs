using UnityEngine;

namespace NEON.Framework.GamePlay
{
    /// <summary>
    /// Effect applied to an object, e.g. when an element overheats.
    /// </summary>
    public class GameplayEffect : ScriptableObject
    {
    }
}
