/*
 * Tests of level transitions through the door that appears in a cleared spawn room, and of the
 * music service. The first test walks the player onto the door, presses Interact and follows the
 * whole path: input disabled, door locked, the level 2 scene loaded in place of the first, the
 * level and coin counters, the fader log order and the player's new room. The second sets the
 * level to 4 and expects the thanks screen under a single-screen game mode. The third feeds the
 * music service repeated, empty and late calls and checks the playback record and log.
 */
using NEON.Framework;
using NEON.Game;
using NEON.Game.Managers;
using NEON.GDC;
using Rewired;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace NEON.Tests
{
    /// <summary>
    /// Job I3: the next-level door, and the music it stops on the way.
    /// </summary>
    public class NextLevelDoorTests : GameTest
    {
        [Fact]
        public void The_door_appears_when_the_room_is_cleared_and_takes_the_player_to_level_2()
        {
            var player = Boot().Player;
            var spawn = SpawnRoom;
            // No door exists before the monsters die; SlaughterMonsters followed by one run is
            // what creates it.
            Assert.Null(spawn.GetComponentInChildren<NextLevelDoor>());
            spawn.SlaughterMonsters();
            Engine.Run(1);
            var door = spawn.GetComponentInChildren<NextLevelDoor>();
            Assert.True(door);

            player.transform.position = door.transform.position;
            // Two runs after moving onto the door, before pressing Interact, give the overlap time
            // to register.
            Engine.Run(2);
            ReInput.PressAction("Interact");
            Engine.Run(2);
            // Right after interacting, player input is off and the door refuses a second use.
            Assert.False(Global.GetService<PlayerInputManager>().enabled);
            Assert.False(door.CanInteract());

            RunUntil(() => SceneManager.GetSceneByName("Test_PAN").isLoaded);
            Assert.False(SceneManager.GetSceneByName("Test_ChinaJoy").isLoaded);
            Assert.Equal(2, Global.Gamestate.attrs.i("Level"));
            Assert.Equal(10, Global.PlayerState.attrs.i("Coin"));
            // The fader steps must appear in this order: to black, the level cross, then to clear.
            AssertLogged("ScreenFader ToBlack 1", "ScreenFader level cross", "ScreenFader ToClear 2");
            // Waits for both input back on and the player placed in a room, since CurrentRoom is
            // read right after.
            RunUntil(() => Global.GetService<PlayerInputManager>().enabled && player.CurrentRoom);
            Assert.Equal("SpawnRoom", player.CurrentRoom.name);
            Assert.Equal("Test_PAN", player.CurrentRoom.gameObject.scene.name);
        }

        [Fact]
        public void Level_4_goes_to_the_thanks_screen()
        {
            var player = Boot().Player;
            // Level 4 set before interacting makes the door lead to the thanks screen instead of a
            // level scene.
            Global.Gamestate.attrs["Level"] = 4;
            var spawn = SpawnRoom;
            spawn.SlaughterMonsters();
            Engine.Run(1);
            spawn.GetComponentInChildren<NextLevelDoor>().Interact(player);
            RunUntil(() => Global.GameMode is SingleScreenMode);
            Assert.True(SceneManager.GetSceneByName("ThanksPlaying").isLoaded);
        }

        [Fact]
        public void Music_plays_once_with_the_parameters_set_and_stops_on_an_empty_path()
        {
            Boot();
            var music = Global.GetService<NeonMusic>();
            music.SetParameter("Intensity", 1);
            music.AttemptToPlay("event:/Music/Level1");
            // The second identical AttemptToPlay must not start another instance; Played holds a
            // single entry.
            music.AttemptToPlay("event:/Music/Level1");
            music.SetParameter("Intensity", 2);
            music.AttemptToPlay("");
            music.SetParameter("Intensity", 3);
            Assert.Single(FMODUnity.RuntimeManager.Played, "event:/Music/Level1");
            // Intensity 2 reaches the playing event, the empty path stops it, and Intensity 3, set
            // after the stop, appears nowhere in the log.
            AssertLogged("FMOD play event:/Music/Level1 instance Torch=1 Intensity=1", "FMOD set event:/Music/Level1 Intensity=2",
                "FMOD stop event:/Music/Level1");
            Assert.DoesNotContain("Intensity=3", Log.ToString());
        }
    }
}
