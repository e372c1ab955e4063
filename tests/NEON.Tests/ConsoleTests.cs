/*
 * Drives the in-game console with the same text lines the example program reads as input, and
 * checks that it opens, answers each command on its own output line, switches input to UI mode
 * while open, and hands input back to the character when closed.
 */
using NEON.Example;
using NEON.Framework;
using NEON.Game.Managers;
using UnityEngine;
using Xunit;

namespace NEON.Tests
{
    /// <summary>
    /// Job A7: the developer console, driven by input lines as the example reads them.
    /// </summary>
    public class ConsoleTests : GameTest
    {
        [Fact]
        public void Console_opens_runs_commands_echoes_unknown_words_and_closes()
        {
            Boot();
            var console = Global.GetService<InGameConsole>();
            var input = Global.GetService<InputManager>();
            var canvas = console.GetComponentInChildren<CanvasGroup>();
            // The console starts hidden, with its canvas fully transparent.
            Assert.Equal(0f, canvas.alpha);

            foreach (var line in new[] { "ShowConsole", "> HelloWorld", "> lang cn", "> Teleport home" })
            {
                // Each line is followed by two steps so the console handles it before the next
                // line is sent.
                Program.Press(line);
                Engine.Run(2);
            }

            Assert.Equal(1f, canvas.alpha);
            Assert.Equal(InputModes.UI, input.InputMode);
            var lines = console.output.text.Split('\n');
            Assert.EndsWith(" : Hello World", lines[1]);
            Assert.EndsWith(" : Language changed", lines[2]);
            Assert.EndsWith(" : Teleport", lines[3]);
            // The "cn" argument selects Simplified Chinese in the localization manager.
            Assert.Equal("Chinese (Simplified)", I2.Loc.LocalizationManager.CurrentLanguage);

            Program.Press("Back");
            Engine.Run(2);
            Assert.Equal(0f, canvas.alpha);
            Assert.Equal(InputModes.Character, input.InputMode);
        }
    }
}
