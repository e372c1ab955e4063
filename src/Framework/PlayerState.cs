/*
 * Provides string-keyed handles to float and int values in the player state's attribute table,
 * converting implicitly from a key and to the value. Each handle caches the table on first use;
 * the int handle fetches it again while the cached table has no fixed values.
 */
using System;
using UnityEngine;

namespace NEON.Framework
{
    [Serializable]
    public struct PlayerStateFloat
    {
        public string key;
        public bool valid => key != "";
        public static implicit operator PlayerStateFloat(string value)
        {
            return new PlayerStateFloat {key = value};
        }

        public static implicit operator float(PlayerStateFloat psf)
        {
            return psf.Value;
        }
        /// <summary>
        /// Struct copies made before the first access each fetch their own reference.
        /// </summary>
        private Attri _attriref;

        private Attri attriref => _attriref ?? (_attriref = Global.PlayerState.attrs);

        public void Set(float value)
        {
            attriref.Set(key, value);
        }

        public float Value => attriref.f(key);
    }

    [Serializable]
    public struct PlayerStateInt
    {
        public string key;

        public static implicit operator PlayerStateInt(string value)
        {
            return new PlayerStateInt {key = value};
        }

        public static implicit operator int(PlayerStateInt psf)
        {
            return psf.Value;
        }

        /// <summary>
        /// Reads the value, stores it minus one and returns the handle, so the stored value changes
        /// even when the result is unused; ++ mirrors it.
        /// </summary>
        public static PlayerStateInt operator --(PlayerStateInt psi)
        {
            psi.Set(psi - 1);
            return psi;
        }

        public static PlayerStateInt operator ++(PlayerStateInt psi)
        {
            psi.Set(psi + 1);
            return psi;
        }

        private Attri _attriref;

        /// <summary>
        /// Refetching while FixedValues is empty lets a handle created before the player state was
        /// filled pick up the filled table later.
        /// </summary>
        private Attri attriref =>
            _attriref == null || _attriref.FixedValues.Count == 0 ? (_attriref = Global.PlayerState.attrs) : _attriref;

        public void Set(int value)
        {
            attriref.Set(key, value);
        }

        public int Value => attriref.i(key);
    }
}
