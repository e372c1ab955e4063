/*
 * Checks the stage changes made through Global and the game modes: booting into battle, the title
 * screen, restart, the thanks screen and the battle start. It also covers loading objects,
 * linker-room tracking and theme clamping. Tests watch SceneManager.sceneLoaded and the Loaded
 * helper to see which scenes come and go. RunUntil polls Global.GameMode to know a stage change
 * has finished.
 */
using System.Collections.Generic;
using System.Linq;
using NEON.Framework;
using NEON.Game;
using NEON.Game.GameModes;
using NEON.Game.Managers;
using NEON.GDC;
using Rewired;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Level = NEON.Game.Level.Level;

namespace NEON.Tests
{
    /// <summary>
    /// Jobs A1, A2 and A8: the boot, the other stage changes and the battle start.
    /// </summary>
    public class StartTests : GameTest
    {
        private static bool Loaded(string scene) => SceneManager.GetSceneByName(scene).isLoaded;

        [Fact]
        public void Boot_wakes_global_first_then_changes_stage_to_the_battle_mode()
        {
            var loaded = new List<string>();
            // Subscribed before Boot so that every scene load, including Global's own, is recorded
            // in order.
            SceneManager.sceneLoaded += (scene, mode) => loaded.Add(scene.name);

            var battle = Boot();

            // Global loads first and the boot scene is unloaded once battle starts. The level
            // scene loaded last becomes the active scene.
            Assert.Equal(new[] { "Global", "BootBattle", "Battle", "Test_ChinaJoy" }, loaded);
            Assert.False(Loaded("BootBattle"));
            Assert.Equal("Test_ChinaJoy", SceneManager.GetActiveScene().name);
            Assert.Same(BattleMode.Instance, battle);
            AssertLogged("services checked", "Seed is ", "ScreenFader ToClear 0.5", "ScreenFader ToBlack 0.5",
                "loading 3 scenes", "done");
        }

        [Fact]
        public void Title_screen_goes_to_battle_on_confirm_and_back_on_request()
        {
            // Going back unloads the battle scenes. Confirm on the title then loads battle with a
            // different level scene and unloads the demo scene.
            Boot().GoBackToStartScene();
            RunUntil(() => Global.GameMode is DemoMainScreenMode);
            Assert.False(Loaded("Battle") || Loaded("Test_ChinaJoy"));

            ReInput.PressAction("Confirm");
            WaitForBattle();
            Assert.True(Loaded("Battle") && Loaded("Test_PAN"));
            Assert.False(Loaded("DemoMode"));
        }

        [Fact]
        public void Restart_boots_again_and_the_thanks_screen_waits_for_a_key_then_goes_to_the_title()
        {
            var first = Boot();
            // Restart goes back through BootLoader and ends in a new BattleMode, again without the
            // boot scene left loaded.
            first.RestartTheGame();
            RunUntil(() => Global.GameMode is BootLoader);
            WaitForBattle();
            Assert.NotSame(first, Global.GameMode);
            Assert.False(Loaded("BootBattle"));

            Global.ChangeStage<SingleScreenMode>("ThanksPlaying");
            RunUntil(() => Global.GameMode is SingleScreenMode);
            Assert.False(Loaded("Battle"));
            // 120 frames without input leave the thanks screen in place; only the Space press
            // moves on to the title.
            Engine.Run(120);
            Assert.IsType<SingleScreenMode>(Global.GameMode);

            ReInput.PressKey(KeyCode.Space);
            RunUntil(() => Global.GameMode is DemoMainScreenMode);
            Assert.False(Loaded("ThanksPlaying"));
        }

        [Fact]
        public void Battle_start_places_the_player_reveals_neighbours_and_plays_the_intro()
        {
            // Saved values are seeded before boot: the key list names LevelType, which is set to
            // 2. The battle start is expected to reset it to 0 and set the Level attribute to 1.
            PlayerPrefs.SetString("_ALLKEYS", "LevelType");
            PlayerPrefs.SetFloat("LevelType", 2);
            var revealed = new List<RoomMB>();
            var entered = new List<RoomMB>();
            Engine.Start("BootBattle");
            var hub = Global.GetService<EventHub>();
            // Subscribed right after Engine.Start, so the reveal and enter events raised during
            // the battle start are captured.
            hub.OnRoomRevealed += revealed.Add;
            hub.OnPlayerEntersRoom += entered.Add;

            RunUntil(() => Global.GameMode is BattleMode b && !b.isFirstTime);
            var battle = BattleMode.Instance;

            var rooms = Object.FindObjectOfType<Level>().GetComponentsInChildren<RoomMB>(true);
            var spawn = rooms.Single(r => r.name == "SpawnRoom");
            Assert.Equal(Object.FindObjectOfType<PlayerSpawnPoint>().transform.position, battle.Player.transform.position);
            Assert.Equal(RoomExplorationState.Active, spawn.ExploreState);
            // Only the linker room next to the spawn room is revealed, the secret room stays
            // hidden, and the player enters only the spawn room.
            Assert.Equal(new[] { "LinkerRoom" }, revealed.Select(r => r.name));
            Assert.Equal(RoomExplorationState.Revealed, rooms.Single(r => r.name == "LinkerRoom").ExploreState);
            Assert.Equal(RoomExplorationState.Hidden, rooms.Single(r => r.name == "SecretRoom").ExploreState);
            Assert.Equal(new[] { spawn }, entered);
            Assert.Equal(1d, Global.Gamestate.attrs["Level"]);
            Assert.Equal(0f, ((GameStateSavedValue)"LevelType").Value);

            // On the next frame the intro pauses time and shows NoGoingBack. Both end once the
            // time scale returns to 1, after a one-second fade to clear.
            Engine.Step();
            Assert.Equal(0f, Time.timeScale);
            var fader = Global.GetService<ScreenFader>();
            Assert.True(fader.NoGoingBack.gameObject.activeSelf);
            RunUntil(() => Time.timeScale == 1);
            Assert.False(fader.NoGoingBack.gameObject.activeSelf);
            AssertLogged("ScreenFader ToClear 1");
        }

        /// <summary>
        /// A loading object whose isDone is never set, so it keeps reporting unfinished until it is
        /// destroyed.
        /// </summary>
        private class Loading : MonoBehaviour, ILoading
        {
            public bool isDone { get; set; }
        }

        [Fact]
        public void A_loading_object_destroyed_before_it_is_done_does_not_hold_the_battle_start()
        {
            GameObject loading = null;
            // The loading object is created when the level scene loads, so the battle start waits
            // on it and logs that it is still loading. Destroying it must let the battle start go
            // on.
            SceneManager.sceneLoaded += (scene, mode) =>
            {
                if (scene.name == "Test_ChinaJoy")
                    loading = new GameObject("Loading", typeof(Loading));
            };
            Engine.Start("BootBattle");
            RunUntil(() => Log.ToString().Contains("Loading is still loading"));
            Object.Destroy(loading);
            WaitForBattle();
        }

        [Fact]
        public void Rooms_entered_later_record_linker_rooms_once_and_the_door_places_the_player()
        {
            var battle = Boot();
            var rooms = Object.FindObjectOfType<Level>().GetComponentsInChildren<RoomMB>(true);
            var linker = rooms.Single(r => r.name == "LinkerRoom");
            var spawn = rooms.Single(r => r.name == "SpawnRoom");

            var door = linker.Doors.Values.Single();
            // Placing the player at a door activates that room and puts the player on the door's
            // position.
            battle.PutPlayerActorToLastDoor(linker, door);
            Assert.True(linker.gameObject.activeSelf);
            Assert.Equal(door.transform.position, battle.Player.transform.position);

            // The portal placement puts the player at the level's portal.
            battle.PutPlayerActorInRoom(spawn);
            Assert.Equal(Object.FindObjectOfType<Portal>().transform.position, battle.Player.transform.position);
            // With false, the player goes to the spawn point instead of the portal. The linker
            // room is recorded only once although the player was put into it twice.
            battle.PutPlayerActorInRoom(linker, false);
            Assert.Equal(Object.FindObjectOfType<PlayerSpawnPoint>().transform.position, battle.Player.transform.position);
            Assert.Equal(new[] { linker }, battle.ExploredLinkerRooms);
        }

        [Fact]
        public void Game_theme_is_clamped_to_the_ten_themes()
        {
            var battle = Boot();
            // There are ten themes, 0 to 9, so 12 clamps to 9 and -3 clamps to 0.
            battle.SetGameTheme(12);
            Assert.Equal((ThemeManager.VisualTheme)9, battle.GetGameThemeManager().Theme);
            battle.SetGameTheme(-3);
            Assert.Equal((ThemeManager.VisualTheme)0, battle.GetGameThemeManager().Theme);
        }
    }
}
