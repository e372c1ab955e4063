using UnityEngine;
using UnityEngine.Events;

namespace NEON.Game
{
    /// <summary>
    /// Anything that takes hits: the player's Hearts or a HitPoints. TakeDamage is the one way in;
    /// the subclass deducts and says whether it still lives.
    /// </summary>
    public abstract class Killable : MonoBehaviour
    {
        public bool isGodLike;
        public UnityEvent<float, Component> OnDamageEvent = new UnityEvent<float, Component>();

        /// <summary>
        /// Raised with the instigator of the killing hit.
        /// </summary>
        public UnityEvent<Component> OnDeathEvent = new UnityEvent<Component>();

        /// <summary>
        /// Real time of the last hit taken; never hit at first.
        /// </summary>
        protected float LastTimeDamaged = float.NegativeInfinity;

        /// <summary>
        /// Hearts belong to the player, every other Killable to the monsters' side.
        /// </summary>
        private Factions Faction => this is Hearts ? Factions.Player : Factions.Monster;

        protected virtual void Awake()
        {
            Hitbox.SetupHitboxes(this, this, Faction == Factions.Player);
        }

        /// <summary>
        /// False when the hit is refused (god-like, in the damage cool-down, not aimed at this side)
        /// or the subclass takes nothing. A hit taken raises OnDamageEvent, pushes back and, when
        /// it kills, raises OnDeathEvent.
        /// </summary>
        public bool TakeDamage(DamageInfo damageInfo)
        {
            if (isGodLike || isDamageCD() || (damageInfo.targetFilter & Faction) == 0)
                return false;
            if (!DeductHP(damageInfo))
                return false;

            LastTimeDamaged = Time.realtimeSinceStartup;
            OnDamageEvent.Invoke(damageInfo.damage, damageInfo.instigator);
            ApplyPushback(damageInfo);
            if (!IsAlive())
                OnDeathEvent.Invoke(damageInfo.instigator);
            return true;
        }

        /// <summary>
        /// Pushes the body by forceVector: through its Mover's knock-back when it has one, else as
        /// an impulse on the velocity.
        /// </summary>
        public static void ApplyPushbackNoKillable(Rigidbody2D rb, DamageInfo damageInfo)
        {
            if (rb.TryGetComponent(out IExternalForceHandler handler))
                handler.AddExternalForce(damageInfo.forceVector);
            else
                rb.velocity += damageInfo.forceVector / rb.mass;
        }

        public virtual void ApplyPushback(DamageInfo damageInfo)
        {
            if (TryGetComponent(out Rigidbody2D rb))
                ApplyPushbackNoKillable(rb, damageInfo);
        }

        public virtual void ForceDie()
        {
            TakeDamage(new DamageInfo
            {
                damage = float.MaxValue,
                instigator = this,
                targetFilter = Factions.All
            });
        }

        /// <summary>
        /// No cool-down by default.
        /// </summary>
        protected virtual bool isDamageCD()
        {
            return false;
        }

        protected abstract bool DeductHP(DamageInfo damageInfo);

        protected abstract bool IsAlive();
    }
}
