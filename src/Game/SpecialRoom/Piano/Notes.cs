/*
 * Piano notes stored as semitone offsets from C4, which is 0. Each octave spans 12 values, and a
 * trailing "s" marks a sharp. The range runs from C1 at -36 to C6 at 24, so moving up one octave
 * adds 12 (A4 = 9, A5 = 21). Below C4 every value is negative. For example, B3 = -1 sits just
 * under C4, and C3 = -12 is one octave below it.
 */
using UnityEngine;

namespace NEON.Game.SpecialRoom.Piano
{
    public enum Notes
    {
        C1 = -36,
        C1s = -35,
        D1 = -34,     
        D1s = -33,
        E1 = -32,      
        F1 = -31,
        F1s = -30,
        G1 = -29,
        G1s = -28,
        A1 = -27,
        A1s = -26,
        B1 = -25,
        C2 = -24,
        C2s = -23,
        D2 = -22,
        D2s = -21,
        E2 = -20,      
        F2 = -19,
        F2s = -18,
        G2 = -17,
        G2s = -16,
        A2 = -15,
        A2s = -14,
        B2 = -13,
        C3 = -12,
        C3s = -11,
        D3 = -10,
        D3s = -9,
        E3 = -8,      
        F3 = -7,
        F3s = -6,
        G3 = -5,
        G3s = -4,
        A3 = -3,
        A3s = -2,
        B3 = -1,
        
        /// <summary>
        /// Zero point of the scale; notes above it count upward by semitone.
        /// </summary>
        C4 = 0, 
        C4s = 1,
        D4 = 2,
        D4s = 3,
        E4 = 4,      
        F4 = 5,
        F4s = 6,
        G4 = 7,
        G4s = 8,
        A4 = 9,
        A4s = 10,
        B4 = 11,
        C5 = 12,
        C5s = 13,
        D5 = 14,
        D5s = 15,
        E5 = 16,     
        F5 = 17,
        F5s = 18,
        G5 = 19,
        G5s = 20,
        A5 = 21,
        A5s = 22,
        B5 = 23,
        C6 = 24,
    }
}
