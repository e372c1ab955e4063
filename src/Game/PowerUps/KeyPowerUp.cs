/*
 * Taking this item runs the shared pickup effects, then raises the player-state "Key" attribute by
 * Amount.
 */
using NEON.Framework;

namespace NEON.Game.PowerUps
{
    /// <summary>
    /// Adds Amount to the player's keys.
    /// </summary>
    public class KeyPowerUp : PowerUp
    {
        public int Amount = 1;

        public override void PickItUp(Pickup pickup, Actor actor)
        {
            base.PickItUp(pickup, actor);
            var attrs = Global.PlayerState.attrs;
            // Read and written back, so holding 2 keys with Amount 1 leaves 3.
            attrs.Set("Key", attrs.Get("Key") + Amount);
        }
    }
}
