using System;
using NEON.Framework;
using UnityEngine;

namespace NEON.Game.Managers
{
    /// <summary>
    /// Impact effects per physics material.
    /// </summary>
    public class MaterialEffectsManager : Service
    {
        public void SpawnEffect(PhysicsMaterial2D mat, Vector2 point, Vector2 normal, int sizeIndex)
        {
            throw new NotImplementedException("area F");
        }
    }
}
