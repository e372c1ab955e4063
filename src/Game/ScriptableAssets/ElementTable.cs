/*
 * An asset listing element tags, each paired with its colour.
 */
using System.Collections.Generic;
using UnityEngine;

namespace NEON.Game.ScriptableAssets
{
    public class ElementTable : ScriptableObject
    {
        public List<ElementTableEntry> data = new List<ElementTableEntry>();
    }
}
