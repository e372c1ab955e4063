/*
 * Serializable entry holding a notes string and a delay value.
 */
using System;

namespace NEON.Game.SpecialRoom.Piano
{
    [Serializable]
    public struct PlayNote
    {
        public string notes;
        public float delay;
    }
}
