/*
 * Gives the player a single special clip. Picking it up first drops any clip already held. It then
 * loads either the clip carried under the pickup or a new instance of ClipPrefab under the gun.
 * Dropping it destroys an empty clip without leaving a pickup; otherwise it moves the clip under
 * the new pickup, so a later pickup reuses that same clip object.
 */
using NEON.Framework;
using NEON.Game.Bullets;
using UnityEngine;

namespace NEON.Game.PowerUps
{
    [CreateAssetMenu(menuName = "Talrilix/Drops/特殊弹夹")]
    public class SpecialClipPowerUp : PowerUp
    {
        public GameObject ClipPrefab;

        protected override bool ChangeMusic => false;

        public override bool CanInteract()
        {
            return true;
        }

        public override bool ManualInteraction()
        {
            return true;
        }

        public override void PickItUp(Pickup pickup, Actor actor)
        {
            base.PickItUp(pickup, actor);
            var pa = this.player;
            var gameState = Global.PlayerState as NEONPlayerState;
            // The clip held before is revoked first, so player state records at most one clip.
            if (gameState.SpecialClip != null)
                gameState.SpecialClip.PowerUp.RevokePickup(this.player.transform.position, this.player.CurrentRoom.transform);

            // A clip dropped earlier travels as a child of its pickup and is found here.
            var c = pickup.gameObject.GetComponentInChildren<SpecialClip>();
            if (c == null)
                c = GameObject.Instantiate(ClipPrefab, pa.Gun.transform).GetComponent<SpecialClip>();
            pa.LoadClip(c);
            gameState.SpecialClip = c;
            // This back-link lets the next clip pickup revoke this one through its power-up.
            c.PowerUp = this;
        }

        public override Pickup RevokePickup(Vector3 pos, Transform parent)
        {
            var pa = this.player;
            var gameState = Global.PlayerState as NEONPlayerState;
            // An empty clip (size 0 or less) is destroyed and null is returned, so callers must
            // handle a missing pickup.
            if (gameState.SpecialClip.ClipSize <= 0)
            {
                gameState.SpecialClip.DestroyClip();
                gameState.SpecialClip = null;
                return null;
            }
            gameState.UpdateLauncher();
            // The pickup is spawned in the player's current room; the parent argument is not used.
            var p = base.RevokePickup(pos, this.player.CurrentRoom.transform);
            gameState.SpecialClip.gameObject.transform.parent = p.transform;
            gameState.SpecialClip = null;
            return p;
        }
    }
}
