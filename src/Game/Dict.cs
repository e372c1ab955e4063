using System;
using System.Collections.Generic;

namespace NEON.Game
{
    /// <summary>
    /// A Dictionary the inspector can edit.
    /// </summary>
    [Serializable]
    public class Dict<TKey, TValue> : Dictionary<TKey, TValue>
    {
    }
}
