namespace NEON.Game
{
    /// <summary>
    /// A minion that circles the player: while following it is one of the Minions of the
    /// player's OrbitalMinionManager.
    /// </summary>
    public class OrbitalMinionActor : MinionActor
    {
        private OrbitalMinionManager manager;

        public override void SetFollow(bool follow)
        {
            base.SetFollow(follow);
            LeaveOrbit();
            if (followed)
            {
                manager = followed.GetComponent<OrbitalMinionManager>();
                if (manager)
                {
                    manager.Minions.AddLast(this);
                    manager.ResetAllOrbitalPosition();
                }
            }
        }

        private void LeaveOrbit()
        {
            if (manager)
            {
                manager.Minions.Remove(this);
            }

            manager = null;
        }

        private void OnDestroy()
        {
            LeaveOrbit();
        }
    }
}
