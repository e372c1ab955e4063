/*
 * Wraps a config key so a string converts to it and it converts to a float, read fresh through
 * Global.Variable with fallback 0 on every access.
 */
using UnityEngine;

namespace NEON.Framework
{
    public struct GlobalVariable
    {
        public string key;
        public static implicit operator GlobalVariable(string value)
        {
            return new GlobalVariable { key = value };
        }
        public static implicit operator float(GlobalVariable gf)
        {
            return gf.Value;
        }
        public float Value
        {
            get
            {
                return Global.Variable(key);
            }
        }
    }
}
