/*
 * Turns each pickup in the player's current room into a projectile. For every pickup, a coroutine
 * waits a random 0 to 0.5 seconds, moves the owner's first ProjectileLauncher onto the pickup,
 * fires a slow shot, puts the launcher back and destroys the pickup. The task reports Success
 * immediately, so these coroutines finish after it has ended.
 */
using System.Collections;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using NEON.Framework;
using NEON.Game;
using NEON.Game.GameModes;
using NEON.Game.Launchers;
using UnityEngine;

namespace NEON.Behaviors
{
    public class ChangeCoinToBomb: Action
    {
        public int BombID = 79;
        private TaskStatus status = TaskStatus.Success;
        protected BulletLauncher launcher;
        protected PoolsManager Pool => ((BattleMode) Global.GameMode).PoolsManager;
        
        private Vector3 pos;
        private float speed;

        public override void OnStart()
        {
            var player = ((BattleMode) Global.GameMode).Player;
            var room = player.CurrentRoom;
            Debug.Log(room.gameObject.name);
            var Pickups = room.GetComponentsInChildren<Pickup>();
            if (Pickups != null && Pickups.Length != 0)
            {
                launcher = gameObject.GetComponentsInChildren<ProjectileLauncher>()[0];
                speed = launcher.BulletSpeed;
                // The launcher's speed is saved so it can be restored after each shot; its position
                // is saved again before each shot, as the boss may move meanwhile.
                pos = launcher.transform.position;
                foreach (var pickup in Pickups)
                {
                    StartCoroutine(Transform(pickup));
                }
            }
        }

        protected IEnumerator Transform(Pickup t)
        {
            yield return new WaitForSeconds(Random.Range(0f, 0.5f));
            // The pickup may have been destroyed during the wait, in which case it is skipped.
            if (!t)
            {
                yield break;
            }
            pos = launcher.transform.position;
            
            // The upward part is 2 and the horizontal part is the pickup's x offset from the
            // launcher's current spot. A pickup at x 3 with the launcher at x 1 gives (2, 2).
            var force = Vector2.up * 2;
            force.x = t.transform.position.x - pos.x;

            // The position and speed are changed only around this single shot and restored right
            // after, so other coroutines still see the launcher's real state.
            launcher.transform.position = t.transform.position;
            launcher.BulletSpeed = 1;
            launcher.Attack(force);
            launcher.transform.position = pos;
            launcher.BulletSpeed = speed;
            
            // The short delay lets the shot leave before the pickup disappears.
            t.DestroySelf(0.02f);
        }

        public override TaskStatus OnUpdate()
        {
            return status;
        }
    }
}
