/*
 * Finds the Animator on the owner or its children and stores its GameObject in a shared variable.
 * It succeeds if one exists and fails otherwise.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

namespace NEON.Behaviors
{
    public class GetAnimator : Action
    {
        protected Animator anim;
        protected TaskStatus status = TaskStatus.Running;
        public SharedGameObject Stored;

        public override void OnAwake()
        {
            base.OnAwake();
            // Looked up once at awake. Every later start reuses this reference instead of
            // searching again.
            anim = Owner.GetComponentInChildren<Animator>();
        }

        public override void OnStart()
        {
            if (anim != null)
            {
                // The task stores the Animator's GameObject, not the Animator itself.
                Stored.Value = anim.gameObject;
                status = TaskStatus.Success;
            }
            else status = TaskStatus.Failure;
        }

        public override TaskStatus OnUpdate()
        {
            return status;
        }
    }
}
