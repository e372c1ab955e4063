/*
 * One element tag and its colour, stored in ElementTable's list.
 */
using System;
using NEON.Framework.GamePlay;
using UnityEngine;

namespace NEON.Game.ScriptableAssets
{
    [Serializable]
    public struct ElementTableEntry
    {
        public Tag element;
        public Color color;
    }
}
