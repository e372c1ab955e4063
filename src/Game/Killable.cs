using UnityEngine;
using UnityEngine.Events;

namespace NEON.Game
{
    public abstract class Killable : MonoBehaviour
    {
        public bool isGodLike;
        public UnityEvent<float, Component> OnDamageEvent = new UnityEvent<float, Component>();
        public UnityEvent<Component> OnDeathEvent = new UnityEvent<Component>();

        protected float LastTimeDamaged;

        protected virtual void Awake()
        {
            throw new System.NotImplementedException("area C");
        }

        public bool TakeDamage(DamageInfo damageInfo)
        {
            throw new System.NotImplementedException("area C");
        }

        public static void ApplyPushbackNoKillable(Rigidbody2D rb, DamageInfo damageInfo)
        {
            throw new System.NotImplementedException("area C");
        }

        public virtual void ApplyPushback(DamageInfo damageInfo)
        {
            throw new System.NotImplementedException("area C");
        }

        public virtual void ForceDie()
        {
            throw new System.NotImplementedException("area C");
        }

        protected virtual bool isDamageCD()
        {
            throw new System.NotImplementedException("area C");
        }

        protected abstract bool DeductHP(DamageInfo damageInfo);

        protected abstract bool IsAlive();
    }
}
