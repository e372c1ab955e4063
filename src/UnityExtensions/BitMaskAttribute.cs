/*
 * Marks a field for a custom property drawer and stores the Type it is given in propType.
 */
using UnityEngine;
using System;

namespace NEON.UnityExtensions
{
    public class BitMaskAttribute : PropertyAttribute
    {
        public Type propType;

        public BitMaskAttribute(Type aType)
        {
            propType = aType;
        }
    }
}
