/*
 * Serializable dictionary from string keys to string values, with no members of its own.
 */
using System;
using NEON.Game;

namespace NEON.Framework
{
    [Serializable]
    public class StringString : Dict<string, string>
    {
    }
}
