/*
 * Base for movement tasks. On awake it caches the NPActor and Mover and sets the target position
 * to the actor's current spot. On start it applies acceleration and max speed from the shared
 * variables. On each update it turns the actor to face its movement or its target before returning
 * status. Subclasses supply MovementUpdate.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using NEON.Game;
using UnityEngine;

namespace NEON.Behaviors
{
    /// <summary>
    /// Good method to inherit if Action has mostly to do with movement/pathfinding.
    /// </summary>
    public abstract class MovementAction : Action
    {
        public SharedFloat DeltaAcceleration = 100;
        public SharedBool faceMovementDirection = true;
        public SharedFloat MovementSpeed = 5;   
        
        protected bool hasTarget;
        protected NPActor mon;       

        protected Mover mover;
        protected TaskStatus status = TaskStatus.Running;
        
        protected Vector3 targetPosition;


        protected abstract void MovementUpdate();

        /// <summary>
        /// Called when tree is instantiated, very similar to Awake() except happening later.
        /// </summary>
        public override void OnAwake()
        {
            base.OnAwake();
            mon = transform.GetComponent<NPActor>();
            mover = transform.GetComponent<Mover>();
            targetPosition = transform.position;            
        }

        /// <summary>
        /// Called when method is first called, very similar to Start().
        /// </summary>
        public override void OnStart()
        {
            status = TaskStatus.Running;
            // The same value is used for both acceleration arguments.
            mover.SetAcceleration(DeltaAcceleration.Value, DeltaAcceleration.Value);
            mover.MaxSpeed = MovementSpeed.Value;
        }

        public override TaskStatus OnUpdate()
        {
            UpdateFacing();
            return status;
        }

        public virtual void UpdateFacing()
        {
            if (faceMovementDirection.Value)
            {
                // Facing flips only when the desired x velocity points against it; an x velocity
                // of zero keeps the current facing.
                if (mon.isFacingRight && mover.DesiredVel.x < 0)
                {
                    mon.isFacingRight = false;
                }
                else if (!mon.isFacingRight && mover.DesiredVel.x > 0)
                {
                    mon.isFacingRight = true;
                }
            }
            else
            {
                // When not facing movement, the actor turns toward its target only while hasTarget
                // is set. A target at the same x makes it face left.
                if (hasTarget)
                {
                    var dirToTarget = mon.GetTargetPosition() - transform.position;
                    mon.isFacingRight = dirToTarget.x > 0;
                }
            }
        }
    }
}
