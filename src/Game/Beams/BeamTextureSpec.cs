/*
 * Serializable pairing of a beam texture with a pixel height value.
 */
using System;
using UnityEngine;

namespace NEON.Game.Beams
{
    [Serializable]
    public struct BeamTextureSpec
    {
        public float PixelHeight;
        public Texture2D Texture;
    }
}
