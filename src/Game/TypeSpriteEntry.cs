/*
 * Serializable pairing of a power-up class type with a sprite that represents it.
 */
using System;
using NEON.Game.PowerUps;
using UnityEngine;

namespace NEON.Game {
    [Serializable]
    public struct TypeSpriteEntry {
        /// <summary>
        /// The inspector lists only classes that extend PowerUp, grouped by namespace.
        /// </summary>
        [TypeReferences.ClassExtends(typeof(PowerUp), Grouping = TypeReferences.ClassGrouping.ByNamespace)]
        public TypeReferences.ClassTypeReference type;
        public Sprite sp;
    }
}
