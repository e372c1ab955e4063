/*
 * Makes a monster dash at the player once the attack fires, then slow down and end the task.
 * Before the attack fires, each physics step holds the monster still and turns it toward the
 * player. When the attack fires, it sets the dash direction and the dashing flag, and later
 * physics steps drive the body at a fixed speed. The dash lasts dashDistance divided by dashSpeed
 * seconds. When that time runs out, the velocity is scaled down, the task succeeds and the pooled
 * dash effect is returned.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using NEON.Framework;
using UnityEngine;

namespace NEON.Behaviors
{
    public class DashAttack : AttackAction
    {
        private LayerMask _layerMask;
        protected CircleCollider2D col;
        private Vector2 dashDirection;
        private float dashDuration;
        /// <summary>
        /// False until Attack runs, so OnFixedUpdate keeps the monster still and facing the player.
        /// Once true, it switches to driving the dash.
        /// </summary>
        private bool dashing;
        public SharedFloat AfterDashSpeed = 0.5f;
        public SharedFloat dashDistance = 100;
        public SharedFloat dashSpeed = 30;
        public SharedBool groundDash = false;
        private NEON.Game.FollowTransform fx;
        private Transform fxPoint;
        protected Rigidbody2D rb;
        protected override bool EndsItself => true;

        protected override void Attack(int i)
        {
            rb.velocity = Vector2.zero;
            dashing = true;
            dashDirection = (Vector2) (((NEON.Game.GameModes.BattleMode) Global.GameMode).Player.transform.position -
                                       transform.position);
            if (groundDash.Value) dashDirection.y = 0; //zero out the y so it doesn't fly into the sky
            // If the player is straight above during a ground dash, the vector is zero here and
            // stays zero, so the monster does not move.
            dashDirection = dashDirection.normalized;
        }

        public override void OnAwake()
        {
            base.OnAwake();
            (rb, col) = Owner.GetComponents<Rigidbody2D, CircleCollider2D>();
            _layerMask = LayerMask.GetMask("Player");
            fxPoint = anim.transform.Find("DashFXPoint");
        }

        public override void OnStart()
        {
            anim.SetInteger("_atkType", (int) NEON.Framework.GamePlay.AttackAnimType.Dash);
            base.OnStart();
            // Example with the defaults: 100 / 30 gives about 3.33 seconds of dashing. A dashSpeed
            // of 0 makes the float division infinite, and the countdown then never reaches zero.
            dashDuration = dashDistance.Value / dashSpeed.Value;
            // Resets state left from an earlier run, so each start waits in the face-player branch
            // until Attack fires.
            dashing = false;
        }

        protected override void AttackInstant()
        {
            base.AttackInstant();
            fx = Global.GetService<PoolsManager>().Spawn<NEON.Game.FollowTransform>(23,
                fxPoint ? fxPoint.position : transform.position, true);
            // The effect tracks the DashFXPoint child when the animator has one, and falls back to
            // the monster's own transform.
            fx.following = fxPoint ? fxPoint : transform;
        }

        public override void OnFixedUpdate()
        {
            if (dashing)
            {
                monster.isFacingRight = dashDirection.x > 0;
                // Velocity is rewritten every step, so collisions cannot change the dash path.
                rb.velocity = dashDirection * dashSpeed.Value;
                if (dashDuration <= 0)
                {
                    // This scales the velocity just set above. With the defaults, 30 units per
                    // second becomes 15, which lets the monster coast out of the dash.
                    rb.velocity = rb.velocity * AfterDashSpeed.Value;
                    status = TaskStatus.Success;
                    if (fx && fx.gameObject.activeSelf)
                        fx.GetComponent<Poolable>().Despawn();
                }

                dashDuration -= Time.fixedDeltaTime;
            }
            else
            {
                var playerLocation =
                    ((NEON.Game.GameModes.BattleMode) Global.GameMode).Player.transform.position - transform.position;
                monster.isFacingRight = playerLocation.x > 0;
                rb.velocity = Vector2.zero;
                if (fx && fx.gameObject.activeSelf)
                    fx.GetComponent<Poolable>().Despawn();
            }
        }
    }
}
