namespace NEON.Game.PowerUps
{
    /// <summary>
    /// Gives the player Amount hearts back (in halves, as Hearts counts them).
    /// </summary>
    public class HeartPowerUp : PowerUp
    {
        public int Amount = 2;

        public override void PickItUp(Pickup pickup, Actor actor)
        {
            base.PickItUp(pickup, actor);
            player.GetComponent<Hearts>().AddHeart(Amount);
        }
    }
}
