/*
 * Tests of interaction and shooting input on a landed player. Lever is a trigger-collider
 * interactable that records who used it, with switches for manual use and usability; LeverAt
 * places one on a chosen layer. Start boots and subscribes to the player state's interactable
 * offers and to the event hub's shoot, stop and aim events, writing them into lists the tests
 * inspect, so Start must run before any lever or input. Input is simulated by pressing named
 * actions and running the engine.
 */
using System.Collections.Generic;
using NEON.Framework;
using NEON.Game;
using NEON.Game.Managers;
using Rewired;
using UnityEngine;
using Xunit;

namespace NEON.Tests
{
    /// <summary>
    /// Jobs B3 and B4: the player's interaction and shooting input.
    /// </summary>
    public class PlayerInputTests : GameTest
    {
        private class Lever : MonoBehaviour, IInteractable
        {
            /// <summary>
            /// False makes it a touch interactable, used on overlap without pressing Interact.
            /// </summary>
            public bool Manual = true;
            public bool Usable = true;
            /// <summary>
            /// Each use appends the actor, so repeated uses show as repeated entries.
            /// </summary>
            public readonly List<Actor> UsedBy = new List<Actor>();

            public void Interact(Actor actor) => UsedBy.Add(actor);
            public InteractionData GetInteractionData() => new InteractionData { prompt = "Pull" };
            public bool CanInteract() => Usable;
            public bool ManualInteraction() => Manual;
        }

        private PlayerActor player;
        private readonly List<IInteractable> offered = new List<IInteractable>();
        private readonly List<string> events = new List<string>();

        private void Start()
        {
            player = BootLanded();
            // Each interactable the player state announces is recorded in order, so a repeated
            // offer shows as a repeated entry.
            Global.GetPlayerState<NEONPlayerState>().OnInteractable += offered.Add;
            var hub = Global.GetService<EventHub>();
            hub.OnPlayerShooting += () => events.Add("shoot");
            hub.OnPlayerStopShooting += () => events.Add("stop");
            hub.OnPlayerAiming += dir => events.Add($"aim {dir}");
        }

        private Lever LeverAt(Vector3 position, string layer = "Interactable")
        {
            var go = new GameObject("Lever", typeof(BoxCollider2D));
            // The layer defaults to Interactable; the Default layer is used to show that other
            // layers are ignored.
            go.layer = LayerMask.NameToLayer(layer);
            // A trigger collider lets the player overlap the lever instead of colliding with it.
            go.GetComponent<BoxCollider2D>().isTrigger = true;
            go.transform.position = position;
            return go.AddComponent<Lever>();
        }

        [Fact]
        public void An_overlapped_interactable_is_offered_and_interact_uses_it()
        {
            Start();
            var lever = LeverAt(player.transform.position + Vector3.up);
            Engine.Run(2);
            Assert.Same(lever, Global.GetPlayerState<NEONPlayerState>().CurrentOverlappingInteractable);
            Assert.Equal(new IInteractable[] { lever }, offered);
            Assert.Empty(lever.UsedBy);

            ReInput.PressAction("Interact");
            Engine.Run(1);
            Assert.Equal(new Actor[] { player }, lever.UsedBy);

            // An unusable lever is not used when Interact is pressed again, so the list stays at
            // one.
            lever.Usable = false;
            ReInput.PressAction("Interact");
            Engine.Run(1);
            Assert.Single(lever.UsedBy);

            lever.transform.position += Vector3.right * 5;
            Engine.Run(2);
            // Moving the lever 5 units away clears the current interactable within two runs.
            Assert.Null(Global.GetPlayerState<NEONPlayerState>().CurrentOverlappingInteractable);
        }

        [Fact]
        public void Of_two_overlapped_interactables_the_offered_one_stays_until_it_is_left()
        {
            Start();
            var first = LeverAt(player.transform.position + Vector3.up);
            var second = LeverAt(player.transform.position + Vector3.up);
            Engine.Run(30);
            // Two levers at one spot: only the first is offered over 30 runs; once it is moved
            // away, the second is offered and becomes current.
            Assert.Equal(new IInteractable[] { first }, offered);

            first.transform.position += Vector3.right * 5;
            Engine.Run(2);
            Assert.Equal(new IInteractable[] { first, second }, offered);
            Assert.Same(second, Global.GetPlayerState<NEONPlayerState>().CurrentOverlappingInteractable);
        }

        [Fact]
        public void Touch_interactables_act_at_once_and_other_layers_are_not_offered()
        {
            Start();
            var touch = LeverAt(player.transform.position + Vector3.up);
            touch.Manual = false;
            var other = LeverAt(player.transform.position + Vector3.up, "Default");
            Engine.Run(2);
            // The touch lever is used without a press and never offered; the lever on Default is
            // not used even after pressing Interact.
            Assert.Contains(player, touch.UsedBy);
            Assert.Empty(offered);
            Assert.Null(Global.GetPlayerState<NEONPlayerState>().CurrentOverlappingInteractable);

            ReInput.PressAction("Interact");
            Engine.Run(1);
            Assert.Empty(other.UsedBy);
        }

        [Fact]
        public void Holding_shoot_fires_once_aims_where_the_player_faces_and_releasing_stops()
        {
            Start();
            player.isFacingRight = false;
            // Pressing Shoot on three runs in a row counts as holding: one aim facing left, then a
            // single shoot with no repeats.
            for (var i = 0; i < 3; i++)
            {
                ReInput.PressAction("Shoot");
                Engine.Run(1);
            }

            Assert.Equal(new[] { "aim (-1.00, 0.00)", "shoot" }, events);
            // One run with no press counts as a release and adds stop.
            Engine.Run(1);
            Assert.Equal(new[] { "aim (-1.00, 0.00)", "shoot", "stop" }, events);
        }

        [Fact]
        public void Input_is_off_while_the_player_input_manager_is_disabled()
        {
            Start();
            var lever = LeverAt(player.transform.position + Vector3.up);
            // While input is disabled, neither Shoot nor Interact produces anything; after
            // re-enabling, one Interact uses the lever once.
            Global.GetService<PlayerInputManager>().DisablePlayerInput(true);
            ReInput.PressAction("Shoot");
            Engine.Run(2);
            ReInput.PressAction("Interact");
            Engine.Run(1);
            Assert.Empty(events);
            Assert.Empty(lever.UsedBy);

            Global.GetService<PlayerInputManager>().DisablePlayerInput(false);
            ReInput.PressAction("Interact");
            Engine.Run(1);
            Assert.Single(lever.UsedBy);
        }
    }
}
