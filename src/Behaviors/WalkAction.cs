/*
 * Base for walking tasks. After the movement setup on awake, it caches the actor's collider shape
 * and a layer mask for the Ground layer.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;
using NEON.Game;

namespace NEON.Behaviors
{
    public abstract class WalkAction : MovementAction
    {
        protected int groundLayer;
        protected Actor monsterActor;
        protected Collider2D shape;

        public override void OnAwake()
        {
            base.OnAwake();
            monsterActor = transform.GetComponent<Actor>();
            shape = monsterActor.shape;

            groundLayer = LayerMask.GetMask("Ground");
        }
    }
}
