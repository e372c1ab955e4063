// Stand-in for UnityEngine (Unity engine, 2D physics): the rigidbody's state, its enums and physics materials.
namespace UnityEngine
{
    public enum RigidbodyType2D { Dynamic, Kinematic, Static }

    public enum CollisionDetectionMode2D { Discrete, Continuous }

    // Moved by World on the fixed step: Dynamic bodies fall and stop at solid colliders, Kinematic ones
    // move by their velocity only, Static ones stay.
    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float gravityScale = 1f;
        public float mass = 1f;
        public RigidbodyType2D bodyType;
        public bool simulated = true;
        public bool freezeRotation;
        public CollisionDetectionMode2D collisionDetectionMode;
        public PhysicsMaterial2D sharedMaterial;

        // Applied and cleared by the next step.
        internal Vector2 force;
        internal Vector2? moveTarget;
        // The velocity the last step moved with, before stops took from it (for relativeVelocity).
        internal Vector2 stepVelocity;

        public Rigidbody2D()
        {
            World.Register(this);
        }

        public Vector2 position
        {
            get => transform.position;
            set => transform.position = new Vector3(value.x, value.y, transform.position.z);
        }

        // A force: the next step adds force / mass * dt to the velocity of a Dynamic body.
        public void AddForce(Vector2 force) => this.force += force;

        // The next step moves the body there instead of by its velocity (a Dynamic one still stops at solids).
        public void MovePosition(Vector2 position) => moveTarget = position;
    }

    public class PhysicsMaterial2D : Object
    {
    }
}
