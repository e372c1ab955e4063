/*
 * Six instrument identifiers in an enum marked with the Flags attribute.
 */
using System;

namespace NEON.Game.Managers
{
    [Flags]
    public enum Instrument
    {
        Ins1,
        Ins2,
        Ins3,
        Ins4,
        Ins5,
        Ins6,
    }
}
