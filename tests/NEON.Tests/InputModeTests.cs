/*
 * Pushes hand-made menus onto the input manager's UI stack and checks which actions reach menus
 * and which reach gameplay. Menu counts its confirms and hides itself on cancel. NewMenu builds
 * each one on an inactive object.
 */
using System.Collections.Generic;
using NEON.Framework;
using NEON.Game.Managers;
using NEON.UI;
using Rewired;
using UnityEngine;
using Xunit;

namespace NEON.Tests
{
    /// <summary>
    /// Job I5: input modes and the stack of UI menus.
    /// </summary>
    public class InputModeTests : GameTest
    {
        private class Menu : UiMenu
        {
            public int Confirmed;

            /// <summary>
            /// Cancelling hides the menu, which the Back checks read as the menu closing.
            /// </summary>
            public override void OnCancel() => gameObject.SetActive(false);

            public override void OnConfirm() => Confirmed++;
        }

        private static Menu NewMenu()
        {
            var go = new GameObject("Menu");
            go.SetActive(false);
            return go.AddComponent<Menu>();
        }

        [Fact]
        public void Menus_stack_over_the_gameplay_maps_and_Back_closes_the_top_one()
        {
            Boot();
            var shots = new List<string>();
            Global.GetService<EventHub>().OnPlayerShooting += () => shots.Add("shoot");
            var input = Global.GetService<InputManager>();
            var (first, second) = (NewMenu(), NewMenu());
            // Two pushes put input in UI mode with the last menu on top.
            input.AddUiMenu(first);
            input.AddUiMenu(second);
            Assert.Equal(InputModes.UI, input.InputMode);
            Assert.Same(second, input.CurrentUiMenu);

            // Of the two Confirm presses, only one reaches the top menu and none reaches the lower
            // one. Shoot raises no shot while menus are open.
            ReInput.PressAction("Confirm");
            Engine.Run(30);
            ReInput.PressAction("Shoot");
            ReInput.PressAction("Confirm");
            Engine.Run(2);
            Assert.Empty(shots);
            Assert.Equal((0, 1), (first.Confirmed, second.Confirmed));

            // Back cancels only the top menu. The first menu becomes current and input stays in UI
            // mode until a second Back empties the stack.
            ReInput.PressAction("Back");
            Engine.Run(1);
            Assert.False(second.gameObject.activeSelf);
            Assert.Equal(InputModes.UI, input.InputMode);
            Assert.Same(first, input.CurrentUiMenu);

            ReInput.PressAction("Back");
            Engine.Run(1);
            Assert.Equal(InputModes.Character, input.InputMode);
            Assert.Equal(0, input.UIStacks);
            ReInput.PressAction("Shoot");
            Engine.Run(1);
            Assert.Single(shots);
        }

        /// <summary>
        /// Not a UiMenu; AddUiMenu still takes it.
        /// </summary>
        private class Panel : MonoBehaviour
        {
        }

        [Fact]
        public void Popping_a_menu_destroyed_elsewhere_gives_the_gameplay_maps_back()
        {
            Boot();
            var input = Global.GetService<InputManager>();
            var panel = new GameObject("Panel").AddComponent<Panel>();
            input.AddUiMenu(panel);
            // The menu's object is destroyed at once, before the pop, and popping must still give
            // the gameplay maps back.
            Object.DestroyImmediate(panel.gameObject);
            input.PopUiMenu();
            Assert.Equal(InputModes.Character, input.InputMode);
        }
    }
}
