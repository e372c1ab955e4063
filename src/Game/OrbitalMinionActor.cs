namespace NEON.Game
{
    public class OrbitalMinionActor : MinionActor
    {
    }
}
