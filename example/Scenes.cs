using System.Collections.Generic;
using NEON.Framework;
using NEON.Game;
using NEON.Game.GameModes;
using NEON.Game.Managers;
using NEON.GDC;
using NEON.UI;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using Level = NEON.Game.Level.Level;

namespace NEON.Example
{
    /// <summary>
    /// The game's scenes, built in code from its own components as a level designer places them.
    /// </summary>
    public static class Scenes
    {
        public const string BattleScene = "Battle";

        public static void Register()
        {
            SceneManager.AddScene("Global", BuildGlobal);
            SceneManager.AddScene("BootBattle", () => new GameObject("BootLoader", typeof(BootLoader)));
            SceneManager.AddScene(BattleScene, BuildBattle);
            SceneManager.AddScene("Test_ChinaJoy", BuildLevel);
            SceneManager.AddScene("Test_PAN", BuildLevel);
            SceneManager.AddScene("DemoMode", () => new GameObject("DemoMainScreenMode", typeof(DemoMainScreenMode)));
            SceneManager.AddScene("ThanksPlaying", () => new GameObject("SingleScreenMode", typeof(SingleScreenMode)));
        }

        /// <summary>
        /// Global with its game-mode table, variables, data assets and its services as children.
        /// </summary>
        private static void BuildGlobal()
        {
            var global = new GameObject("Global").AddComponent<Global>();
            global.GameModes = new List<GameModeScenes>
            {
                Mode<BootLoader>("BootBattle"),
                Mode<BattleMode>(BattleScene),
                Mode<DemoMainScreenMode>("DemoMode"),
                Mode<SingleScreenMode>("ThanksPlaying"),
            };
            global.GlobalVars = ScriptableObject.CreateInstance<GlobalVar>();
            global.GlobalVars.values["PlayerSpeed"] = 8;
            global.DataAssets["PoolConfig"] = Pools();

            Child<GameState>(global, "GameState");
            Child<NEONPlayerState>(global, "PlayerState");
            Child<EventHub>(global, "EventHub");
            Child<PoolsManager>(global, "PoolsManager");
            Child<InputManager>(global, "InputManager");
            Child<ScreenFader>(global, "ScreenFader");

            var console = Child<InGameConsole>(global, "InGameConsole");
            Child<CanvasGroup>(console, "Canvas");
            console.Input = Child<TMP_InputField>(console, "Input");
            console.output = Child<TMP_Text>(console, "Output");
        }

        /// <summary>
        /// Pool 0: a timed spark. Pool 1: a particle effect that returns itself when it stops.
        /// </summary>
        private static PoolConfig Pools()
        {
            var spark = Engine.CreatePrefab("Spark", typeof(PooledTimed));
            spark.GetComponent<PooledTimed>().LifeSpan = 0.5f;
            var puff = Engine.CreatePrefab("Puff", typeof(ParticleSystem), typeof(Poolable));
            var main = puff.GetComponent<ParticleSystem>().main;
            main.loop = false;
            main.stopAction = ParticleSystemStopAction.Callback;

            var config = ScriptableObject.CreateInstance<PoolConfig>();
            config.Pools.Add(new PoolConfigEntry { InitialCount = 2, note = "spark", prefab = spark });
            config.Pools.Add(new PoolConfigEntry { InitialCount = 2, note = "puff", prefab = puff });
            return config;
        }

        /// <summary>
        /// The battle mode with the player, the main camera and the map.
        /// </summary>
        private static void BuildBattle()
        {
            var mode = new GameObject("BattleMode").AddComponent<BattleMode>();
            mode.Player = new GameObject("Player").AddComponent<PlayerActor>();
            var camera = new GameObject("Main Camera", typeof(Camera)) { tag = "MainCamera" };
            camera.GetComponent<Camera>().orthographic = true;
            new GameObject("MapManager", typeof(MapManager));
        }

        /// <summary>
        /// A level of three rooms: the spawn room, a linker room to its right and a secret room
        /// below it. Only the spawn room is active at the start.
        /// </summary>
        private static void BuildLevel()
        {
            var level = new GameObject("Level", typeof(Level));
            var spawn = Room(level, "SpawnRoom", RoomTypes.Normal1x1, new Vector2Int(0, 0), true);
            var linker = Room(level, "LinkerRoom", RoomTypes.Linker, new Vector2Int(1, 0), false);
            var secret = Room(level, "SecretRoom", RoomTypes.Secret, new Vector2Int(0, -1), false);
            Child<PlayerSpawnPoint>(spawn, "PlayerSpawnPoint").transform.localPosition = new Vector3(3, 1, 0);
            Connect(spawn, new Vector2Int(1, 0), linker, new Vector2Int(-1, 0));
            Connect(spawn, new Vector2Int(0, -1), secret, new Vector2Int(0, 1));
        }

        private static RoomMB Room(GameObject level, string name, RoomTypes type, Vector2Int grid, bool active)
        {
            var room = Child<RoomMB>(level.transform, name);
            room.RoomType = type;
            room.Grid = grid;
            room.transform.position = new Vector3(grid.x * 24, grid.y * 16, 0);
            room.gameObject.SetActive(active);
            return room;
        }

        /// <summary>
        /// A door on each side, keyed by its connector position, each joining the other.
        /// </summary>
        private static void Connect(RoomMB a, Vector2Int aSide, RoomMB b, Vector2Int bSide)
        {
            var doorA = Door(a, aSide);
            var doorB = Door(b, bSide);
            doorA.joiningDoor = doorB;
            doorB.joiningDoor = doorA;
        }

        private static Door Door(RoomMB room, Vector2Int side)
        {
            var go = new GameObject($"Door{side}", typeof(Animator), typeof(BoxCollider2D), typeof(Door));
            go.transform.SetParent(room.transform, false);
            go.transform.localPosition = new Vector3(side.x * 11, side.y * 7, 0);
            go.GetComponent<BoxCollider2D>().isTrigger = true;
            var door = go.GetComponent<Door>();
            room.Doors[side] = door;
            return door;
        }

        private static GameModeScenes Mode<T>(string scene) where T : GameMode
        {
            return new GameModeScenes { GameMode = typeof(T), sceneName = scene };
        }

        private static T Child<T>(Component parent, string name) where T : Component
        {
            return Child<T>(parent.transform, name);
        }

        private static T Child<T>(Transform parent, string name) where T : Component
        {
            var go = new GameObject(name);
            go.transform.SetParent(parent, false);
            return go.AddComponent<T>();
        }
    }
}
