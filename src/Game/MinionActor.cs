using NEON.Framework;
using NEON.Game.GameModes;

namespace NEON.Game
{
    /// <summary>
    /// A friendly minion; while it follows, the player is its target.
    /// </summary>
    public class MinionActor : NPActor
    {
        /// <summary>
        /// The player followed, null while not following.
        /// </summary>
        protected PlayerActor followed;

        public virtual void SetFollow(bool follow)
        {
            followed = follow ? (Global.GameMode as BattleMode)?.Player : null;
            SetTarget(followed ? followed.gameObject : null);
        }
    }
}
