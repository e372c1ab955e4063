using System;
using System.Collections.Generic;
using System.Linq;
using NEON.Framework;
using NEON.Game;
using NEON.Game.Beams;
using NEON.Game.GameModes;
using NEON.Game.Managers;
using NEON.UI;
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
    /// and presses Return; "where" prints where the actors are, "drop" puts the player above the
    /// jump spring, "door" at the first open door of its room and "go name" at the object of that
    /// name in its room (e.g. "go NextLevelDoor"); "hold action" presses the action on each frame
    /// of the line. Scene loads, the level number, levels ready, the player's room changes,
    /// encounters and cleared rooms, doors opening, the player's attributes that change, shooting,
    /// beams, menus and map tiles, flickering lights, actors landing and leaving the ground, hits and deaths, and the texts that changed on
    /// screen are printed as they happen.
    /// </summary>
    public static class Program
    {
        private const int BootFrames = 600;
        private const int FramesPerLine = 30;

        private static readonly Dictionary<TMP_Text, string> shown = new Dictionary<TMP_Text, string>();
        private static readonly List<string> scenes = new List<string>();
        private static readonly Dictionary<Actor, bool> grounded = new Dictionary<Actor, bool>();
        private static readonly HashSet<Killable> watched = new HashSet<Killable>();
        private static readonly Dictionary<Door, bool> doors = new Dictionary<Door, bool>();
        private static double level;
        private static readonly Dictionary<string, double> attrs = new Dictionary<string, double>();
        private static readonly Dictionary<Beam, (Vector3 end, float width)> beams = new Dictionary<Beam, (Vector3, float)>();
        private static string held;
        private static readonly Dictionary<MapRoom, RoomExplorationState> tiles = new Dictionary<MapRoom, RoomExplorationState>();
        private static MonoBehaviour menu;
        private static readonly Dictionary<LightRandomSwitch, bool> lights = new Dictionary<LightRandomSwitch, bool>();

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
            hub.OnPlayerExitsRoom += room => Console.WriteLine($"[room] player exits {room.name}");
            hub.OnEncounterEnemy += () => Console.WriteLine("[room] encounter");
            hub.OnRoomCleared += () => Console.WriteLine("[room] cleared");
            hub.OnLevelFinishGeneration += lvl => Console.WriteLine(
                $"[level] {lvl.gameObject.scene.name} ready with {lvl.rooms.Count} rooms");
            hub.OnPlayerShooting += () => Console.WriteLine("[player] shooting");
            hub.OnPlayerStopShooting += () => Console.WriteLine("[player] stops shooting");
            Run(Math.Min(BootFrames, maxFrames));
            string line;
            while (Engine.FrameCount < maxFrames && (line = Console.ReadLine()) != null)
            {
                Press(line.Trim());
                Run(Math.Min(FramesPerLine, maxFrames - Engine.FrameCount));
                held = null;
            }

            return 0;
        }

        public static void Press(string line)
        {
            if (line.Length == 0)
                return;
            Console.WriteLine($"[input] {line}");
            if (line == "where")
            {
                foreach (var actor in UnityEngine.Object.FindObjectsOfType<Actor>().OrderBy(a => a.name))
                    Console.WriteLine($"[where] {actor.name} at {actor.transform.position}");
            }
            else if (line == "drop")
            {
                var spring = UnityEngine.Object.FindObjectOfType<JumpSpring>();
                if (spring)
                    ((BattleMode)Global.GameMode).Player.transform.position = spring.transform.position + Vector3.up * 3;
            }
            else if (line == "door" || line.StartsWith("go "))
            {
                var player = ((BattleMode)Global.GameMode).Player;
                var room = player.CurrentRoom;
                var target = line == "door"
                    ? (Component)room.Doors.Values.FirstOrDefault(d => d.Open)
                    : room.GetComponentsInChildren<Transform>().FirstOrDefault(t => t.name == line.Substring(3).Trim());
                if (target)
                    player.transform.position = target.transform.position;
            }
            else if (line.StartsWith("hold "))
            {
                held = line.Substring(5).Trim();
            }
            else if (line.StartsWith(">"))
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
                if (held != null)
                    ReInput.PressAction(held);
                Engine.Step();
                foreach (var name in scenes.ToArray())
                {
                    if (SceneManager.GetSceneByName(name).isLoaded)
                        continue;
                    scenes.Remove(name);
                    Console.WriteLine($"[scene] unloaded {name}");
                }

                ShowTexts();
                ShowLandings();
                WatchHealth();
                ShowDoors();
                ShowAttrs();
                ShowBeams();
                ShowMap();
                ShowLights();
            }
        }

        /// <summary>
        /// Prints each hit a Killable takes (the damage, as the training dummy shows it, and its HP
        /// or hearts after the hit) and each death.
        /// </summary>
        private static void WatchHealth()
        {
            foreach (var killable in UnityEngine.Object.FindObjectsOfType<Killable>())
            {
                if (!watched.Add(killable))
                    continue;
                killable.OnDamageEvent.AddListener((damage, by) => Console.WriteLine(
                    $"[hit] {killable.name} takes {damage:F2}{(by ? " from " + by.name : "")}, " +
                    (killable is HitPoints hp ? $"HP {hp.CurrentHp}" : $"hearts {killable}")));
                killable.OnDeathEvent.AddListener(by => Console.WriteLine($"[death] {killable.name}"));
            }
        }

        /// <summary>
        /// Records the value seen now for the key: true when there was none before or it differs.
        /// </summary>
        private static bool Changed<TKey, TValue>(Dictionary<TKey, TValue> seen, TKey key, TValue now, out TValue before)
        {
            if (seen.TryGetValue(key, out before) && EqualityComparer<TValue>.Default.Equals(before, now))
                return false;
            seen[key] = now;
            return true;
        }

        /// <summary>
        /// Prints each flickering light that switches on or off.
        /// </summary>
        private static void ShowLights()
        {
            foreach (var light in UnityEngine.Object.FindObjectsOfType<LightRandomSwitch>())
            {
                var on = light.GetComponent<Animator>().GetBool("_switch");
                if (Changed(lights, light, on, out _))
                    Console.WriteLine($"[light] {light.name} {(on ? "on" : "off")}");
            }
        }

        /// <summary>
        /// Prints the menu that opens or closes, and each room tile of the maps on screen whose
        /// state changes.
        /// </summary>
        private static void ShowMap()
        {
            var now = Global.Instance ? Global.GetService<InputManager>().CurrentUiMenu : null;
            if (now != menu)
                Console.WriteLine(now ? $"[menu] {now.name} opens" : $"[menu] {(menu ? menu.name : "menu")} closes");
            menu = now;

            foreach (var tile in UnityEngine.Object.FindObjectsOfType<MapRoom>())
            {
                if (!Changed(tiles, tile, tile.ExplorationState, out _))
                    continue;
                var map = tile.GetComponentInParent<FullMapView>() ? "full map" : "minimap";
                Console.WriteLine($"[map] {map}: {tile.roomReference.name} {tile.ExplorationState}");
            }
        }

        /// <summary>
        /// Prints each beam as it reaches further (by half a unit or more), starts shrinking and is
        /// gone.
        /// </summary>
        private static void ShowBeams()
        {
            foreach (var beam in UnityEngine.Object.FindObjectsOfType<Beam>())
            {
                var line = beam.GetComponent<LineRenderer>();
                var end = line.GetPosition(line.positionCount - 1);
                var width = line.widthMultiplier;
                if (!beams.TryGetValue(beam, out var before))
                    Console.WriteLine($"[beam] {beam.name} fires from {beam.transform.position}");
                else if (width < before.width && before.width == beam.GetRealWidthByIndex(0))
                    Console.WriteLine($"[beam] {beam.name} shrinks, its end at {end}");
                else if (width >= before.width && Vector3.Distance(end, before.end) < 0.5f)
                    continue;
                else if (width >= before.width)
                    Console.WriteLine($"[beam] {beam.name} reaches {end}");
                beams[beam] = (end, width);
            }

            foreach (var beam in beams.Keys.Where(b => !b).ToList())
            {
                Console.WriteLine("[beam] gone");
                beams.Remove(beam);
            }
        }

        /// <summary>
        /// Prints each of the player's attributes that changes after the boot.
        /// </summary>
        private static void ShowAttrs()
        {
            if (!Global.PlayerState)
                return;
            var first = attrs.Count == 0;
            foreach (var pair in Global.PlayerState.attrs.FixedValues.ToList())
            {
                if (Changed(attrs, pair.Key, pair.Value, out var before) && !first)
                    Console.WriteLine($"[attr] {pair.Key} {before} -> {pair.Value}");
            }
        }

        /// <summary>
        /// Prints the level number when it changes and each door of an active room that opens or
        /// closes.
        /// </summary>
        private static void ShowDoors()
        {
            if (Global.Gamestate && Global.Gamestate.attrs.FixedValues.TryGetValue("Level", out var now) && now != level)
                Console.WriteLine($"[level] level {level = now}");
            foreach (var door in UnityEngine.Object.FindObjectsOfType<Door>())
            {
                var open = door.Open;
                if (Changed(doors, door, open, out var before) && (open || before))
                    Console.WriteLine($"[door] {door.GetComponentInParent<RoomMB>().name} {door.name} {(open ? "opens" : "closes")}");
            }
        }

        /// <summary>
        /// Prints each actor that comes to stand on the ground or leaves it.
        /// </summary>
        private static void ShowLandings()
        {
            foreach (var actor in UnityEngine.Object.FindObjectsOfType<Actor>())
            {
                var now = actor.isOnGround;
                if (Changed(grounded, actor, now, out var before) && (now || before))
                    Console.WriteLine($"[body] {actor.name} {(now ? "lands" : "leaves the ground")} at {actor.transform.position}");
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
