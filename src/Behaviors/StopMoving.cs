/*
 * Action that brakes the owner's Mover to a halt. OnStart sets the desired velocity to zero, using
 * DeltaAcceleration as the acceleration. OnUpdate keeps running until the rigidbody's velocity is
 * exactly zero.
 */
using NEON.Game;
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using NEON.Framework;
namespace NEON.Behaviors
{
    [TaskCategory("NEON/Action")]


    public class StopMoving : Action
    {

        protected Mover mover;

        protected TaskStatus status = TaskStatus.Running;

        private float timer;
        private bool shouldEnableGravity;
        /// <summary>
        /// Becomes the mover's MoveAcc and is not restored afterward; DesiredVel is likewise left
        /// at zero.
        /// </summary>
        public SharedFloat DeltaAcceleration = 100f;

        public override void OnAwake()
        {
            base.OnAwake();

            mover = Owner.GetComponent<Mover>();
        }
        public override void OnStart()
        {

            status = TaskStatus.Running;

            // Gravity is saved and disabled so the mover can brake to rest. It is restored on stop
            // or when the task ends otherwise.
            shouldEnableGravity = mover.HasGravity;
            mover.HasGravity = false;

            mover.MoveAcc = DeltaAcceleration.Value;

            mover.DesiredVel = Vector2.zero;

       
        }
        public override void OnEnd()
        {
            mover.HasGravity = shouldEnableGravity;

            base.OnEnd();
        }
        public override void OnConditionalAbort()
        {
            mover.HasGravity = shouldEnableGravity;

            base.OnConditionalAbort();
        }
        public override TaskStatus OnUpdate()
        {
            
            

            // Compares for exact equality, with no tolerance, so the task runs until the mover has
            // fully stopped.
            if (mover.rb.velocity == Vector2.zero)
            {
                mover.HasGravity = shouldEnableGravity;
                return TaskStatus.Success;
            }
            
            return TaskStatus.Running;
        }


    }
}
