/*
 * Tests of the player and of actors near it. Each test boots the game through the GameTest helpers
 * and changes a transform, a velocity, an event or an input. It then steps the loop with
 * Engine.Run or RunUntil and asserts what other code reads afterwards. RuntimeManager.Played and
 * Animator bools serve as the trace of sound and animation.
 */
using FMODUnity;
using NEON.Framework;
using NEON.Game;
using NEON.Game.PowerUps;
using Rewired;
using UnityEngine;
using Xunit;

namespace NEON.Tests
{
    /// <summary>
    /// Jobs B2 and B5: actor state as its callers read it, and the jump spring.
    /// </summary>
    public class ActorTests : GameTest
    {
        /// <summary>
        /// A power-up that only records the actor handed to PickItUp and has no other effect, so a
        /// test can see who took it.
        /// </summary>
        private class RecordingPowerUp : PowerUp
        {
            public Actor TakenBy;

            public override void PickItUp(Pickup pickup, Actor actor)
            {
                TakenBy = actor;
            }
        }

        [Fact]
        public void Player_keeps_its_room_and_facing_flips_the_scale_that_launchers_read()
        {
            var player = Boot().Player;
            var hub = Global.GetService<EventHub>();
            var spawn = player.CurrentRoom;
            Assert.Equal("SpawnRoom", spawn.name);
            Assert.True(player.IsEnterRoom);

            // Leaving the room clears IsEnterRoom but keeps CurrentRoom, so code that asks for the
            // player's room still gets the spawn room after the exit.
            hub.OnPlayerExitsRoom(spawn);
            Assert.False(player.IsEnterRoom);
            Assert.Same(spawn, player.CurrentRoom);

            Assert.True(player.isFacingRight);
            player.isFacingRight = false;
            // Set twice so the assert below proves that a repeated false keeps the scale negative
            // rather than flipping it back.
            player.isFacingRight = false;
            Assert.False(player.isFacingRight);
            Assert.True(player.transform.lossyScale.x < 0);
            player.isFacingRight = true;
            Assert.Equal(1f, player.transform.localScale.x);
        }

        [Fact]
        public void A_god_sees_the_player_coming_in_range_once_and_forgets_it_when_it_leaves()
        {
            var player = Boot().Player;
            var seen = new System.Collections.Generic.List<IInteractable>();
            Global.GetPlayerState<NEONPlayerState>().OnGodSeesPlayer += seen.Add;
            // A trigger circle of radius 3, placed 2 units to the player's right, so the player
            // starts inside it.
            var go = new GameObject("God", typeof(CircleCollider2D));
            go.GetComponent<CircleCollider2D>().isTrigger = true;
            go.GetComponent<CircleCollider2D>().radius = 3;
            go.transform.position = player.transform.position + Vector3.right * 2;
            var god = go.AddComponent<GodActor>();
            Engine.Run(10);
            // Ten steps with the player inside must raise OnGodSeesPlayer exactly once, so the
            // list holds just this god.
            Assert.Equal(new IInteractable[] { god }, seen);
            Assert.True(god.isPlayerInRange);
            Assert.True(god.GetInteractionData().isDialogue);

            // After a talk the god refuses interaction until the player leaves range; the move
            // puts the god 12 units away, past the radius of 3.
            god.Interact(player);
            Assert.False(god.CanInteract());
            go.transform.position += Vector3.right * 10;
            Engine.Run(2);
            Assert.False(god.isPlayerInRange);
            Assert.True(god.CanInteract());
        }

        [Fact]
        public void A_held_banner_pickup_rides_above_the_player_until_interact_takes_it()
        {
            var player = Boot().Player;
            var go = new GameObject("Banner", typeof(BoxCollider2D), typeof(Rigidbody2D));
            var pickup = go.AddComponent<Pickup>();
            var powerUp = ScriptableObject.CreateInstance<RecordingPowerUp>();
            // With showBanner set, Interact holds the pickup over the player instead of applying
            // it at once.
            powerUp.showBanner = true;
            pickup.powerUp = powerUp;

            pickup.Interact(player);
            Assert.Equal(ActorPosture.Holding, player.Posture);
            Assert.Same(player.transform, pickup.transform.parent);
            Assert.True(pickup.transform.position.y > player.transform.position.y + 1);

            // A second press of Interact hands the power-up to PickItUp, restores the Normal
            // posture and destroys the pickup, which then converts to false.
            ReInput.PressAction("Interact");
            Engine.Run(2);
            Assert.Same(player, powerUp.TakenBy);
            Assert.Equal(ActorPosture.Normal, player.Posture);
            Assert.False(pickup);
        }

        [Fact]
        public void A_hit_knocks_the_player_back_away_from_the_instigator()
        {
            var player = BootWithoutWalker();
            var monster = Object.FindObjectOfType<MonsterActor>();
            monster.transform.position = player.transform.position + Vector3.right;
            // A coroutine's first step runs inside StartCoroutine, so the knockback is already
            // set: away from the monster on the right, and upward.
            player.StartCoroutine(player.DoOnHit(monster));
            Assert.True(player.rb.velocity.x < 0 && player.rb.velocity.y > 0);

            monster.transform.position = player.transform.position + Vector3.left;
            player.StartCoroutine(player.DoOnHit(monster));
            Assert.True(player.rb.velocity.x > 0);
            // After 120 steps the knockback has worn off: horizontal speed is exactly zero and the
            // player is back on the ground.
            Engine.Run(120);
            Assert.Equal(0f, player.rb.velocity.x);
            Assert.True(player.isOnGround);
        }

        [Fact]
        public void The_player_falling_onto_the_spring_bounces()
        {
            var player = BootLanded();
            var spring = Object.FindObjectOfType<JumpSpring>();
            // jumping is set so the test can check that the bounce clears it; the player falls
            // from 3 units above until its upward speed passes 10.
            player.jumping = true;
            player.transform.position = spring.transform.position + Vector3.up * 3;

            RunUntil(() => player.rb.velocity.y > 10, 120);
            Assert.False(player.jumping);
            Assert.True(spring.GetComponent<Animator>().GetBool("_on"));
            Assert.Contains("event:/SFX/Scene/Sfx_scene_jumper_active", RuntimeManager.Played);
            Assert.False(player.isOnGround);
        }

        [Fact]
        public void The_spring_ignores_a_rising_player_and_drop_through()
        {
            var player = Boot().Player;
            var spring = Object.FindObjectOfType<JumpSpring>();
            player.transform.position = spring.transform.position + Vector3.down * 0.2f;
            // Rising through the spring from below at speed 8 must not trigger it.
            player.rb.velocity = new Vector2(0, 8);
            Engine.Run(10);
            Assert.DoesNotContain("event:/SFX/Scene/Sfx_scene_jumper_active", RuntimeManager.Played);

            // With downJump held, a fall onto the spring passes through to the ground without the
            // bounce sound.
            player.input.downJump = true;
            player.transform.position = spring.transform.position + Vector3.up * 3;
            player.rb.velocity = Vector2.zero;
            RunUntil(() => player.isOnGround, 120);
            Assert.DoesNotContain("event:/SFX/Scene/Sfx_scene_jumper_active", RuntimeManager.Played);
        }
    }
}
