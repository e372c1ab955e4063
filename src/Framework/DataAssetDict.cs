using System;
using NEON.Game;
using UnityEngine;

namespace NEON.Framework
{
    /// <summary>
    /// Named data assets, read through Global.GetDataAsset.
    /// </summary>
    [Serializable]
    public class DataAssetDict : Dict<string, ScriptableObject>
    {
    }
}
