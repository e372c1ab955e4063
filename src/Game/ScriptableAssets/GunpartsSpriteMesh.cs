/*
 * A serializable map from each gun skin part to its sprite.
 */
using System;
using UnityEngine;

namespace NEON.Game.ScriptableAssets
{
    [Serializable]
    public class GunpartsSpriteMesh : Dict<SkinParts, Sprite>
    {
    }
}
