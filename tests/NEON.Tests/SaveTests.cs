/*
 * Checks the run seed and the PlayerPrefs-backed saved values on GameState, reached through Global
 * after booting and one step. Between its two runs, the second test resets the engine and
 * registers the example scenes again. The saved value then has to come back from PlayerPrefs
 * rather than from memory.
 */
using System.Linq;
using NEON.Framework;
using UnityEngine;
using Xunit;

namespace NEON.Tests
{
    /// <summary>
    /// Job A4: the run seed and the progress saved in PlayerPrefs.
    /// </summary>
    public class SaveTests : GameTest
    {
        private static GameState Start()
        {
            Engine.Start("BootBattle");
            Engine.Step();
            return Global.Gamestate;
        }

        [Fact]
        public void Seed_is_the_given_text_or_five_to_seven_random_glyphs()
        {
            var state = Start();
            Assert.InRange(state.GameSeed.Length, 5, 7);
            Assert.True(state.GameSeed.All(char.IsLetterOrDigit));

            // Reseeding with the same text gives the same first random number, and each call logs
            // its seed.
            state.GenerateRandomSeed("abc");
            var first = state.SeededRandom.Next();
            state.GenerateRandomSeed("abc");
            Assert.Equal(first, state.SeededRandom.Next());
            AssertLogged("Seed is abc", "Seed is abc");
        }

        [Fact]
        public void Saved_values_are_read_back_by_the_next_run_until_deleted()
        {
            Start();
            // The key name converts implicitly into a saved value, and Set stores 42 under
            // "Score".
            GameStateSavedValue score = "Score";
            score.Set(42);

            Engine.Reset();
            global::NEON.Example.Scenes.Register();
            var state = Start();
            Assert.Equal(42f, (GameStateSavedValue)"Score");

            // Deleting removes the key, and the value then reads as 0.
            state.DeleteAllSavedData();
            Assert.False(PlayerPrefs.HasKey("Score"));
            Assert.Equal(0f, (GameStateSavedValue)"Score");
        }
    }
}
