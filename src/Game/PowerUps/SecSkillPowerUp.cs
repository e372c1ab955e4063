using NEON.Framework;

namespace NEON.Game.PowerUps
{
    /// <summary>
    /// Held in the player's single secondary skill slot; taking another drops it.
    /// </summary>
    public class SecSkillPowerUp : PowerUp
    {
        public override void PickItUp(Pickup pickup, Actor actor)
        {
            base.PickItUp(pickup, actor);
            ((NEONPlayerState)Global.PlayerState).AddPowerUp(this);
        }
    }
}
