using System;
using System.IO;
using System.Linq;
using NEON.Example;
using NEON.Framework;
using NEON.Game;
using NEON.Game.Level;
using NEON.Game.GameModes;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace NEON.Tests
{
    /// <summary>
    /// One play session per test on the stand-in loop: the engine reset, the example's scenes
    /// registered, saved data in a folder of the test's own and the log captured.
    /// </summary>
    public abstract class GameTest : IDisposable
    {
        private readonly TextWriter console = Console.Out;
        private readonly string dataFolder = Path.Combine(Path.GetTempPath(), "neon-tests", Guid.NewGuid().ToString("N"));
        protected readonly StringWriter Log = new StringWriter();

        protected GameTest()
        {
            Engine.Reset();
            Environment.SetEnvironmentVariable("NEON_DATA", dataFolder);
            Console.SetOut(Log);
            Scenes.Register();
        }

        public void Dispose()
        {
            Engine.Reset();
            Console.SetOut(console);
            if (Directory.Exists(dataFolder))
                Directory.Delete(dataFolder, true);
        }

        /// <summary>
        /// Starts the game on "BootBattle" and runs until the battle mode has placed the player and
        /// its intro has given the time scale back.
        /// </summary>
        protected BattleMode Boot()
        {
            Engine.Start("BootBattle");
            return WaitForBattle();
        }

        /// <summary>
        /// Runs until the battle mode has placed the player and its intro has given the time scale
        /// back.
        /// </summary>
        protected static BattleMode WaitForBattle()
        {
            RunUntil(() => Global.GameMode is BattleMode b && !b.isFirstTime && Time.timeScale == 1);
            return (BattleMode)Global.GameMode;
        }

        /// <summary>
        /// The room of that name in the current level, active or not.
        /// </summary>
        protected static RoomMB Room(string name) =>
            Level.Instance.rooms.Select(r => r.RoomObject.GetComponent<RoomMB>()).First(r => r.name == name);

        protected static RoomMB SpawnRoom => Room("SpawnRoom");

        /// <summary>
        /// Boots and runs until the player stands on the ground.
        /// </summary>
        protected PlayerActor BootLanded()
        {
            var player = Boot().Player;
            RunUntil(() => player.isOnGround);
            return player;
        }

        /// <summary>
        /// Boots, waits for the player to land and takes the example's walker away, so that it
        /// does not stand in the way; a frame lets it go.
        /// </summary>
        protected PlayerActor BootWithoutWalker()
        {
            var player = BootLanded();
            UnityEngine.Object.Destroy(SpawnRoom.mons[2].gameObject);
            Engine.Run(1);
            return player;
        }

        protected static void RunUntil(Func<bool> condition, int maxFrames = 3000)
        {
            Assert.True(Engine.RunUntil(condition, maxFrames), "condition not reached");
        }

        /// <summary>
        /// The log holds these lines' beginnings in this order.
        /// </summary>
        protected void AssertLogged(params string[] lines)
        {
            var log = Log.ToString();
            var at = 0;
            foreach (var line in lines)
            {
                var i = log.IndexOf(line, at, StringComparison.Ordinal);
                Assert.True(i >= 0, $"\"{line}\" not logged after position {at}:\n{log}");
                at = i + line.Length;
            }
        }
    }
}
