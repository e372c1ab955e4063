/*
 * Manages Rewired player 0's input mode and a stack of open UI menus. Pushing a menu switches to
 * the Menu map category, and popping the last one returns to the character maps. Every mode change
 * goes through SwitchInputMode, which disables all maps before enabling the set for the new mode.
 * Each frame it also records whether keyboard/mouse or a joystick was used last and shows or hides
 * the cursor to match.
 */
using System.Collections;
using System.Collections.Generic;
using NEON.Framework;
using Rewired;
using UnityEngine;

namespace NEON.Game.Managers
{
    public class InputManager : PersistentService
    {

        public InputModes _inputModes = InputModes.Character;
        public ControllerType lastInputControllerType;
        /// <summary>
        /// Number of menus currently on the stack.
        /// </summary>
        public int UIStacks => this.UiMenuStack.Count;

        private Player _player;

        public int windowOpen = 0;

        /// <summary>
        /// The top of the stack is the current menu; entries are removed only by PopUiMenu.
        /// </summary>
        private readonly Stack<MonoBehaviour> UiMenuStack = new Stack<MonoBehaviour>();

        public InputModes InputMode
        {
            get => _inputModes;
            private set => _inputModes = value;
        }

        private Player Player
        {
            get
            {
                // Rewired's player 0 is fetched on first use and then cached.
                if (_player == null)
                    _player = ReInput.players.GetPlayer(0);
                return _player;
            }
        }

        public MonoBehaviour CurrentUiMenu => UiMenuStack.Count == 0 ? null : UiMenuStack.Peek();

        private IEnumerator Start()
        {
            // Waits until Global exists before touching input.
            while (Global.Instance == null)
                yield return null;
            SwitchInputMode(InputModes.Character);
        }

        public void SwitchInputMode(InputModes newMode)
        {
            // Asking for the mode already in use does nothing, so the maps are not reset.
            if (InputMode == newMode)
                return;

            // Clearing every map first leaves only the new mode's maps enabled. A mode with no
            // case below leaves no maps enabled at all.
            Player.controllers.maps.SetAllMapsEnabled(false);

            switch (newMode)
            {
                case InputModes.Character:
                    // The character maps are enabled by category id 0, while the menu maps are
                    // enabled by the category name.
                    Player.controllers.maps.SetMapsEnabled(true, 0);
                    break;
                case InputModes.UI:
                    Player.controllers.maps.SetMapsEnabled(true, "Menu");
                    break;
            }

            InputMode = newMode;
        }

        public void AddUiMenu(MonoBehaviour menu)
        {
            // Opening a menu while another is open leaves the earlier one active underneath it on
            // the stack.
            UiMenuStack.Push(menu);
            menu.gameObject.SetActive(true);
            SwitchInputMode(InputModes.UI);
        }

        public void PopUiMenu(bool destroy = false)
        {
            // Pop throws on an empty stack, so calls must pair with AddUiMenu. A destroyed menu
            // is only taken off the stack, and the mode still goes back once the stack is empty.
            var menu = UiMenuStack.Pop();
            if (destroy && menu)
                GameObject.Destroy(menu.gameObject);
            else if (menu)
                menu.gameObject.SetActive(false);

            if (UiMenuStack.Count == 0)
                SwitchInputMode(InputModes.Character);
        }

        private void Update()
        {
            var controllers = ReInput.controllers;
            var axis = controllers.Mouse.screenPositionDelta;
            // Mouse movement or any key press marks keyboard input. This is checked first, so it
            // wins over a joystick in the same frame.
            if (axis.x != 0 || axis.y != 0 || controllers.Keyboard.GetAnyButtonDown())
            {
                Cursor.visible = true;
                lastInputControllerType = ControllerType.Keyboard;
            }
            else if (controllers.GetJoystick(0) != null && ( controllers.GetJoystick(0).GetAnyButtonDown() ||
                     controllers.GetJoystick(0).GetAxis2D(0) != Vector2.zero ||
                     controllers.GetJoystick(0).GetAxis2D(1) != Vector2.zero))
            {
                // A joystick counts through any button or either of its first two 2D axes. With no
                // input at all, the last controller type is kept.
                Cursor.visible = false;
                lastInputControllerType = ControllerType.Joystick;
            }
        }
    }
}
