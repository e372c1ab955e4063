/*
 * Aiming or input directions, including both diagonals and a no-direction value.
 */
using UnityEngine;

namespace NEON.Game {
    public enum InputDirection {
        Horizontal,
        Up,
        DiagonalUp,
        Down,
        DiagonalDown,
        None
    }
}
