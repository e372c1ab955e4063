/*
 * Conditional task that reflects a shared vector off the first 2D collision with a chosen layer
 * after the task starts, then succeeds on every update until the task starts again.
 */
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

namespace NEON.Behaviors
{
    public class ReflectVector2IfCollide : Conditional
    {
        /// <summary>
        /// One-slot buffer, so GetContacts stores only the first contact point, whose normal is the
        /// reflection axis.
        /// </summary>
        readonly ContactPoint2D[] contacts = new ContactPoint2D[1];

        public LayerMask CollisionLayers = 1 << 0 | 1 << 2 | 1 << 4;

        bool collided;

        public BehaviorDesigner.Runtime.SharedVector3 vectorToReflect;

        public override void OnStart()
        {
            collided = false;
        }

        public override void OnCollisionEnter2D(Collision2D collision)
        {
            if (!collided && CollisionLayers.Contains(collision.collider.gameObject.layer))
            {
                collision.GetContacts(contacts);
                // The Vector3 is reflected as a Vector2, so the stored value comes back with z set
                // to zero.
                vectorToReflect.Value = Vector2.Reflect(vectorToReflect.Value, contacts[0].normal);
                collided = true;
            }
        }

        public override TaskStatus OnUpdate()
        {
            return collided ? TaskStatus.Success : TaskStatus.Failure;
        }
    }
}
