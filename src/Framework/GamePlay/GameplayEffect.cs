using UnityEngine;

namespace NEON.Framework.GamePlay
{
    /// <summary>
    /// Effect applied to an object, e.g. when an element overheats: it names the code that runs.
    /// </summary>
    public class GameplayEffect : ScriptableObject
    {
        [TypeReferences.ClassExtends(typeof(GameplayExecution))]
        public TypeReferences.ClassTypeReference Execution;
    }
}
