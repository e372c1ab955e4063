/*
 * Serializable dictionary from string keys to float values, with no members of its own.
 */
using System;
using NEON.Game;

namespace NEON.Framework
{
    [Serializable]
    public class stringFloat : Dict<string, float>
    {
    }
}
