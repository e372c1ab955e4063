/*
 * Checks two rotation components by reading the angle of an object's right or up axis after frames
 * run. Angle turns transform.right into degrees with Atan2. Both sides of each comparison are
 * wrapped into [0, 360) with Mathf.Repeat, so readings on either side of zero still compare equal.
 */
using DefaultNamespace;
using NEON.Game;
using UnityEngine;
using Xunit;

namespace NEON.Tests
{
    /// <summary>
    /// Job B7: a rotator spins by time and mirrors when moving left; a body points along its
    /// velocity in the air and stands upright on the ground.
    /// </summary>
    public class RotatorTests : GameTest
    {
        private static float Angle(Transform t) => Mathf.Atan2(t.right.y, t.right.x) * Mathf.Rad2Deg;

        [Fact]
        public void A_rotator_spins_by_time_and_mirrors_when_going_left()
        {
            Boot();
            var rotator = new GameObject("Saw").AddComponent<Rotator>();
            // 0.25 turns per second is 90 degrees per second, so after t seconds the expected
            // angle is t * 90.
            rotator.RotationPerSecond = 0.25f;
            Engine.Run(1);
            Assert.Equal(Mathf.Repeat(Time.time * 90, 360), Mathf.Repeat(Angle(rotator.transform), 360), 1);

            // Moving left reverses the spin. The last check shows it stays reversed on the next
            // frame, when the rotator no longer moves.
            rotator.transform.position += Vector3.left;
            Engine.Run(1);
            Assert.Equal(Mathf.Repeat(-Time.time * 90, 360), Mathf.Repeat(Angle(rotator.transform), 360), 1);
            Engine.Run(1);
            Assert.Equal(Mathf.Repeat(-Time.time * 90, 360), Mathf.Repeat(Angle(rotator.transform), 360), 1);
        }

        [Fact]
        public void A_body_points_along_its_velocity_in_the_air_and_stands_up_on_the_ground()
        {
            Boot();
            var go = new GameObject("Dart", typeof(Rigidbody2D), typeof(CircleCollider2D), typeof(Actor));
            go.transform.position = new Vector3(-2, 3, 0);
            go.AddComponent<RotateObjectToVelocity>();
            var rb = go.GetComponent<Rigidbody2D>();
            // Rising at 45 degrees, the body's up axis is expected to line up with its normalized
            // velocity.
            rb.velocity = new Vector2(3, 3);
            Engine.Run(1);
            var up = go.transform.up;
            Assert.Equal(rb.velocity.normalized.x, up.x, 2);
            Assert.Equal(rb.velocity.normalized.y, up.y, 2);

            // Waits up to 120 frames for the actor to land; one more frame lets the body turn
            // upright.
            RunUntil(() => go.GetComponent<Actor>().isOnGround, 120);
            Engine.Run(1);
            Assert.Equal(1f, go.transform.up.y, 3);
        }
    }
}
