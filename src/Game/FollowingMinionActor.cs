namespace NEON.Game
{
    public class FollowingMinionActor : MinionActor
    {
        public void DealFollow()
        {
            throw new System.NotImplementedException("area B");
        }

        public void DealSpacing()
        {
            throw new System.NotImplementedException("area B");
        }
    }
}
