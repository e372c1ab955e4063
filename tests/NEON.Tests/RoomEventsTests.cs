/*
 * Checks that RoomEvents passes on hub events only for the room it sits in, and that reactions
 * wired to its UnityEvents do their work. One reaction enables a behaviour tree; another sets an
 * animator parameter of the chosen type from a min to max range. The relay is wired while
 * inactive, and the tests then fire the hub's events for different rooms.
 */
using BehaviorDesigner.Runtime;
using NEON.Framework;
using NEON.Game;
using UnityEngine;
using Xunit;

namespace NEON.Tests
{
    /// <summary>
    /// Job I2: room events relayed to a room's UnityEvents, and the reactions wired to them.
    /// </summary>
    public class RoomEventsTests : GameTest
    {
        [Fact]
        public void A_relay_passes_on_its_own_room_events_to_its_reactions()
        {
            Boot();
            var spawn = SpawnRoom;
            var lamp = spawn.GetComponentInChildren<EventHandlerSetAnimationParameter>().Animator;
            var relay = new GameObject("Relay");
            // The relay stays inactive until the flag, tree, run handler and listener are wired.
            // It is parented under the spawn room, so that is the room whose events it passes on.
            relay.SetActive(false);
            relay.transform.SetParent(spawn.transform);
            var events = relay.AddComponent<RoomEvents>();
            events.PlayerEntersRoom = true;
            var tree = relay.AddComponent<BehaviorTree>();
            tree.enabled = false;
            var run = relay.AddComponent<EventHandlerRunBehavior>();
            run.Behavior = tree;
            events.OnPlayerEntersRoom.AddListener(run.OnActivated);
            relay.SetActive(true);
            Engine.Run(1);

            var hub = Global.GetService<EventHub>();
            // Entering the room joined through the spawn room's (1, 0) door must leave the tree
            // disabled. Only entering the spawn room itself enables it.
            hub.OnPlayerEntersRoom(spawn.Doors[new Vector2Int(1, 0)].joiningDoor.GetComponentsInParent<RoomMB>(true)[0]);
            Assert.False(tree.enabled);
            hub.OnPlayerEntersRoom(spawn);
            Assert.True(tree.enabled);

            // The spawn room's existing lamp reaction turns _on only after the room's monsters are
            // killed and a frame has run.
            Assert.False(lamp.GetBool("_on"));
            spawn.SlaughterMonsters();
            Engine.Run(1);
            Assert.True(lamp.GetBool("_on"));
        }

        [Fact]
        public void Animation_reactions_set_each_parameter_type_from_the_value_range()
        {
            var animator = new GameObject("Lamp").AddComponent<Animator>();
            var handler = animator.gameObject.AddComponent<EventHandlerSetAnimationParameter>();
            handler.Animator = animator;
            handler.ParameterName = "p";

            handler.Type = EventHandlerSetAnimationParameter.ParameterType.Bool;
            // With min equal to max the value is fixed: 0.5 is expected to set the bool and 0 to
            // clear it.
            handler.ValueMin = handler.ValueMax = 0.5f;
            handler.OnActivated(animator);
            Assert.True(animator.GetBool("p"));
            handler.ValueMin = handler.ValueMax = 0;
            // Both the form that takes an object and the form with no argument are expected to set
            // the parameter.
            handler.OnActivated();
            Assert.False(animator.GetBool("p"));

            handler.Type = EventHandlerSetAnimationParameter.ParameterType.Float;
            handler.ValueMin = 1;
            handler.ValueMax = 3;
            // The float is drawn from 1 to 3, and the test expects something other than exactly
            // the minimum.
            handler.OnActivated();
            var value = animator.GetFloat("p");
            Assert.InRange(value, 1, 3);
            Assert.NotEqual(1, value);
        }
    }
}
