/*
 * Declares BeamManager, a Service subclass with no members of its own.
 */
using NEON.Framework;

namespace NEON.Game.Managers
{ 
    public class BeamManager : Service
    {
        
    }
}
