/*
 * A serializable Dict from string keys to Vector2 values.
 */
using System;
using UnityEngine;

namespace NEON.Game
{
    [Serializable]
    public class StringVector2 : Dict<string, Vector2>
    {
    }
}
