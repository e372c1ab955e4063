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

        /// <summary>
        /// Seconds the monster takes to recover after the attack before the task succeeds.
        /// </summary>
        public SharedFloat RecoveryTime = 0.5f;

        protected TaskStatus status;
        protected Animator anim;
        protected NPActor monster;

        private IEnumerator routine;
        private int run;

        protected abstract void Attack(int i = 0);

        /// <summary>
        /// An attack that ends its task itself (a dash when its distance is covered, a shot with
        /// its own FinishTimer) gets no recovery from this base.
        /// </summary>
        protected virtual bool EndsItself => false;

        /// <summary>
        /// The moment the attack lands, before Attack; nothing by default.
        /// </summary>
        protected virtual void AttackInstant()
        {
        }

        /// <summary>
        /// The recovery: after RecoveryTime the attack succeeds, unless it has ended or started
        /// again meanwhile.
        /// </summary>
        protected IEnumerator FinishTimer()
        {
            var started = run;
            yield return new WaitForSeconds(RecoveryTime.Value);
            if (started == run && status == TaskStatus.Running)
                status = TaskStatus.Success;
        }

        public override void OnAwake()
        {
            anim = Owner.GetComponentInChildren<Animator>();
            monster = Owner.GetComponent<NPActor>();
        }

        /// <summary>
        /// The wind-up: the animator gets the attack trigger, the attack type and the wind-up
        /// speed (1 over PreAttackTime); the attack lands after PreAttackTime.
        /// </summary>
        public override void OnStart()
        {
            status = TaskStatus.Running;
            run++;
            if (!string.IsNullOrEmpty(TriggerKeyPreAttack))
                anim.SetFloat(TriggerKeyPreAttack, PreAttackTime.Value > 0 ? 1 / PreAttackTime.Value : 99999);
            if (!string.IsNullOrEmpty(TriggerKeyAttack))
                anim.SetTrigger(TriggerKeyAttack);
            if (!string.IsNullOrEmpty(TriggerKeyAttackType))
                anim.SetInteger(TriggerKeyAttackType, AttackType.Value);
            routine = Strike();
            StartCoroutine(routine);
        }

        private IEnumerator Strike()
        {
            yield return new WaitForSeconds(PreAttackTime.Value);
            AttackInstant();
            Attack(AttackType.Value);
            if (!EndsItself)
                yield return FinishTimer();
        }

        public override TaskStatus OnUpdate()
        {
            return status;
        }

        public override void OnEnd()
        {
            Stop();
        }

        private void Stop()
        {
            run++;
            if (routine != null)
                StopCoroutine(routine);
            routine = null;
        }
    }
}
