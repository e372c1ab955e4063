/*
 * Postures an actor can take; Normal is 0, so an unset value reads Normal.
 */
namespace NEON.Game
{
    public enum ActorPosture
    {
        Normal,
        Holding
    }
}
