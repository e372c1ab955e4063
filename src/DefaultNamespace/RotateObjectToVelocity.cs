/*
 * Points the object's up axis along its Rigidbody2D velocity while airborne, and snaps it back to
 * world up whenever the Actor on the same object reports being on the ground.
 */
using NEON.Game;
using UnityEngine;

namespace DefaultNamespace
{
    public class RotateObjectToVelocity : MonoBehaviour
    {
        private Rigidbody2D rb;
        private Actor actor;

        public Transform target;

        private void Awake()
        {
            rb = GetComponent<Rigidbody2D>();
            actor = GetComponent<Actor>();
        }

        void Update()
        {
            if (actor.isOnGround)
            {
                transform.up = Vector3.up;
            }
            else
            {
                transform.up = rb.velocity.normalized;
            }
        }
    }
}
