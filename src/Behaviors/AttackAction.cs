using System.Collections;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using NEON.Game;
using UnityEngine;

namespace NEON.Behaviors
{
    /// <summary>
    /// Base of the monster attacks: wind-up animation, the attack itself, then a recovery time
    /// before the task succeeds.
    /// </summary>
    public abstract class AttackAction : Action
    {
        public string TriggerKeyAttack;
        public string TriggerKeyPreAttack;
        public string TriggerKeyAttackType;
        public SharedFloat PreAttackTime;
        public SharedInt AttackType;
        public SharedFloat AttackDamage;

        protected TaskStatus status;
        protected Animator anim;
        protected NPActor monster;

        protected abstract void Attack(int i = 0);

        protected virtual void AttackInstant()
        {
            throw new System.NotImplementedException("area E");
        }

        protected IEnumerator FinishTimer()
        {
            throw new System.NotImplementedException("area E");
        }

        public override void OnAwake()
        {
            throw new System.NotImplementedException("area E");
        }

        public override void OnStart()
        {
            throw new System.NotImplementedException("area E");
        }

        public override TaskStatus OnUpdate()
        {
            throw new System.NotImplementedException("area E");
        }

        public override void OnEnd()
        {
            throw new System.NotImplementedException("area E");
        }

        public override void OnConditionalAbort()
        {
            throw new System.NotImplementedException("area E");
        }
    }
}
