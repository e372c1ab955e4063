/*
 * Flies in a straight line and reflects the direction off whatever the collider touches. It reads
 * up to two contacts and averages the directions to them. It flips the matching sign of the
 * direction, then stores the new direction back to the shared variable. It can also succeed or
 * send a tree event on each bounce.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using NEON.Framework;
using NEON.Game;
using NEON.Game.GameModes;
using UnityEngine;

namespace NEON.Behaviors
{
    public class FlyBounce : FlyAction
    {
        /// <summary>
        /// Holds the absolute value of each component, so a bounce only picks a sign and keeps the
        /// speed split between the axes.
        /// </summary>
        protected Vector2 _absDir;
        protected Vector2 _dir;
        public SharedVector2 dir;

        /// <summary>
        /// Only two contacts are read; any further contacts are ignored.
        /// </summary>
        private readonly ContactPoint2D[] contacts = new ContactPoint2D[2];
        private Rigidbody2D rb;
        public string SendEventOnBounce;
        private Collider2D shape;
        public bool SuccessOnBounce;
        public bool ignoreAllHit = false;
        // precalculated
        protected Vector2 vTemp;

        public override void OnAwake()
        {
            base.OnAwake();
            rb = GetComponent<Rigidbody2D>();
            shape = GetComponent<Collider2D>();
        }

        public override void OnStart()
        {
            base.OnStart();
            _dir = dir.Value.normalized;
            _absDir = new Vector2(Mathf.Abs(_dir.x), Mathf.Abs(_dir.y));
        }

        public override void OnFixedUpdate()
        {
            base.OnFixedUpdate();
        }

        protected override void MovementUpdate()
        {
            var hit = shape.GetContacts(contacts);

            if (hit == 0 || ignoreAllHit)
            {
                mover.SetDesiredVel(_dir * MovementSpeed.Value);
                return;
            }

            vTemp = Vector2.zero;
            for (var i = 0; i < hit; i++) vTemp += (contacts[i].point - (Vector2) transform.position).normalized;
            // Opposite contacts can cancel to a zero vector. The step then returns without
            // changing velocity, keeping the previous one.
            vTemp = vTemp.normalized;
            if (vTemp == Vector2.zero) return;

            float dot = Vector2.Dot(Vector2.up, vTemp);
            // Dot above 0.5 means the wall is within 60 degrees of straight up. Example: direction
            // (0.707, 0.707) hitting a ceiling gives a contact vector of (0, 1) and a dot of 1.
            // The y component becomes -0.707, while x has a dot of 0 and stays the same.
            if (dot > 0.5) _dir.y = -_absDir.y;
            else if (dot < -0.5) _dir.y = _absDir.y;
            
            dot = Vector2.Dot(Vector2.right, vTemp);
            if (dot > 0.5) _dir.x = -_absDir.x;
            else if (dot < -0.5) _dir.x = _absDir.x;

            mover.SetDesiredVel(_dir * MovementSpeed.Value);
            // Writing back means the next OnStart continues in the bounced direction rather than
            // the original one.
            dir.Value = _dir;
            if (SuccessOnBounce) status = TaskStatus.Success;
            // This runs on every call that sees usable contact, so a lingering touch can send the
            // event more than once.
            if (!string.IsNullOrEmpty(SendEventOnBounce))
                GetComponent<BehaviorDesigner.Runtime.BehaviorTree>().SendEvent(SendEventOnBounce);
        }
    }
}
