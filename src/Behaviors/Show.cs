/*
 * Action that plays an appear animation. OnStart starts a coroutine that fires the "_show" trigger
 * on the first Animator in the owner's children. The task reports Running until Duration seconds
 * have passed, then reports Success.
 */
using System.Collections;
using System.Collections.Generic;
using NEON.Game;
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

namespace NEON.Behaviors
{
    [TaskCategory("NEON/Appear")]
    public class Show : Action
    {
        protected string TriggerKeyShow = "_show";

        protected Animator anim;

        protected TaskStatus status = TaskStatus.Running;

        public SharedFloat Duration = 1f;

        public override void OnAwake()
        {
            base.OnAwake();
            anim = Owner.GetComponentInChildren<Animator>();
            
        }
        public override void OnStart()
        {
            // Reset on every start, so a rerun task waits again instead of returning the previous
            // Success.
            status = TaskStatus.Running;
            StartCoroutine(Drill());

        }

        private IEnumerator Drill()
        {
            anim.SetTrigger(TriggerKeyShow);
            // The wait length comes from Duration, not from the animation clip.
            yield return new WaitForSeconds(Duration.Value);
            status = TaskStatus.Success;
        }
        public override TaskStatus OnUpdate()
        {
            return status;
        }

    }
}
