/*
 * Plays the owner's transform animation and succeeds after TransformTime seconds, optionally
 * making the owner's Killable invulnerable for that span. The coroutine started in OnStart sets
 * the trigger and the type integer, waits, then clears the flag; OnUpdate reports Running until
 * then.
 */
using System.Collections;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using NEON.Game;
using UnityEngine;

namespace NEON.Behaviors
{
    public class BossTransform : Action
    {
        protected TaskStatus status = TaskStatus.Running;
        public float TransformTime = 1;

        protected string TriggerKeyTransform = "_trans";
        protected string TriggerKeyTransformType = "_transType";

        protected Animator Anim;

        /// <summary>
        /// Shared flag read both before and after the wait to decide whether to set and then clear
        /// isGodLike.
        /// </summary>
        public SharedBool IsGodLike;
        public int TransformType;
        
        public override void OnAwake()
        {
            base.OnAwake();
            // The Animator is looked up once on the owner or its children when the tree is built.
            Anim = Owner.GetComponentInChildren<Animator>();
        }

        public override void OnStart()
        {
            StartCoroutine(PlayTransform());
            status = TaskStatus.Running;
        }

        protected IEnumerator PlayTransform()
        {
            if (IsGodLike.Value)
            {
                Owner.GetComponent<Killable>().isGodLike = true;
            }
            
            Anim.SetTrigger(TriggerKeyTransform);
            Anim.SetInteger(TriggerKeyTransformType,TransformType);

            yield return new WaitForSeconds(TransformTime);
            
            if (IsGodLike.Value)
            {
                Owner.GetComponent<Killable>().isGodLike = false;
            }
            
            status = TaskStatus.Success;
        }

        public override TaskStatus OnUpdate()
        {
            return status;
        }
    }
}
