/*
 * Conditional that mirrors the isOnGround flag of the Actor fetched in OnAwake, giving Success
 * when grounded and Failure otherwise. An Actor component is needed, because it is read without a
 * null check.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using NEON.Game;

namespace NEON.Behaviors
{
    public class IsActorOnGround : Conditional
    {
        private Actor act;

        public override void OnAwake()
        {
            act = GetComponent<Actor>();
        }

        public override TaskStatus OnUpdate()
        {
            if (!act.isOnGround)
            {
                return TaskStatus.Failure;
            }
            return TaskStatus.Success;
        }
    }
}
