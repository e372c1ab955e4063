/*
 * Note length divisions, from a whole note down to a sixteenth.
 */
using UnityEngine;


namespace NEON.Game.SpecialRoom.Piano {
    public enum Tempo {
        One,
        Half,
        Quarter,
        Eighth,
        Sixteenth,
    }
}
