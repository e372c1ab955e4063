/*
 * Drives a Rigidbody2D each physics step by steering its velocity toward DesiredVel at a capped
 * rate, then clamping speed and adding jump boosts and a decaying knockback held in
 * ExternalSuddenForce. With gravity, only the horizontal axis is steered and falling speed is
 * floored; without gravity, the whole vector is steered and clamped. Disable and enable save and
 * restore the body's gravity scale.
 */
using System;
using System.Collections;
using NEON.Framework;
using Sirenix.OdinInspector;
using UnityEngine;

namespace NEON.Game
{
    [Serializable]
    public struct ExternalSuddenForce
    {
        public Vector2 DecayRate;

        [ShowInInspector]
        public Vector2 FinalForce { get; private set; }

        [ShowInInspector]
        public bool hasForce { get; private set; }

        /// <summary>
        /// Below a magnitude of 0.2 (squared 0.04), the force counts as spent.
        /// </summary>
        private const float MinForceSqrMagnitude = 0.04f;

        private static readonly Vector2 DefaultDecay = new Vector2(25, 25);

        public void AddForce(Vector2 force, bool forceOverride = false)
        {
            AddForce(force, DefaultDecay, forceOverride);
        }

        public void AddForce(Vector2 force, Vector2 decayRate, bool forceOverride = false)
        {
            // A weaker push is dropped but still marks the force active, so the current stronger
            // one keeps decaying.
            if (forceOverride || force.sqrMagnitude > FinalForce.sqrMagnitude)
            {
                FinalForce = force;
                DecayRate = decayRate;
            }

            hasForce = true;
        }

        public void Update(float deltaTime)
        {
            // With the default decay of 25 and a 0.02 step the factor is 0.5, so a push of 100
            // becomes 50, then 25, then 12.5, and so on.
            FinalForce *= DecayRate * deltaTime;

            if (FinalForce.sqrMagnitude < MinForceSqrMagnitude)
            {
                hasForce = false;
            }
        }
    }

    /// <summary>
    /// Equals and GetHashCode compare by reference identity.
    /// </summary>
    public class Mover : MonoBehaviour, IExternalForceHandler, IEqualityComparer
    {
        [BoxGroup("Mover")] public ExternalSuddenForce SuddenForce;

        [NonSerialized] public Rigidbody2D rb;

        [BoxGroup("Mover")] public Vector2 DesiredVel;

        /// <summary>
        /// Scales per-step rates to a 50 Hz step, so at a 0.02 step MoveAcc is the velocity change
        /// per step.
        /// </summary>
        private const float FixDT = 50;

        private float _garvityScale;

        private int jumpingTicks;
        private float jumpAcc;

        /// <summary>
        /// When set, knockback still decays but is never added to the velocity.
        /// </summary>
        [BoxGroup("Mover")] [LabelText("霸体状态")]
        public bool EndureSuddenForce = false;
        

        //提供给StateMachine读取最高速度
        [BoxGroup("Mover")]
        [ShowInInspector, DisplayAsString]
        public float FinalMaxSpeed
        {
            get { return MaxSpeed * SpeedMult; }
        }

        [BoxGroup("Mover")]
        public float MaxSpeed = 20f;

        [BoxGroup("Mover")]
        public float MoveAcc = 0.1f;



        [BoxGroup("Mover")]
        public float SpeedMult = 1f;

        /// <summary>
        /// False when no Actor sits on the same object.
        /// </summary>
        [ToggleGroup("Debug", "Debug")]
        [ShowInInspector]
        public bool IsOnGround => TryGetComponent(out Actor actor) && actor.isOnGround;

        [ToggleGroup("HasGravity", "Gravity")]
        public bool HasGravity = true;

        [ToggleGroup("HasGravity", "Gravity")]
        //当前施加的最高下降速度
        public float MaxFallingSpeed = -100f;

        public virtual void AddExternalForce(Vector2 force)
        {
            SuddenForce.AddForce(force);
        }

        public new bool Equals(object x, object y)
        {
            return x == y;
        }

        public int GetHashCode(object obj)
        {
            return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(obj);
        }

        protected virtual void Awake()
        {
            rb = this.GetOrAddComponent<Rigidbody2D>();
            SuddenForce = new ExternalSuddenForce();
        }

        [Obsolete("just use .DesiredVel")]
        public virtual void SetDesiredVel(Vector2 desired)
        {
            DesiredVel = desired;
        }

        [Obsolete("use MoveAcc directly")]
        public virtual void SetAcceleration(float accX, float accY)
        {
            // Averages the two axes; for example, 0.2 and 0.4 give 0.3.
            MoveAcc = (accX + accY) * 0.5f;
        }

        public void Init(float deltaAcc, float maxSpeed)
        {
            MoveAcc = deltaAcc;
            MaxSpeed = maxSpeed;
        }

        /// <summary>
        /// With gravity on, a zero scale is raised to 1, but a custom non-zero scale is kept.
        /// </summary>
        private void CheckForGravityMode()
        {
            if (HasGravity)
            {
                if (rb.gravityScale == 0)
                {
                    rb.gravityScale = 1;
                }
            }
            else
            {
                if (rb.gravityScale != 0)
                {
                    rb.gravityScale = 0;
                }
            }
        }

        protected virtual void FixedUpdate()
        {
            CheckForGravityMode();
            float dt = Time.fixedDeltaTime;
            Vector2 currentVelocity = rb.velocity;

            Vector2 delta = DesiredVel - currentVelocity;
            float maxDelta = MoveAcc * dt * FixDT;

            // Gravity mode leaves vertical velocity to the physics engine and steers x only,
            // moving it by at most maxDelta toward the target.
            if (HasGravity)
            {
                // 重力模式下，在组合Desireed和currentvel的时候只接受马里奥的横向移动值
                if (Mathf.Abs(delta.x) > maxDelta)
                {
                    currentVelocity.x += (delta.x > 0 ? maxDelta : -maxDelta);
                }
                else
                {
                    currentVelocity.x += delta.x;
                }
            }
            else
            {
                // Without gravity, the full difference is moved along its own direction, so the
                // step length is capped rather than each axis.
                if (delta.magnitude > maxDelta)
                {
                    currentVelocity += delta.normalized * maxDelta;
                }
                else
                {
                    currentVelocity += delta;
                }
            }

            if (HasGravity)
            {
                // Floor for falling speed, raised by one step of gravity: with a gravity y of
                // -9.81 and a 0.02 step, the default -100 becomes about -99.8.
                currentVelocity.y = Mathf.Max(currentVelocity.y, MaxFallingSpeed - Physics2D.gravity.y * Time.fixedDeltaTime);
                currentVelocity.x = Mathf.Clamp(currentVelocity.x, -FinalMaxSpeed, FinalMaxSpeed);
            }
            else
            {
                currentVelocity = Vector2.ClampMagnitude(currentVelocity, FinalMaxSpeed);
            }

            // The jump boost is added after the speed clamp.
            if (jumpingTicks > 0)
            {
                jumpingTicks--;
                currentVelocity += new Vector2(0, jumpAcc) * FixDT * Time.fixedDeltaTime;
            }

            // Decay runs before use, so at the default rate a fresh push is already halved on its
            // first step. Dividing by mass makes heavier bodies move less, and the push is added
            // after clamping.
            SuddenForce.Update(dt);
            if (SuddenForce.hasForce && !EndureSuddenForce)
            {
                currentVelocity += SuddenForce.FinalForce / rb.mass;
            }

            // Writes only on change, so the body's velocity is left untouched when nothing
            // differs.
            if (rb.velocity != currentVelocity)
            {
                rb.velocity = currentVelocity;
            }
        }

        /// <summary>
        /// Ignored without gravity. Signs are dropped, and the boost lasts ceil(velocity /
        /// acceleration) steps; for example, 20 and 3 give 7 steps that each add 3 at 50 Hz.
        /// </summary>
        public void Jump(float jumpVelocity, float jumpAcceleration)
        {
            if (HasGravity)
            {
                jumpVelocity = Mathf.Abs(jumpVelocity);
                jumpAcceleration = Mathf.Abs(jumpAcceleration);
                jumpingTicks = Mathf.CeilToInt(jumpVelocity / jumpAcceleration);
                jumpAcc = jumpAcceleration;
            }
        }

        public void EndJump()
        {
            jumpingTicks = 0;
        }

        private IEnumerator DoJump(int ticks, float upAcceleration)
        {
            WaitForFixedUpdate wait = new WaitForFixedUpdate();
            for (int i = 0; i < ticks; i++)
            {
                rb.velocity += new Vector2(0, upAcceleration) * FixDT * Time.fixedDeltaTime;
                yield return wait;
            }
        }

        [Button]
        public void ChangeVel()
        {
            SetDesiredVel(DesiredVel);
        }

        /// <summary>
        /// Stores the current scale and turns gravity off while disabled.
        /// </summary>
        private void OnDisable()
        {
            _garvityScale = GetComponent<Rigidbody2D>().gravityScale;
            GetComponent<Rigidbody2D>().gravityScale = 0;
            HasGravity = false;
        }

        private void OnEnable()
        {
            // On first enable the stored scale is still 0, so nothing changes; objects with an
            // OrbitalMinionActor stay gravity-free.
            if (GetComponent<OrbitalMinionActor>() != null || Mathf.Approximately(_garvityScale, 0.0f))
            {
                return;
            }

            GetComponent<Rigidbody2D>().gravityScale = _garvityScale;
            HasGravity = true;
        }
    }
}
