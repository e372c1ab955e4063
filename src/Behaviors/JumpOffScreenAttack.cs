/*
 * Action that plays a wind-up, jumps the actor up through the room's ceiling, moves it over the
 * player's x, optionally marks the landing spot, waits, then drops it straight down. OnStart
 * resets the per-run state and launches JumpOffRoutine as a coroutine; the coroutine sets status
 * when the actor lands and OnUpdate only reports it. OnConditionalAbort stops the coroutine and
 * undoes its changes to collisions, knockback resistance and the damage listener.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using BehaviorDesigner.Runtime.Tasks;
using NEON.Game;
using NEON.Game.GameModes;
using NEON.Framework;
using UnityEngine;
using UnityEngine.Events;


#pragma warning disable 1591

namespace NEON.Behaviors
{
    /**To jump off screen, warn player, go down, and report whether the player was hit*/
    public class JumpOffScreenAttack : BehaviorDesigner.Runtime.Tasks.Action
    {
        public BehaviorDesigner.Runtime.SharedFloat preAttackTime = 1f;
        public BehaviorDesigner.Runtime.SharedString preAttackAnimatorKey = "";
        public BehaviorDesigner.Runtime.SharedString preAttackTimeKey = "";

        public BehaviorDesigner.Runtime.SharedFloat GoingUpHeight = 40;
        public BehaviorDesigner.Runtime.SharedFloat GoingUpSpeedMultiplier = 1.5f;

        public BehaviorDesigner.Runtime.SharedFloat StayOffScreenTime = 1f;

        public BehaviorDesigner.Runtime.SharedFloat GoingDownSpeed = 20f;
        public BehaviorDesigner.Runtime.SharedString GoingDownAnimatorKey = "";
        public BehaviorDesigner.Runtime.SharedString LandingAnimatorKey = "";

        public GameObject WarningParticle;

        private Animator anim;
        private Collider2D shape;
        private Mover mover;
        private RoomMB room;
        private CompositeCollider2D[] roomColliders;
        private NPActor actor;

        private PlayerActor pa;
        private TaskStatus status;
        private bool hitPlayer;
        private IEnumerator routine;
        private Killable paKillable;
        private bool oldendure;
        /// <summary>
        /// Kept so the abort path can remove the same delegate the routine added.
        /// </summary>
        private UnityAction<float, Component> onDamaged;

        public override void OnAwake()
        {
            anim = Owner.GetComponentInChildren<Animator>();
            (shape, mover, actor) = transform.GetComponents<Collider2D, Mover, NPActor>();

            // Room colliders are cached once, so the actor must sit under a RoomMB when the task
            // wakes.
            room = Owner.GetComponentInParent<RoomMB>();
            roomColliders = room.GetComponentsInChildren<CompositeCollider2D>();
        }

        IEnumerator JumpOffRoutine()
        {
            // Knockback resistance is saved and forced on for the attack and restored as the
            // routine's last step, or on an abort.
            oldendure= this.mover.EndureSuddenForce;
            this.mover.EndureSuddenForce = true;

            if (anim && preAttackAnimatorKey.Value.Length > 0)
            {
                anim.Play(preAttackAnimatorKey.Value);
            }
            yield return null;

            if (preAttackTimeKey.Value.Length > 0)
            {
                // The animator float gets the reciprocal of the wind-up time, e.g. 0.5 s gives 2.
                anim.SetFloat(preAttackTimeKey.Value, 1 / preAttackTime.Value);
            }
            yield return new WaitForSeconds(preAttackTime.Value);

            while (!mover.IsOnGround) { yield return null; }// wait to land

            while (mover.IsOnGround) //jump off the screen
            {
                // Jump is re-issued each frame until the mover no longer reports ground; with
                // defaults its first argument is 40 × 1.5 = 60.
                mover.Jump(GoingUpHeight.Value * GoingUpSpeedMultiplier.Value, GoingUpHeight.Value);
                yield return null;
            }

            // Room collisions are turned off only after take-off so the actor can pass through the
            // ceiling. They are turned back on below, or on an abort.
            foreach (var c in roomColliders)
            {
                Physics2D.IgnoreCollision(shape, c);
            }

            // Height is measured from the room's origin, not the take-off point, so the climb
            // stops 40 units above the room by default.
            while (transform.position.y - room.transform.position.y  < GoingUpHeight.Value)//wait to go past the overheadroom wall
            {
                if (mover.rb.velocity.y < 0)//if falling, repeat jump until enough height gained 
                {
                    mover.Jump(GoingUpHeight.Value * GoingUpSpeedMultiplier.Value, GoingUpHeight.Value);
                }
                yield return null;
            }
            
            // Only x is snapped, to where the player is at this moment; the drop does not follow
            // later player movement.
            transform.position = new Vector3((Global.GameMode as BattleMode).Player.transform.position.x, transform.position.y);
            if (WarningParticle)
            {
                // The marker goes where a 100-unit downward ray first meets the Room layer; with
                // no hit, none is spawned.
                RaycastHit2D hitinfo = Physics2D.Raycast(transform.position, Vector2.down, 100, LayerMask.GetMask("Room"));
                if (hitinfo.collider)
                {
                    Debug.Log(string.Format("Ray cast hit {0}, at {1}", hitinfo.collider, hitinfo.point));
                    var particle = GameObject.Instantiate(WarningParticle, room.transform);
                    particle.transform.position = hitinfo.point;
                }
            }
            
            yield return new WaitForSeconds(StayOffScreenTime.Value);// wait a while

            // Set once; the loop below only watches position.
            mover.DesiredVel = new Vector2(0, -GoingDownSpeed.Value); //go down
            if (GoingDownAnimatorKey.Value.Length > 0)
            {
                anim.Play(GoingDownAnimatorKey.Value);
            }

            // Collisions return once the actor is within 20 units above the room origin, a fixed
            // value independent of GoingUpHeight.
            while (transform.position.y - room.transform.position.y > 20)//wait to go down past the overheadroom wall
            {
                yield return null;
            }

            foreach (var c in roomColliders)
            {
                Physics2D.IgnoreCollision(shape, c, false);
            }

            // A hit counts only when the MonsterActor found on the damage causer or its parents is
            // this actor, so damage from anything else is ignored.
            void onPlayerDamaged(float damage, Component Causer)
            {
                if (Causer.GetComponentInParent<MonsterActor>() == actor)
                {
                    hitPlayer = true;
                }
            }

            // Listening starts only after collisions are restored, so only hits during the final
            // fall and landing count.
            paKillable.OnDamageEvent.AddListener(onDamaged = onPlayerDamaged);

            while (actor.isOnGround == false)//wait to land
            {
                yield return null;
            }
            if (LandingAnimatorKey.Value.Length > 0)
            {
                anim.Play(LandingAnimatorKey.Value);
            }

            paKillable.OnDamageEvent.RemoveListener(onPlayerDamaged);

            // hitPlayer is cleared in OnStart, so each run reports only its own hits.
            status = hitPlayer ? TaskStatus.Success : TaskStatus.Failure;
            this.mover.EndureSuddenForce = oldendure;
        }

        public override void OnStart()
        {
            status = TaskStatus.Running;
            hitPlayer = false;
            pa = (Global.GameMode as BattleMode).Player;
            paKillable = pa.GetComponent<Killable>();

            routine = JumpOffRoutine();
            StartCoroutine(routine);
        }

        public override void OnConditionalAbort()
        {
            StopCoroutine(routine);
            foreach (var c in roomColliders)
            {
                Physics2D.IgnoreCollision(shape, c, false);
            }
            this.mover.EndureSuddenForce = oldendure;
            // onDamaged is never cleared, so it stays set after any earlier run; removing a
            // listener that is not registered does nothing.
            if (onDamaged != null)
            {
                paKillable.OnDamageEvent.RemoveListener(onDamaged);
            }
        }

        public override TaskStatus OnUpdate()
        {
            return status;
        }
    }
} // namespace Behaviors
#pragma warning restore 1591
