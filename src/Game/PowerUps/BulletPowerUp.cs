using NEON.Framework;

namespace NEON.Game.PowerUps
{
    /// <summary>
    /// A power-up acting on the gun core's bullets, each time with the chance Luck.
    /// </summary>
    public class BulletPowerUp : PowerUp
    {
        public float Luck = 1f;

        public override void PickItUp(Pickup pickup, Actor actor)
        {
            base.PickItUp(pickup, actor);
            ((NEONPlayerState)Global.PlayerState).AddPowerUp(this);
        }

        protected bool IsLuck()
        {
            return ((NEONPlayerState)Global.PlayerState).TryLuck(Luck);
        }
    }
}
