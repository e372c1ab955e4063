namespace NEON.Game
{
    public class MinionActor : NPActor
    {
        public void SetFollow(bool follow)
        {
            throw new System.NotImplementedException("area B");
        }
    }
}
