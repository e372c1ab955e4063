/*
 * Serializable sequence step linking a key note to the notes that are played for it.
 */
using System;

namespace NEON.Game.SpecialRoom.Piano
{
    [Serializable]
    public struct SequenceEntry
    {
        public Notes KeyNote;
        public PlayNote[] playNotes;
    }
}
