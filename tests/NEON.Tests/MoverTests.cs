/*
 * Tests of the Mover component on the boot scene's monster. LandedMonster boots, waits until the
 * monster reports ground contact and returns it with its Mover and Rigidbody2D, so every test
 * starts from a resting body standing at y = 0. The tests then drive the Mover through its desired
 * velocity, sudden force, jump and gravity settings and check the Rigidbody2D and transform that
 * result.
 */
using NEON.Game;
using UnityEngine;
using Xunit;

namespace NEON.Tests
{
    /// <summary>
    /// Job B1: the Mover on the spawn room's monster, dropped above the floor.
    /// </summary>
    public class MoverTests : GameTest
    {
        private (MonsterActor, Mover, Rigidbody2D) LandedMonster()
        {
            Boot();
            var monster = Object.FindObjectOfType<MonsterActor>();
            // Waiting on the ground flag rather than a fixed count keeps the tests independent of
            // how long the fall takes.
            RunUntil(() => monster.isOnGround);
            return (monster, monster.GetComponent<Mover>(), monster.GetComponent<Rigidbody2D>());
        }

        [Fact]
        public void A_dropped_monster_lands_on_the_floor_and_stands()
        {
            var (monster, _, rb) = LandedMonster();
            Engine.Run(30);
            Assert.True(monster.isOnGround);
            Assert.False(monster.isOnAir);
            Assert.Equal(0f, monster.transform.position.y, 2);
            Assert.Equal(0f, rb.velocity.y, 2);
        }

        [Fact]
        public void Desired_velocity_is_reached_at_max_speed_and_a_knockback_on_top_decays()
        {
            var (_, mover, rb) = LandedMonster();
            // After Init(1, 5) the velocity settles at 5 even though 50 is asked for, so 5 acts as
            // the speed cap here.
            mover.Init(1, 5);
            mover.DesiredVel = new Vector2(50, 0);
            Engine.Run(3);
            // After only 3 runs the speed must be partway, neither near 0 nor at the cap, showing
            // it accelerates rather than jumping to the value.
            Assert.InRange(rb.velocity.x, 0.5f, 4.5f);
            Engine.Run(30);
            Assert.Equal(5f, rb.velocity.x, 3);

            // The -20 push is layered on the capped velocity: one run later x is negative, and
            // after 30 more the force is spent and 5 is back.
            mover.SuddenForce.AddForce(new Vector2(-20, 0));
            Engine.Run(1);
            Assert.True(rb.velocity.x < 0);
            Engine.Run(30);
            Assert.False(mover.SuddenForce.hasForce);
            Assert.Equal(5f, rb.velocity.x, 3);
        }

        [Fact]
        public void A_jump_leaves_the_floor_and_lands_again()
        {
            var (monster, mover, _) = LandedMonster();
            mover.Jump(6, 2);
            // Each stage has its own limit: leave the ground within 10 runs, rise above 1 within
            // 60, land again within 120.
            RunUntil(() => !monster.isOnGround, 10);
            RunUntil(() => monster.transform.position.y > 1, 60);
            RunUntil(() => monster.isOnGround, 120);
            Engine.Run(2);
            Assert.Equal(0f, monster.transform.position.y, 2);
        }

        [Fact]
        public void Gravity_switch_survives_disabling_and_a_flying_mover_stays_without_gravity()
        {
            var (monster, mover, rb) = LandedMonster();
            // With the Mover disabled, the monster raised 3 units stays there for 30 runs; on
            // re-enabling the gravity flag is on again and it falls back to the ground.
            mover.enabled = false;
            monster.transform.position += Vector3.up * 3;
            Engine.Run(30);
            Assert.Equal(3f, monster.transform.position.y, 2);

            mover.enabled = true;
            Assert.True(mover.HasGravity);
            RunUntil(() => monster.isOnGround, 120);

            mover.HasGravity = false;
            Engine.Run(2);
            monster.transform.position += Vector3.up * 3;
            // Toggling enabled after switching gravity off checks that re-enabling keeps the off
            // setting: gravityScale stays 0 and the raised monster does not fall.
            mover.enabled = false;
            mover.enabled = true;
            Engine.Run(30);
            Assert.False(mover.HasGravity);
            Assert.Equal(0f, rb.gravityScale);
            Assert.Equal(3f, monster.transform.position.y, 2);
        }
    }
}
