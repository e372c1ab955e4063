using System;
using System.Collections.Generic;
using System.Linq;
using NEON.Framework;
using NEON.Game.GameModes;
using Rewired;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace NEON.Example
{
    /// <summary>
    /// The start: does Unity's part. It registers the game's scenes, starts the engine loop on
    /// "BootBattle" and plays the boot, then reads standard input: each line presses one input
    /// action for a frame, and a line starting with '>' types its text into the focused input field
    /// and presses Return. Scene loads, the player's room changes and the texts that changed on
    /// screen are printed as they happen.
    /// </summary>
    public static class Program
    {
        private const int BootFrames = 600;
        private const int FramesPerLine = 30;

        private static readonly Dictionary<TMP_Text, string> shown = new Dictionary<TMP_Text, string>();
        private static readonly List<string> scenes = new List<string>();

        /// <summary>
        /// The optional argument is the frame limit (default 3600, one minute of game time).
        /// </summary>
        public static int Main(string[] args)
        {
            var maxFrames = args.Length > 0 ? int.Parse(args[0]) : 3600;
            Scenes.Register();
            SceneManager.sceneLoaded += (scene, mode) =>
            {
                scenes.Add(scene.name);
                Console.WriteLine($"[scene] loaded {scene.name}");
            };
            Engine.Start("BootBattle");
            var services = Global.Instance.GetComponentsInChildren<Service>().Select(s => s.GetType().Name);
            Console.WriteLine($"[global] services registered: {string.Join(", ", services)}");
            var hub = Global.GetService<EventHub>();
            hub.OnRoomRevealed += room => Console.WriteLine($"[room] {room.name} revealed");
            hub.OnPlayerEntersRoom += room => Console.WriteLine(
                $"[room] player enters {room.name} at {((BattleMode)Global.GameMode).Player.transform.position}");
            Run(Math.Min(BootFrames, maxFrames));
            string line;
            while (Engine.FrameCount < maxFrames && (line = Console.ReadLine()) != null)
            {
                Press(line.Trim());
                Run(Math.Min(FramesPerLine, maxFrames - Engine.FrameCount));
            }

            return 0;
        }

        public static void Press(string line)
        {
            if (line.Length == 0)
                return;
            Console.WriteLine($"[input] {line}");
            if (line.StartsWith(">"))
            {
                if (TMP_InputField.focused == null)
                {
                    Console.WriteLine("[input] no input field has the focus");
                    return;
                }

                TMP_InputField.focused.text = line.Substring(1).Trim();
                ReInput.PressKey(KeyCode.Return);
            }
            else
            {
                ReInput.PressAction(line);
            }
        }

        private static void Run(int frames)
        {
            for (var i = 0; i < frames; i++)
            {
                Engine.Step();
                foreach (var name in scenes.ToArray())
                {
                    if (SceneManager.GetSceneByName(name).isLoaded)
                        continue;
                    scenes.Remove(name);
                    Console.WriteLine($"[scene] unloaded {name}");
                }

                ShowTexts();
            }
        }

        /// <summary>
        /// The screen of this host: prints the lines that a text gained, or its new text.
        /// </summary>
        private static void ShowTexts()
        {
            foreach (var text in UnityEngine.Object.FindObjectsOfType<TMP_Text>())
            {
                shown.TryGetValue(text, out var before);
                var now = text.text ?? "";
                if (now == (before ?? ""))
                    continue;
                shown[text] = now;
                var change = before != null && now.StartsWith(before) ? now.Substring(before.Length) : now;
                foreach (var l in change.Split('\n'))
                    if (l.Length > 0)
                        Console.WriteLine($"[{text.name}] {l}");
            }
        }
    }
}
