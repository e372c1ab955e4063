// Stand-in for Rewired (input plug-in): ReInput, its players and devices; the host presses actions and keys.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

namespace Rewired
{
    public static class ReInput
    {
        public static PlayerHelper players { get; } = new PlayerHelper();
        public static ControllerHelper controllers { get; } = new ControllerHelper();

        // host: the keyboard key bound to each action, reported by GetFirstElementMapWithAction
        public static readonly Dictionary<string, KeyCode> KeyboardBindings = new Dictionary<string, KeyCode>
        {
            { "Interact", KeyCode.E },
        };

        // host: the map category of each action, as Rewired's setup puts actions in maps ("Default" is
        // category 0); the player's enabled maps gate them
        public static readonly Dictionary<string, string> ActionCategories = new Dictionary<string, string>();

        static readonly Dictionary<string, float> pendingActions = new Dictionary<string, float>();
        static readonly HashSet<KeyCode> pendingKeys = new HashSet<KeyCode>();
        internal static readonly Dictionary<string, float> actionsDown = new Dictionary<string, float>();
        internal static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();

        // host: the action is pressed (axis value 1) on every player for the next frame step
        public static void PressAction(string action)
        {
            PressAction(action, 1f);
        }

        // host: as PressAction, with the axis value that GetAxis2D reports for it (e.g. -1 for left)
        public static void PressAction(string action, float value)
        {
            pendingActions[action] = value;
        }

        // host: the key is down for the next frame step (counts for GetKeyDown and GetAnyButtonDown)
        public static void PressKey(KeyCode key)
        {
            pendingKeys.Add(key);
        }

        #pragma warning disable CA2255 // hooks the engine before any script runs
        [ModuleInitializer]
        internal static void Hook()
        {
            Engine.OnPreUpdate += Frame;
            Engine.OnReset += Reset;
        }

        static void Frame()
        {
            actionsDown.Clear();
            foreach (var pair in pendingActions) actionsDown[pair.Key] = pair.Value;
            pendingActions.Clear();
            keysDown.Clear();
            keysDown.UnionWith(pendingKeys);
            pendingKeys.Clear();
            foreach (var player in players.all) player.Fire();
        }

        static void Reset()
        {
            pendingActions.Clear();
            pendingKeys.Clear();
            actionsDown.Clear();
            keysDown.Clear();
            foreach (var player in players.all) player.Reset();
        }

        public sealed class PlayerHelper
        {
            internal readonly Player[] all = { new Player(9999999), new Player(0) };

            public Player SystemPlayer => all[0];

            public Player GetPlayer(int playerId)
            {
                foreach (var player in all)
                    if (player.id == playerId) return player;
                return null;
            }
        }

        public sealed class ControllerHelper
        {
            public Keyboard Keyboard { get; } = new Keyboard();
            public Mouse Mouse { get; } = new Mouse();

            public bool GetAnyButtonDown()
            {
                return Keyboard.GetAnyButtonDown();
            }

            // no joystick is ever connected
            public Joystick GetJoystick(int joystickId)
            {
                return null;
            }
        }

        public sealed class Keyboard
        {
            public bool GetKeyDown(KeyCode key)
            {
                return keysDown.Contains(key);
            }

            // a pressed action counts as its key on the keyboard
            public bool GetAnyButtonDown()
            {
                return keysDown.Count > 0 || actionsDown.Count > 0;
            }
        }

        public sealed class Mouse
        {
            public Vector2 screenPositionDelta => Vector2.zero;
        }

        public sealed class Joystick
        {
            Joystick()
            {
            }

            public bool GetAnyButtonDown()
            {
                return false;
            }

            public Vector2 GetAxis2D(int axisIndex)
            {
                return Vector2.zero;
            }
        }
    }
}
