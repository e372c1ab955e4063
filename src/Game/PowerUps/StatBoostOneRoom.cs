using Sirenix.OdinInspector;
using NEON.Framework;
using NEON.Game.GameModes;
using NEON.Game.Managers;
using UnityEngine;
using UnityEngine.Serialization;

namespace NEON.Game.PowerUps
{
    /// <summary>
    /// Stat boost whose attributes last until the player leaves the room.
    /// </summary>
    [CreateAssetMenu(menuName = "Talrilix/PowerUp/房间内属性增强")]
    public class StatBoostOneRoom : StatBoost
    {
        public override void PickItUp(Pickup p, Actor actor)
        {
            base.PickItUp(p, actor);
            var e = Global.GetService<EventHub>();
            // Subscribed on each pickup. The handler unsubscribes itself on the first room exit,
            // so it runs once.
            e.OnPlayerExitsRoom += ExitsRoomReMoveStat;
        }

        /// <summary>
        /// The attributes are revoked only while the player still holds the boost (dropping it
        /// revoked them already), and it stops being held, so it is not dropped and revoked again.
        /// </summary>
        public virtual void ExitsRoomReMoveStat(RoomMB r)
        {
            var gameState = Global.PlayerState as NEONPlayerState;
            if (gameState.PowerUps.Contains(this))
                gameState.RevokeAttrs(values);
            gameState.RemovePowerUp(this);
            var e = Global.GetService<EventHub>();
            e.OnPlayerExitsRoom -= ExitsRoomReMoveStat;
        }
    }
}
